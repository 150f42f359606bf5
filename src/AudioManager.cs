/*
 * Plays background music and sound effects through pools of AudioSource components added to the
 * singleton's GameObject. Each play call reuses the first idle source in its pool, or adds a new
 * one when all are busy, so a pool grows to the largest number of overlapping clips. Music, effect
 * and master on/off flags are kept in PlayerPrefs and decide the volume each source gets. Awake
 * must run before any static call, because those calls read Instance.AudioCp and add components to
 * Instance.gameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频管理器
/// </summary>
public class AudioManager : MonoBehaviour
{
    //音有数组
    public AudioClip[] AudioCp;

    //订阅记录器
    static List<AudioSource> List_SoundAS = new List<AudioSource>();
    /// <summary>
    /// Music pool; like the effect pool above it is static and shared, and the shown methods only
    /// add sources or reuse idle ones.
    /// </summary>
    static List<AudioSource> List_MusicAS = new List<AudioSource>();
    
    /// <summary>
    /// Set in Awake and used by every static call for clip lookup and for adding sources, so an id
    /// outside AudioCp throws.
    /// </summary>
    public static AudioManager Instance;

    //音乐开关
    public static bool MusicSwitch
    {
        // A missing key reads as 1, so music starts switched on.
        get { return PlayerPrefs.GetInt("MusicSwitch", 1) == 1 ? true : false; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("MusicSwitch", 1);//开
            else
                PlayerPrefs.SetInt("MusicSwitch", 0);//关

            foreach (var item in List_MusicAS)
            {
                // Writes the stored 0 or 1 straight onto every music source, so switching back on
                // gives volume 1 whatever MusicVolume would return.
                item.volume = PlayerPrefs.GetInt("MusicSwitch");//开
               
            }
        }
    }

    //音效开关
    public static bool SoundSwitch
    {
        get { return PlayerPrefs.GetInt("SoundSwitch", 1) == 1 ? true : false; }
        // Only persists the flag. Effects already playing keep their volume; later plays read the
        // flag through SoundVolume or the clip overload.
        set
        {
            if (value)
                PlayerPrefs.SetInt("SoundSwitch", 1);//开
            else
                PlayerPrefs.SetInt("SoundSwitch", 0);//关
        }
    }

    //总开关
    public static bool Switch
    {
        get { return PlayerPrefs.GetInt("AudioSwitch", 1) == 1 ? true : false; }
        set
        {
            if (value)
                AudioListener.volume = 1;
            else
                AudioListener.volume = 0;

            // AudioListener.volume is exactly 1 or 0 here, so the int cast stores the same value
            // the getter compares with 1.
            PlayerPrefs.SetInt("AudioSwitch", (int)AudioListener.volume);
        }
    }

    //检测是否正在播放
    public static bool IsPlaying
    {
        get
        {
            // Only the effect pool is checked, so looping music does not count.
            foreach (var item in List_SoundAS)
            {
                if (item.isPlaying)
                    return true;
            }
            return false;
        }
    }

    //检测指定音频是否正在播放
    public static bool IsPlayingClip(int id)
    {
        foreach (var item in List_SoundAS)
        {
            if (item.isPlaying && item.clip == Instance.AudioCp[id])
                return true;
        }
        return false;
    }

	void Awake ()
	{
		
		
	    Instance = this;



	    // Applies the saved master switch to the listener at start-up; otherwise only the Switch
	    // setter changes it.
	    if (Switch)
	        AudioListener.volume = 1;
	    else
	        AudioListener.volume = 0;
	}


    /// <summary>
    /// 播放背景音乐,循环播放
    /// </summary>
    /// <param name="id"></param>
    public static void PlayMusic(int id)
    {
       
        foreach (var item in List_MusicAS)
        {
            // Takes the first idle source; a source that is playing is never interrupted.
            if (!item.isPlaying)
            {
                item.clip = Instance.AudioCp[id];
                item.volume = MusicVolume(id);
                item.loop = true;
                item.Play();
                return;
            }
        }
        // Every music source is busy, or none exists yet, so a new one is added with playOnAwake
        // off and sounds only when Play is called.
        List_MusicAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_MusicAS[List_MusicAS.Count - 1].playOnAwake = false;
        List_MusicAS[List_MusicAS.Count - 1].clip = Instance.AudioCp[id];
        List_MusicAS[List_MusicAS.Count - 1].volume = MusicVolume(id);
        List_MusicAS[List_MusicAS.Count - 1].loop = true;
        List_MusicAS[List_MusicAS.Count - 1].Play();
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="id"></param>
    /// <param name="loop">是否循环</param>
    public static void PlaySound(int id,bool loop = false)
    {
        foreach (var item in List_SoundAS)
        {
            if (!item.isPlaying)
            {
                item.clip = Instance.AudioCp[id];
                item.volume = SoundVolume(id);
                item.loop = loop;
                item.Play();
                return;
            }
        }
        List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
        List_SoundAS[List_SoundAS.Count - 1].clip = Instance.AudioCp[id];
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundVolume(id);
        List_SoundAS[List_SoundAS.Count - 1].loop = loop;
        List_SoundAS[List_SoundAS.Count - 1].Play();
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="_ac">音频</param>
    /// <param name="_loop">是否循环</param>
    public static void PlaySound(AudioClip _ac, float _volume = 1f, bool _loop = false) {
        foreach (var item in List_SoundAS) {
            if (!item.isPlaying) {
                item.clip = _ac;
                // This overload skips SoundVolume: it uses the caller's volume, or 0 when effects
                // are switched off.
                item.volume = SoundSwitch ? _volume : 0f;
                item.loop = _loop;
                item.Play();
                return;
            }
        }
        List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
        List_SoundAS[List_SoundAS.Count - 1].clip = _ac;
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundSwitch ? _volume : 0f;
        List_SoundAS[List_SoundAS.Count - 1].loop = _loop;
        List_SoundAS[List_SoundAS.Count - 1].Play();
    }
    /// <summary>
    /// 停止
    /// </summary>
    /// <param name="id"></param>
    public static void Stop(int id)
    {
        foreach (var item in List_SoundAS)
        {
            // Stops every playing effect source that holds that clip; music sources are not
            // searched.
            if (item.isPlaying && item.clip == Instance.AudioCp[id])
                item.Stop();
        }
    }

	//背景音乐大小
	static float MusicVolume(int id)
	{
	    // Returns 0 when music is off, otherwise 1 for every id.
	    if (!MusicSwitch)
	        return 0;

		switch(id)
		{
			default:
				return 1f;
		}
	}

	//音效大小
	static float SoundVolume(int id)
	{ 
	    if (!SoundSwitch)
	        return 0;
        switch (id)
		{
			case 3:
				// Id 3 gets a new random volume between 0.5 and 1 on each play; every other id
				// plays at 1 while effects are on.
				return UnityEngine.Random.Range(0.5f, 1f);
			default:
				return 1f;
		}
	}
}
