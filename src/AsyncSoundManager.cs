using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsyncSoundManager : MonoBehaviour {

	public static AsyncSoundManager instance; // Ссылка на экземпляр класса

    public AudioSource musicPlayer;
    public AudioSource effectPlayer;

	public AssetPackage assetPackage;// Саундпак

    private int numSound; // счётчик песен

    bool play = false;
    string[] audioClips_str;// Массив песен

    private static AudioClip currentClip;

    private Coroutine loadRoutine;

	void Awake() 
	{
		if (instance == null)// Уникальность экземпляра
		{
			instance = this;// Присваиваем ссылку
		} else {
			Destroy(this);// Уничтожаем объект
			return;
		}
		DontDestroyOnLoad(this.gameObject); // Не уничтожать при перезагрузке
	}

	void Update()
	{
		if(play)
		{
			if(!musicPlayer.isPlaying)
			{
				// When the current track ends, step to the next clip and wrap after the last, e.g.
				// with 3 clips numSound goes 0, 1, 2, 0.
				if((++numSound) > audioClips_str.Length-1)
				{
					numSound = 0;
				}
				// Cleared first so Update starts only one load while the next clip is still
				// loading.
				play = false;
				loadRoutine = StartCoroutine(LoadNext());
			}
		}
	}

    public static void LOAD_CLIP()
    {
        instance.LoadClip();
    }

    /// <summary>
    /// Stops a pending load so two loads never race for musicPlayer, then restarts from the
    /// first track of the package.
    /// </summary>
    public void LoadClip()
	{
        string[] list = assetPackage.musicClips;
        play = false;
        if (loadRoutine != null) StopCoroutine(loadRoutine);
        audioClips_str = list;
        numSound = 0;
        loadRoutine = StartCoroutine(LoadSound());
    }



    public void SetCenterToCam(Vector3 NewCenter)
    {
        transform.position = NewCenter;
    }

    public static void PLAY_EFFECT(AudioClip clip)
    {
        instance.PlayEffect(clip);
    }

    public void PlayEffect(AudioClip clip)
    {
        effectPlayer.PlayOneShot(clip);
    }


    IEnumerator LoadSound()
	{
        ResourceRequest request = Resources.LoadAsync<AudioClip>(audioClips_str[numSound]);
        play = false;
        while (!request.isDone)
        {
            yield return null;
        }

        // "as" gives null when the asset is missing or not an AudioClip.
        musicPlayer.clip = request.asset as AudioClip;
        musicPlayer.Play();
        // play stays false until playback has really begun; otherwise Update would see isPlaying
        // false and skip ahead. With no clip nothing begins, so Update skips to the next one.
        while (musicPlayer.clip != null && !musicPlayer.isPlaying)
            yield return null;
        play = true;
    }

    IEnumerator LoadNext()
	{
		ResourceRequest request = Resources.LoadAsync<AudioClip>(audioClips_str[numSound]);
		while (!request.isDone)
		{
			yield return null;
		}

		musicPlayer.clip = request.asset as AudioClip;
		musicPlayer.Play();
        while (musicPlayer.clip != null && !musicPlayer.isPlaying)
            yield return null;
        play = true;
	}

}
