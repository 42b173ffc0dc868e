/*
 * Plays short prop sounds and music through a fixed pool of AudioSource child objects, looking
 * clips up by enum name in a dictionary filled from Resources. Initialize must run first: it
 * builds the pool, the clip dictionary and copies the two category volumes. PlaySound reclaims
 * finished sources, takes the first free source, starts it and moves it to the active list with a
 * new AudioSourceInfo at the same index. The other public methods find a playing sound by the
 * returned ID and act on the AudioSource at that index. Volumes are stored as integers scaled by
 * 10000 and multiplied by the SFX or music volume when applied.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏内道具的音效管理器
/// 使用自定义的 AudioManager
/// </summary>
public class GamePropAudioManager : UnitySingleton<GamePropAudioManager>
{
    /// <summary>
    /// Each name is turned into a string with ToString and used as the dictionary key, so a clip
    /// with exactly that file name must exist under the loaded Resources folder or the lookup in
    /// PlaySound throws.
    /// </summary>
    public enum AudioClipName 
    { 
        aggregation,
        chaos_fangkuai_other,
        chaos_fangkuai_self,
        clock_invalid,
        clock_reset,
        critical_strike_2,
        passive_attack,
        passive_disturb,
        passive_remove,
        passive_resurgence,
        passive_shied,
        shield_2,
        cd_finish,
        use_skill,
        passive_doom,
        chaos_orientation_line
    }


    /// <summary>
    /// Stored in AudioSourceInfo.type as an int, so SFX is 0 and MUSIC is 1.
    /// </summary>
    public enum AudioType { SFX, MUSIC }

    /// <summary>
    /// 音效数量的默认值
    /// </summary>
    public int audioSourcePoolSize = 10;

    /// <summary>
    /// 音量 先写到里面用
    /// </summary>
    public float audioVolume = 1f;

    /// <summary>
    /// 音乐音量
    /// </summary>
    public float musicVolume = 1f;

    /// <summary>
    /// Free sources. Index i in _audioSourceActivePool and _audioSourceActivePoolParameters always
    /// refer to the same playing sound, so every add or remove must touch both active lists
    /// together.
    /// </summary>
    private List<AudioSource> _audioSourceInactivePool;

    private List<AudioSource> _audioSourceActivePool;

    private List<AudioSourceInfo> _audioSourceActivePoolParameters;

    /// <summary>
    /// 音量默认比例
    /// </summary>
    private int _volumeIntegerBase = 10000;

    /// <summary>
    /// 已加载的音效
    /// </summary>
    private Dictionary<string, AudioClip> audioClips;
    /// <summary>
    /// Goes up by one on each successful PlaySound, so IDs are not reused within one instance and
    /// -1 stays free to mean no source was available.
    /// </summary>
    private int _soundIDcounter = 0;

    public void Initialize()
    {
        // Copied once here, so later changes to the shared manager's volumes reach this class only
        // if these fields are set again.
        audioVolume = AudioManagerSingleton.instance.audioVolume;
        musicVolume = AudioManagerSingleton.instance.musicVolume;
        _audioSourceInactivePool = new List<AudioSource>();

        _audioSourceActivePool = new List<AudioSource>();

        _audioSourceActivePoolParameters = new List<AudioSourceInfo>();

        // Every source is a child of this object with playOnAwake off, so nothing sounds until
        // PlaySound assigns a clip.
        for (int i=0; i < audioSourcePoolSize; i++)
        {
            GameObject audioSource = new GameObject("AudioSource_" + i);
            audioSource.transform.parent = this.gameObject.transform;
            audioSource.AddComponent<AudioSource>().playOnAwake = false;
            _audioSourceInactivePool.Add(audioSource.GetComponent<AudioSource>());
        }

        audioClips = new Dictionary<string, AudioClip>();
        AudioClip[] loadedClips = Resources.LoadAll<AudioClip>("Game/Audio/Props");    
        //从专门的数据中读取
        for (int j = 0; j < loadedClips.Length; j++)
        {
            string name = loadedClips[j].name;
            // If two loaded clips share a name, the one loaded later replaces the earlier one.
            if (audioClips.ContainsKey(name))
            {
                audioClips[name] = loadedClips[j];
            }
            else
            {
                audioClips.Add(name, loadedClips[j]);
            }
        }

    }

    //播放音效
    public int PlaySound(AudioClipName p_audioClipName,AudioType p_audioType,bool p_loop=false,float p_volume=1f)
    {
        //检查一下播放过程中的是否是有已经播放完毕的音效存在
        CheckForFinishedAudioClips();

        //获取对应ID
        if (_audioSourceInactivePool.Count > 0)
        {
            AudioSourceInfo newInfo =new AudioSourceInfo();
            int id = _soundIDcounter;
            _soundIDcounter++;
            newInfo.id = id;
            newInfo.audioName = p_audioClipName.ToString();
            newInfo.type = (int)p_audioType;
            if (p_loop == false)
                newInfo.loop = 0;
            else if (p_loop == true)
                newInfo.loop = 1;
            // For example 0.5 gives 5000 and 0.33333 truncates to 3333, the value that UnmuteSound
            // and ChangeVolume later scale back.
            newInfo.volume = (int)(p_volume * _volumeIntegerBase);

            // Always uses index 0 of the free list, and AddToActiveList moves that same index 0,
            // so nothing may change the free list between these lines.
            _audioSourceInactivePool[0].clip = audioClips[p_audioClipName.ToString()];
            _audioSourceInactivePool[0].loop = p_loop;
            if (p_audioType == AudioType.SFX)
            {
                // For example a stored 5000 with audioVolume 0.8 gives 5000 / 10000 * 0.8 = 0.4.
                _audioSourceInactivePool[0].volume = (((float)newInfo.volume) / _volumeIntegerBase)*this.audioVolume;
            }
            else if (p_audioType == AudioType.MUSIC)
            {
                _audioSourceInactivePool[0].volume = (((float)newInfo.volume) / _volumeIntegerBase) * this.musicVolume;
            }
            _audioSourceInactivePool[0].Play();


            AddToActiveList(newInfo);
            return id;

        }
        else
        {
            // Returned only when every source is still playing after the reclaim step, so the
            // sound is dropped rather than queued.
            return -1;
        }
    }

    /// <summary>
    /// 停止音效
    /// </summary>
    /// <param name="p_soundID"></param>
    public void StopSound(int p_soundID)
    {
        // IDs are unique, so at most one entry matches; an unknown or already reclaimed ID does
        // nothing.
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                _audioSourceActivePool[i].Stop();
                RemoveFromActiveList(i);
            }
        }
    }

    /// <summary>
    /// 回收已播放完毕的音频
    /// </summary>
    public void CheckForFinishedAudioClips()
    {
        if (_audioSourceActivePool.Count > 0)
        {
            bool isFinished = false;
            // After each removal the lists shift, so the scan restarts from zero; it ends when a
            // full pass reaches the last entry with every source still playing, or when the list
            // is empty.
            while (!isFinished)
            {
                for (int i = 0; i < _audioSourceActivePool.Count; i++)
                {
                    // A looping sound keeps isPlaying true, so it is only reclaimed after
                    // StopSound.
                    if (!_audioSourceActivePool[i].isPlaying)
                    {
                        RemoveFromActiveList(i);
                        break;
                    }
                    if (i == _audioSourceActivePool.Count - 1)
                        isFinished = true;
                }
                if (_audioSourceActivePool.Count == 0)
                    isFinished = true;
            }
        }
    }

    private void AddToActiveList(AudioSourceInfo p_parameters)
    {
        // Both active lists get their new entries in the same call, which keeps the shared index
        // that every lookup by ID relies on.
        _audioSourceActivePool.Add(_audioSourceInactivePool[0]);
        _audioSourceActivePoolParameters.Add(p_parameters);
        _audioSourceInactivePool.RemoveAt(0);
    }

    private void RemoveFromActiveList(int p_index)
    {
        // The stopped source goes to the end of the free list, so sources are reused in the order
        // they were released.
        _audioSourceInactivePool.Add(_audioSourceActivePool[p_index]);
        _audioSourceActivePool.RemoveAt(p_index);
        _audioSourceActivePoolParameters.RemoveAt(p_index);
    }

    /// <summary>
    /// 静音所有声音
    /// </summary>
    public void MuteAll()
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            MuteSound(_audioSourceActivePoolParameters[i].id);
        }
    }

    /// <summary>
    /// Compares against the stored int type, so only sounds started with that AudioType are muted.
    /// </summary>
    public void MuteSound(AudioType p_type)
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].type == (int)p_type)
            {
                MuteSound(_audioSourceActivePoolParameters[i].id);
            }
        }
    }

    public void MuteSound(int p_soundID)
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                // Only the AudioSource volume is zeroed; the stored info volume is kept so
                // UnmuteSound can restore the level.
                _audioSourceActivePool[i].volume = 0;
            }
        }
    }

    /// <summary>
    /// 取消静音所有声音
    /// </summary>
    public void UnmuteAll()
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            UnmuteSound(_audioSourceActivePoolParameters[i].id);
        }
    }

    public void UnmuteSound(AudioType p_type)
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].type == (int)p_type)
            {
                UnmuteSound(_audioSourceActivePoolParameters[i].id);
            }
        }
    }

    public void UnmuteSound(int p_soundID)
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                // The level is rebuilt from the stored volume and the current category volume, so
                // a category volume changed while muted takes effect on unmute.
                if (_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
                {
                    _audioSourceActivePool[i].volume = (((float)_audioSourceActivePoolParameters[i].volume) / _volumeIntegerBase) * audioVolume;
                }
                else if (_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
                {
                    _audioSourceActivePool[i].volume = (((float)_audioSourceActivePoolParameters[i].volume) / _volumeIntegerBase) * musicVolume;
                }
            }
        }
    }

    public void ChangeVolume(int p_soundID, float p_volume)
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                // The stored value changes as well, so a later unmute restores this new level;
                // setting the source volume here also ends any mute on this sound.
                _audioSourceActivePoolParameters[i].volume = (int)(p_volume * _volumeIntegerBase);
                if (_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
                {
                    _audioSourceActivePool[i].volume = (((float)_audioSourceActivePoolParameters[i].volume) / _volumeIntegerBase) * audioVolume;
                }
                else if (_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
                {
                    _audioSourceActivePool[i].volume = (((float)_audioSourceActivePoolParameters[i].volume) / _volumeIntegerBase) * musicVolume;
                }
            }
        }
    }


}


//一个类，用来描述播放过程中的AudioSource
public class AudioSourceInfo
{
    public int id;
    public string audioName;
    public int type;
    /// <summary>
    /// Set to 0 or 1 by PlaySound; the methods here set AudioSource.loop directly and do not read
    /// this field back.
    /// </summary>
    public int loop;
    /// <summary>
    /// Scaled by 10000, so 10000 means the full category volume.
    /// </summary>
    public int volume;
}
