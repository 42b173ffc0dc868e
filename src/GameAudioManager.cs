/*
 * Plays in-match sounds for two players from a pool of child AudioSources, with each player's
 * clips taken from the skin folder chosen at Initialize. Clips are keyed "play1_" or "play2_" plus
 * the clip name, and PlaySound rebuilds that key from a player index string and an AudioClipName.
 * Pool handling, ids and volume math follow AudioManagerSingleton: parallel active lists sharing
 * indices, an idle list taken from index 0, and per-sound levels stored as ints over a base of
 * 10000. The SFX and music multipliers are copied from AudioManagerSingleton when Initialize runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameAudioManager : UnitySingleton<GameAudioManager>
{
    // Object pools
    List<AudioSource> _audioSourceInactivePool;
    /// <summary>
    /// Entry i here matches entry i in _audioSourceActivePoolParameters; AddToActiveList and
    /// RemoveFromActiveList keep the two aligned.
    /// </summary>
    List<AudioSource> _audioSourceActivePool;
    List<AudioSourceInfo> _audioSourceActivePoolParameters;

    // Sound database
    Dictionary<string, AudioClip> audioClips;

    // Initializable values
    public int audioSourcePoolSize = 10;
    /// <summary>
    /// Snapshots taken in Initialize; later changes to the AudioManagerSingleton volumes do not
    /// reach sounds played here until Initialize runs again.
    /// </summary>
    public float audioVolume = 1f;
    public float musicVolume = 1f;
    /// <summary>
    /// A per-sound 0.25 is stored as 2500 and played at 2500 / 10000 * the category multiplier.
    /// </summary>
    private int _volumeIntegerBase = 10000; // Note: This assumes you won't need volume precision beyond the 10,000th decimal point and will not use a number larger than a 10 digit integer

    // Sound ID
    int _soundIDcounter = 0;
    /// <summary>
    /// Member names must match clip file names inside each skin folder, since PlaySound builds the
    /// key from ToString().
    /// </summary>
    public enum AudioClipName
    {
        fangkuai_baozha,
        dazhao,
        shoot,
        attack_play,
        attack_head,
    }
    public enum AudioType
    {
        SFX,
        MUSIC,
    }

    /// <summary>
    /// Must run before any other method, because the pools and the clip dictionary are created
    /// here; each call replaces them and adds audioSourcePoolSize more child sources. Reading
    /// AudioManagerSingleton.instance creates that manager if it does not exist yet.
    /// </summary>
    public void Initialize(int play1SkinId, int play2SkinId)
    {
        audioVolume = AudioManagerSingleton.instance.audioVolume;
        musicVolume = AudioManagerSingleton.instance.musicVolume;
        // initializes pools for audio source
        _audioSourceInactivePool = new List<AudioSource>();
        _audioSourceActivePool = new List<AudioSource>();
        _audioSourceActivePoolParameters = new List<AudioSourceInfo>();

        for (int i = 0; i < audioSourcePoolSize; i++)
        {
            GameObject go = new GameObject("AudioSource_" + i);
            go.transform.parent = gameObject.transform;
            go.AddComponent<AudioSource>().playOnAwake = false;
            _audioSourceInactivePool.Add(go.GetComponent<AudioSource>());
        }

        audioClips = new Dictionary<string, AudioClip>();
        //玩家1的皮肤
        AudioClip[] _audioClip1 = Resources.LoadAll<AudioClip>("Game/Audio/Skin" + play1SkinId);
        // The skin id picks the folder: with play1SkinId 3 the clips come from Game/Audio/Skin3,
        // and a clip named shoot is stored as play1_shoot.
        for (int i = 0; i < _audioClip1.Length; i++)
        {
            // The prefix keeps the two players' clips apart even when both skins use the same file
            // names; a repeated name in one folder keeps the last clip.
            string audioKey = "play1_" + _audioClip1[i].name;
            if (audioClips.ContainsKey(audioKey) == true)
            {
                audioClips[audioKey] = _audioClip1[i];
            }
            else
            {
                audioClips.Add(audioKey, _audioClip1[i]);
            }
        }
        //玩家2的皮肤
        AudioClip[] _audioClip2 = Resources.LoadAll<AudioClip>("Game/Audio/Skin" + play2SkinId);
        // Loaded into the same dictionary after player 1; with equal skin ids both players get the
        // same clips under their own prefixes.
        for (int i = 0; i < _audioClip2.Length; i++)
        {
            string audioKey = "play2_" + _audioClip2[i].name;
            if (audioClips.ContainsKey(audioKey) == true)
            {
                audioClips[audioKey] = _audioClip2[i];
            }
            else
            {
                audioClips.Add(audioKey, _audioClip2[i]);
            }
        }
    }

    /// <summary>
    /// playIndex must be "play1" or "play2" so the key matches; any other value, or a clip missing
    /// from that skin folder, makes the dictionary indexer throw KeyNotFoundException. Returns -1
    /// when every source is busy after reclaiming finished ones, else a new id counting up from 0.
    /// </summary>
    public int PlaySound(string playIndex, AudioClipName p_audioClipName, AudioType p_audioType, bool p_loop = false, float p_volume = 1.0f)
    {
        // check for finished audio clips
        CheckForFinishedAudioClips();

        // play audio
        if (_audioSourceInactivePool.Count > 0)
        {
            AudioSourceInfo newInfo = new AudioSourceInfo();

            int id = _soundIDcounter;
            _soundIDcounter++;
            newInfo.id = id;
            // The stored name keeps the player prefix, e.g. play2_attack_head.
            newInfo.audioName = playIndex + "_" + p_audioClipName.ToString();
            newInfo.type = (int)p_audioType;
            newInfo.loop = p_loop ? 1 : 0;
            newInfo.volume = (int)(p_volume * _volumeIntegerBase);

            _audioSourceInactivePool[0].clip = audioClips[playIndex + "_" + p_audioClipName.ToString()];
            _audioSourceInactivePool[0].loop = p_loop;

            if (p_audioType == AudioType.SFX)
            {
                _audioSourceInactivePool[0].volume = ((float)newInfo.volume / _volumeIntegerBase) * audioVolume;
            }
            else if (p_audioType == AudioType.MUSIC)
            {
                _audioSourceInactivePool[0].volume = ((float)newInfo.volume / _volumeIntegerBase) * musicVolume;
            }
            // The source at index 0 is configured and started before AddToActiveList moves it out
            // of the idle pool.
            _audioSourceInactivePool[0].Play();

            AddToActiveList(newInfo);

            return id;
        }

        // return -1 if no audio can be played
        return -1;
    }

    /// <summary>
    /// Ids are unique, so at most one source stops; an id that is unknown or already reclaimed does
    /// nothing.
    /// </summary>
    public void StopSound(int p_soundID)
    {
        // stops an active sound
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
    /// Restarts the scan from index 0 after each removal because removal shifts later indices; the
    /// loop ends when a pass reaches the last index with no removal or the list is empty. Looping
    /// sounds stay active until StopSound.
    /// </summary>
    public void CheckForFinishedAudioClips()
    {
        // if any audio have stopped running, stop it from the active pool and move it back into the inactive pool
        if (_audioSourceActivePool.Count > 0)
        {
            bool isFinishedCheckingActiveAudioClips = false;
            while (isFinishedCheckingActiveAudioClips == false)
            {
                for (int i = 0; i < _audioSourceActivePool.Count; i++)
                {
                    // if the audio has stopped playing
                    if (_audioSourceActivePool[i].isPlaying == false)
                    {
                        // remove from active pool
                        RemoveFromActiveList(i);
                        break;
                    }

                    if (i == _audioSourceActivePool.Count - 1)
                    {
                        isFinishedCheckingActiveAudioClips = true;
                    }
                }

                if (_audioSourceActivePool.Count == 0)
                {
                    isFinishedCheckingActiveAudioClips = true;
                }
            }
        }
    }

    /// <summary>
    /// Moves idle[0] into the active list, with its record at the same index.
    /// </summary>
    void AddToActiveList(AudioSourceInfo p_parameters)
    {
        _audioSourceActivePool.Add(_audioSourceInactivePool[0]);
        _audioSourceActivePoolParameters.Add(p_parameters);
        _audioSourceInactivePool.RemoveAt(0);
    }

    /// <summary>
    /// Both active lists lose index p_index together; the source goes to the end of the idle pool.
    /// </summary>
    void RemoveFromActiveList(int p_index)
    {
        _audioSourceInactivePool.Add(_audioSourceActivePool[p_index]);
        _audioSourceActivePool.RemoveAt(p_index);
        _audioSourceActivePoolParameters.RemoveAt(p_index);
    }

    public void MuteAll()
    {
        // mutes all sounds
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            MuteSound(_audioSourceActivePoolParameters[i].id);
        }
    }

    public void MuteSound(AudioType p_type)
    {
        // mutes sounds of specific type
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].type == (int)p_type)
            {
                MuteSound(_audioSourceActivePoolParameters[i].id);
            }
        }
    }

    /// <summary>
    /// Only the source volume goes to 0; the stored level stays so UnmuteSound can restore it.
    /// </summary>
    public void MuteSound(int p_soundID)
    {
        // mutes a sound
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                _audioSourceActivePool[i].volume = 0.0f;
            }
        }
    }

    public void UnmuteAll()
    {
        // unmutes all sounds
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            UnmuteSound(_audioSourceActivePoolParameters[i].id);
        }
    }

    public void UnmuteSound(AudioType p_type)
    {
        // unmutes sounds of specific type
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].type == (int)p_type)
            {
                UnmuteSound(_audioSourceActivePoolParameters[i].id);
            }
        }
    }

    /// <summary>
    /// Rebuilds stored level / 10000 times the copied category multiplier: 8000 with audioVolume 1
    /// gives 0.8.
    /// </summary>
    public void UnmuteSound(int p_soundID)
    {
        // unmutes a sound by returning it to its correct volume
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                if (_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * audioVolume;
                }
                else if (_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * musicVolume;
                }
            }
        }
    }

    /// <summary>
    /// The new level is stored before the volume is written, so a muted sound becomes audible at
    /// the new level; 0.3 becomes 3000 and plays at 0.3 * the multiplier.
    /// </summary>
    public void ChangeVolume(int p_soundID, float p_volume)
    {
        // changes a sound's volume
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                _audioSourceActivePoolParameters[i].volume = (int)(p_volume * _volumeIntegerBase);
                if (_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * audioVolume;
                }
                else if (_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * musicVolume;
                }
            }
        }
    }
}
