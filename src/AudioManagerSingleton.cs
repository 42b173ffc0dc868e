/*
 * Plays pooled sounds for the whole app through one lazily created GameObject that owns a fixed
 * set of child AudioSource components. Initialize builds the pool and a name-to-clip dictionary
 * from every clip under Resources/Audio. PlaySound takes the first idle source, configures it and
 * moves it to the active list, returning an integer id that StopSound, MuteSound, UnmuteSound and
 * ChangeVolume later match against. Two parallel lists, the active sources and their
 * AudioSourceInfo records, share indices and must always change together. A sound's effective
 * volume is its stored per-sound level scaled by the SFX or music category multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManagerSingleton : UnitySingleton<AudioManagerSingleton>
{
	
	// Object pools
	bool _initialized = false;
	/// <summary>
	/// Idle sources; PlaySound always takes index 0, and finished or stopped sources are appended
	/// back at the end.
	/// </summary>
	List<AudioSource> _audioSourceInactivePool;
	/// <summary>
	/// Playing sources. Entry i here and entry i in _audioSourceActivePoolParameters describe the
	/// same sound, so only AddToActiveList and RemoveFromActiveList should change either list.
	/// </summary>
	List<AudioSource> _audioSourceActivePool;
    List<AudioSourceInfo> _audioSourceActivePoolParameters;
	/// <summary>
	/// Raw result of Resources.LoadAll, used only to fill the audioClips dictionary keyed by clip
	/// name.
	/// </summary>
	AudioClip[] _audioClips;
	
	// Sound database
	Dictionary<string,AudioClip> audioClips;

    // Initializable values
    public int audioSourcePoolSize = 10;
	public float masterVolume = 1f;
	/// <summary>
	/// Category multipliers for SFX and for MUSIC. Initialize overwrites both with the ints saved
	/// in PlayerPrefs, so inspector values only last until then.
	/// </summary>
	public float audioVolume = 1f;
	public float musicVolume = 1f;
    /// <summary>
    /// Per-sound levels are kept as ints scaled by this base: a requested 0.5 becomes 5000 and is
    /// read back as 5000 / 10000 = 0.5, while 0.12345 truncates to 1234, i.e. 0.1234.
    /// </summary>
    private int _volumeIntegerBase = 10000; // Note: This assumes you won't need volume precision beyond the 10,000th decimal point and will not use a number larger than a 10 digit integer

	// Sound ID
	int _soundIDcounter = 0;
	
	// Singleton pattern.
	static bool _isShuttingDown = false;
	
	/// <summary>
	/// Set by the getter below, which only creates a new manager while this is still null.
	/// </summary>
	static AudioManagerSingleton _instance = null;
	public static AudioManagerSingleton instance
	{
		get
		{
			//If _instance hasn't been set yet, we create it!
			//This will only happen the first time this reference is used.
			if (_instance == null)
			{
                // Returns null once OnApplicationQuit has run; Initialize is then skipped and
                // callers receive null.
                _instance = SafeInstantiate();
                if (_instance != null)
                {
                    // Runs right after creation so the pools and clips exist before the first
                    // PlaySound; its _initialized flag turns any later call into a no-op.
                    _instance.Initialize();
                }
			}
			return _instance;
		}
	}
	
	// Stops a new instance from being created while the application is quitting.
	public void OnApplicationQuit()
	{
		// Static, so it outlives this component and blocks SafeInstantiate for the rest of the
		// session.
		_isShuttingDown = true;
	}

    /// <summary>
    /// SFX only zeroes the multiplier, so SFX already playing keep their current volume while new
    /// plays and later unmutes come out at 0. MUSIC also forces every active music source to 0 at
    /// once. Stored per-sound levels are untouched so UnShutDown can rebuild them.
    /// </summary>
    public void ShutDown(AudioType type)
    {
        if (type == AudioType.SFX)
        {
            audioVolume = 0f;
        }
        else if (type == AudioType.MUSIC)
        {
            musicVolume = 0f;
            for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
            {
                if (_audioSourceActivePoolParameters[i].type == (int)type)
                {
                    _audioSourceActivePool[i].volume = 0f;
                }
            }
        }
    }
    /// <summary>
    /// Resets the multiplier to 1 rather than to a saved value; for MUSIC each active music source
    /// is recomputed as stored level / 10000 * 1, so 7500 gives 0.75.
    /// </summary>
    public void UnShutDown(AudioType type)
    {
        if (type == AudioType.SFX)
        {
            audioVolume = 1f;
        }
        else if (type == AudioType.MUSIC)
        {
            musicVolume = 1f;
            for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
            {
                if (_audioSourceActivePoolParameters[i].type == (int)type)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * musicVolume;
                }
            }
        }
    }

    // Creates the manager object, unless the application is quitting
    public static AudioManagerSingleton SafeInstantiate() 
    {
        GameObject gameObject = null;
        if (_isShuttingDown)
        {
            return null;
        }
        // Passing the component type to the GameObject constructor attaches this script
        // immediately, so GetComponent finds it on the next line.
        gameObject = new GameObject("AudioManagerSingleton", typeof(AudioManagerSingleton));
        return gameObject.GetComponent<AudioManagerSingleton>();
    }
	
	public void Initialize()
	{
		// The guard keeps repeated calls from adding another set of child sources or reloading the
		// clips.
		if(_initialized == false)
		{
			// initializes pools for audio source
			_audioSourceInactivePool = new List<AudioSource>();
			_audioSourceActivePool = new List<AudioSource>();
			_audioSourceActivePoolParameters = new List<AudioSourceInfo>();
			
			// The pool size is read only here, so changing audioSourcePoolSize afterwards does not
			// resize the pool; with a size of 0 every PlaySound returns -1.
			for(int i = 0; i < audioSourcePoolSize; i++)
			{
				GameObject go = new GameObject("AudioSource_" + i);
				// Parenting to the manager keeps the sources under its object, so destroying the
				// manager destroys them too.
				go.transform.parent = gameObject.transform;
				// playOnAwake is off so a source only sounds when PlaySound calls Play.
				go.AddComponent<AudioSource>().playOnAwake = false;
				_audioSourceInactivePool.Add(go.GetComponent<AudioSource>());
			}
			
			// loads audio from resources
			_audioClips = Resources.LoadAll<AudioClip>("Audio");

			audioClips = new Dictionary<string, AudioClip>();

			for(int i = 0; i < _audioClips.Length; i++)
			{
				// if sound already exists within the audioClips, just change the audio file
				if (audioClips.ContainsKey(_audioClips[i].name) == true)
				{
					audioClips[_audioClips[i].name] = _audioClips[i];
				}
				else
				{
					audioClips.Add(_audioClips[i].name, _audioClips[i]);
				}
			}
			// Saved preferences are ints, defaulting to 1 when the key is absent, and become the
			// float multipliers; a stored 0 therefore silences that category for every later
			// sound.
			audioVolume = PlayerPrefs.GetInt("audio", 1);
			musicVolume = PlayerPrefs.GetInt("music", 1);
			_initialized = true;
		}
	}

    /// <summary>
    /// Its int value is stored in AudioSourceInfo.type and decides which multiplier a sound uses.
    /// </summary>
    public enum AudioType
    {
        SFX,
        MUSIC,
    }

    /// <summary>
    /// Each member's ToString() is the dictionary key, so a name must match a clip file name under
    /// Resources/Audio exactly.
    /// </summary>
    public enum AudioClipName
    {
        // --------------------------------------
        // UI
        btn_tap,
        btn_cancel,
        reward_square,

        enterLobby,
        main_background,

        game_door_close,
        game_vs,
        game_background,
        game_background_jiasu,
        game_win,
        game_lose,
        game_pack,
        game_qiu_bao,
        game_zhadan_bao,
        game_zhadan_throw,
        game_qiu_throw,
        game_add_xingxing_1,
        game_add_xingxing_2,
        game_add_xingxing_3,
        match,

        game_step,
    }

    /// <summary>
    /// Reclaims finished sources first, then returns -1 if every source is busy; otherwise the id
    /// is the counter value before the increment, so ids run 0, 1, 2 and are not reused during the
    /// session.
    /// </summary>
    public int PlaySound(AudioClipName p_audioClipName, AudioType p_audioType, bool p_loop = false, float p_volume = 1.0f)
	{
		// check for finished audio clips
		CheckForFinishedAudioClips();
		
		// play audio
		if(_audioSourceInactivePool.Count > 0)
		{
			AudioSourceInfo newInfo = new AudioSourceInfo();
			
			int id = _soundIDcounter;
            _soundIDcounter++;
            newInfo.id = id;
			newInfo.audioName = p_audioClipName.ToString();
			newInfo.type = (int)p_audioType;
            newInfo.loop = p_loop ? 1 : 0;
            // A p_volume of 0.8 is stored as 8000; the source then plays at 8000 / 10000 * the
            // category multiplier, e.g. 0.8 * 0.5 = 0.4.
            newInfo.volume = (int)(p_volume * _volumeIntegerBase);
			
			// A name with no loaded clip makes the dictionary indexer throw KeyNotFoundException
			// before anything plays.
			_audioSourceInactivePool[0].clip = audioClips[p_audioClipName.ToString()];
			_audioSourceInactivePool[0].loop = p_loop;
			
			if (p_audioType == AudioType.SFX)
            {
                _audioSourceInactivePool[0].volume = ((float)newInfo.volume / _volumeIntegerBase) * audioVolume;
            }
			else if(p_audioType == AudioType.MUSIC)
            {
                _audioSourceInactivePool[0].volume = ((float)newInfo.volume / _volumeIntegerBase) * musicVolume;
            }
			// All setup uses index 0 and must finish before AddToActiveList, which moves that same
			// source out of the idle pool.
			_audioSourceInactivePool[0].Play();
			
			AddToActiveList(newInfo);
			
			return id;
		}
		
		// return -1 if no audio can be played
		return -1;
	}

    /// <summary>
    /// Ids are unique, so at most one entry is stopped and moved back to the idle pool; an unknown
    /// or already reclaimed id does nothing.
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

    public void StopSound(AudioClipName p_audioClipName)
    {
        // stops an active sound; from the end, as each stop removes its entry
        for (int i = _audioSourceActivePoolParameters.Count - 1; i >= 0; i--)
        {
            // Going through StopSound(int) keeps the Stop call and list bookkeeping in one place,
            // and every active instance of the clip is stopped.
            if (_audioSourceActivePoolParameters[i].audioName == p_audioClipName.ToString())
            {
                StopSound(_audioSourceActivePoolParameters[i].id);
            }
        }
    }
	
	/// <summary>
	/// Each pass scans from index 0, moves the first source that is no longer playing back to the
	/// idle pool and restarts, because removal shifts later indices. The loop ends when a pass
	/// reaches the last index without a removal or the list empties. With three active sources
	/// where only the second has ended, pass one removes index 1, and pass two checks indices 0 and
	/// 1 and stops. Looping sounds keep playing, so they stay active until StopSound.
	/// </summary>
	public void CheckForFinishedAudioClips()
	{
		// if any audio have stopped running, stop it from the active pool and move it back into the inactive pool
		if(_audioSourceActivePool.Count > 0)
		{
			bool isFinishedCheckingActiveAudioClips = false;
			while(isFinishedCheckingActiveAudioClips == false)
			{
				for(int i = 0; i < _audioSourceActivePool.Count; i++)
				{
					// if the audio has stopped playing
					if(_audioSourceActivePool[i].isPlaying == false)
					{
						// remove from active pool
						RemoveFromActiveList(i);
						break;
					}
					
					if(i == _audioSourceActivePool.Count - 1)
					{
						isFinishedCheckingActiveAudioClips = true;
					}
				}
				
				if(_audioSourceActivePool.Count == 0)
				{
					 isFinishedCheckingActiveAudioClips = true;
				}
			}
		}
	}
	
	void AddToActiveList(AudioSourceInfo p_parameters)
	{
		// Takes idle[0], the source PlaySound just configured, and appends it and its record at
		// the same index of both active lists.
		_audioSourceActivePool.Add(_audioSourceInactivePool[0]);
		_audioSourceActivePoolParameters.Add(p_parameters);
		_audioSourceInactivePool.RemoveAt(0);
	}
	
	void RemoveFromActiveList(int p_index)
	{
		// Removes p_index from both active lists together so they stay aligned; the source goes to
		// the end of the idle pool.
		_audioSourceInactivePool.Add(_audioSourceActivePool[p_index]);
		_audioSourceActivePool.RemoveAt(p_index);
		_audioSourceActivePoolParameters.RemoveAt(p_index);
	}
	
	public void MuteAll()
	{
		// mutes all sounds
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
		{
			MuteSound(_audioSourceActivePoolParameters[i].id);
		}
	}

    /// <summary>
    /// Only sounds of that category that are already active are muted; sounds started afterwards
    /// get their normal volume from PlaySound.
    /// </summary>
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
	/// Only the source volume goes to 0; the stored level in the record is kept so UnmuteSound can
	/// rebuild it.
	/// </summary>
	public void MuteSound(int p_soundID)
	{
		// mutes a sound
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
		{
			if(_audioSourceActivePoolParameters[i].id == p_soundID)
			{
				_audioSourceActivePool[i].volume = 0.0f;
			}
		}
	}
	
	public void UnmuteAll()
	{
		// unmutes all sounds
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
		{
			UnmuteSound(_audioSourceActivePoolParameters[i].id);
		}
	}
	
	public void UnmuteSound(AudioType p_type)
	{
		// unmutes sounds of specific type
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
		{
			if(_audioSourceActivePoolParameters[i].type == (int)p_type)
			{
				UnmuteSound(_audioSourceActivePoolParameters[i].id);
			}
		}
	}
	
	/// <summary>
	/// Recomputes stored level / 10000 times the current category multiplier, so a stored 6000 with
	/// musicVolume 0.5 comes back at 0.3, and after ShutDown the result stays 0.
	/// </summary>
	public void UnmuteSound(int p_soundID)
	{
		// unmutes a sound by returning it to its correct volume
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
		{
			if(_audioSourceActivePoolParameters[i].id == p_soundID)
			{
                if (_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * audioVolume;
                }
				else if(_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
                {
                    _audioSourceActivePool[i].volume = ((float)_audioSourceActivePoolParameters[i].volume / _volumeIntegerBase) * musicVolume;
                }
			}
		}
	}

    /// <summary>
    /// The stored level is replaced first so later unmutes use the new value; because the result is
    /// written straight to the source, a muted sound becomes audible again at the new level.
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
