/*
 * Plays one-shot and looping background sounds on its own GameObject, loading clips from the
 * Sounds resource folder. Each one-shot gets a fresh AudioSource that Update destroys once it
 * stops playing; the background uses one separate source kept in BG. Init must run before other
 * code uses Instance. When Player.main.SoundOpen is 1, nothing new starts and the background pitch
 * is left as is.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundControl : MonoBehaviour
{
	public void Init()
	{
		SoundControl.Instance = this;
	}

	public void PlaySound(string s, float _pitch = 1f)
	{
		if (Player.main.SoundOpen == 1)
		{
			return;
		}
		string filePath = ResourceDefine.Sounds + s;
		ResourceManager.LoadRes(filePath, delegate (object[] args)
        {
            AudioClip audioClip = args[0] as AudioClip;
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSources.Add(audioSource);
            audioSource.clip = audioClip;
            // One-shots play at half volume; the background source keeps the AudioSource default.
            audioSource.volume = 0.5f;
            audioSource.pitch = _pitch;
            audioSource.Play();
        });
	}

	public void PlaySoundBG(string s, float _pitch = 1f)
	{
        if (Player.main.SoundOpen == 1)
        {
            return;
        }
        // Only one background track at a time: an existing BG source is destroyed first.
        if (BG != null) StopBG();
        string filePath = ResourceDefine.Sounds + s;
        ResourceManager.LoadRes(filePath, delegate (object[] args)
        {
            AudioClip audioClip = args[0] as AudioClip;
            BG = gameObject.AddComponent<AudioSource>();
            BG.loop = true;
            BG.clip = audioClip;
            BG.pitch = _pitch;
            BG.Play();
        });
    }
    public void SetBGPitch(float _pitch = 1f)
    {
        if (Player.main.SoundOpen == 1)
        {
            return;
        }
        if (BG == null) return;
        BG.pitch = _pitch;
    }

    public void StopBG()
    {
        GameObject.Destroy(BG);
    }

    private void Update()
    {
        for (int i = 0; i < audioSources.Count; i++)
        {
             needToDestroy = audioSources[i];
            if (!needToDestroy.isPlaying)
            {
                audioSources.Remove(needToDestroy);
                GameObject.Destroy(needToDestroy);
            }
        }
    }

	public static SoundControl Instance;

	private AudioSource BG;

	private AudioSource needToDestroy;

	private List<AudioSource> audioSources = new List<AudioSource>();
}
