/*
 * Plays looping background music on one AudioSource and short effects on a pool of extra
 * AudioSources, all on this persistent object. Numeric ids map to Resources paths, and each clip
 * loads on first request and then stays cached. An effect source moves from the idle list to the
 * in-use list when it plays, and a coroutine returns it once it stops, keeping at most poolCount
 * idle. Music and effect volumes persist in PlayerPrefs and are read in Start, and PlayMusic and
 * PlaySound depend on Awake having built the dictionaries and sources first.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in every Awake, so the most recently woken instance is the one returned.
    /// </summary>
    private static AudioManager instance;
    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Filled once in Awake; GetAudioClip returns null for any id that is not a key here.
    /// </summary>
    private Dictionary<int, string> audioPathDict;//索引-路径对应

    private AudioSource musicAudioSource;
    /// <summary>
    /// PlaySound always takes from index 0, and UsedToUnused keeps this list at or below poolCount.
    /// </summary>
    private List<AudioSource> unusedSoundAudioSourceList;
    private List<AudioSource> usedSoundAudioSourceList;
    /// <summary>
    /// Filled lazily by GetAudioClip. A path that fails to load is cached as null and is not
    /// retried.
    /// </summary>
    private Dictionary<int, AudioClip> audioClipDict;

    private float musicVolume = 1;
    private float soundVolume = 1;

    public string musicVolumePrefs = "MusicVolume";
    public string soundVolumePrefs = "SoundVolume";
    private int poolCount = 3;//回收池内容量保持数量，多余的回收并销毁


    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
        Debug.Log("加载音乐");
        //音频路径
        audioPathDict = new Dictionary<int, string>() {
                { 1 ,"Audio/Bg/BGM-lobby"},
                { 2 ,"Audio/Bg/BGM-game"},
                { 10 ,"Audio/Sfx/PlayerJump"},
                {11 ,"Audio/Sfx/Collide"},
                {12 ,"Audio/Sfx/Split"},
                {13 ,"Audio/Sfx/Invincible"},
                {14 ,"Audio/Sfx/Death"},
                {15 ,"Audio/Sfx/Finish"},
                {16 ,"Audio/Sfx/Newball"},
                {17 ,"Audio/Sfx/Combine"},
                {18 ,"Audio/Sfx/Diamond"},
                {21 ,"Audio/UI/Button"},
                {22 ,"Audio/UI/RedEnvelope"},
                {23 ,"Audio/UI/GetMoney"}
            };


        //初始化音源
        musicAudioSource = gameObject.AddComponent<AudioSource>();
        unusedSoundAudioSourceList = new List<AudioSource>();
        usedSoundAudioSourceList = new List<AudioSource>();
        audioClipDict = new Dictionary<int, AudioClip>();

        Debug.Log("加载音乐完成");
    }

    /// <summary>
    /// Reads the saved volumes. A missing key is written as 1, so later reads and ChangeMusicVolume
    /// or ChangeSoundVolume find it.
    /// </summary>
    private void Start()
    {
        //记载音量
        if (PlayerPrefs.HasKey(musicVolumePrefs))
        {
            musicVolume = PlayerPrefs.GetFloat(musicVolumePrefs);
        }
        else
        {
            PlayerPrefs.SetFloat(musicVolumePrefs, 1);
            musicVolume = 1;
        }
        if (PlayerPrefs.HasKey(soundVolumePrefs))
        {
            soundVolume = PlayerPrefs.GetFloat(soundVolumePrefs);
        }
        else
        {
            PlayerPrefs.SetFloat(soundVolumePrefs, 1);
            soundVolume = 1;
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="id">音频id</param>
    public void PlayMusic(int id, bool loop = true)
    {
        // Fades the current music to 0 over 0.5 s. The clip is swapped and playback restarted only
        // when that tween completes, so the old track fades out before the new one starts.
        DOTween.To(() =>
        {
            return musicAudioSource.volume;
        }, (value) =>
        {
            musicAudioSource.volume = value;
        }, 0, 0.5f).OnComplete(() =>
        {
            musicAudioSource.clip = GetAudioClip(id);
            musicAudioSource.clip.LoadAudioData();
            musicAudioSource.loop = loop;
            musicAudioSource.volume = musicVolume;
            musicAudioSource.Play();

            DOTween.To(() =>
            {
                return musicAudioSource.volume;
            }, (value) =>
            {
                musicAudioSource.volume = value;
            }, musicVolume, 0.5f);
        });
    }

    /// <summary>
    /// 播放音效音乐
    /// </summary>
    /// <param name="id">音频id</param>
    public void PlaySound(int id, float pitch = 1)
    {
        // A reused source keeps loop false from creation and the volume set then or by
        // ChangeSoundVolume, so only clip and pitch are set here.
        if (unusedSoundAudioSourceList.Count != 0)
        {
            //如果有未使用的音乐组件,复用播放
            AudioSource outAudioSource = UnusedToUsed();
            outAudioSource.clip = GetAudioClip(id);
            outAudioSource.clip.LoadAudioData();
            outAudioSource.pitch = pitch;
            outAudioSource.Play();
            StartCoroutine(WaitPlayEnd(outAudioSource));
        }
        else
        {
            // Reached only with no idle source, so AddAudioSource appends a new one to the idle
            // list and UnusedToUsed takes it at once.
            AddAudioSource();

            AudioSource outAudioSource = UnusedToUsed();
            outAudioSource.clip = GetAudioClip(id);
            outAudioSource.clip.LoadAudioData();
            outAudioSource.volume = soundVolume;
            outAudioSource.loop = false;
            outAudioSource.pitch = pitch;
            outAudioSource.Play();
            StartCoroutine(WaitPlayEnd(outAudioSource));
        }
    }

    /// <summary>
    /// 等待播放完成
    /// </summary>
    /// <param name="audioSource">播放音频组件</param>
    /// <returns></returns>
    private IEnumerator WaitPlayEnd(AudioSource audioSource)
    {
        // Checks isPlaying once per frame. A source that finishes or is stopped goes back to the
        // pool on the next check.
        yield return new WaitUntil(() => { return !audioSource.isPlaying; });
        UsedToUnused(audioSource);
    }

    /// <summary>
    /// 获取音乐
    /// </summary>
    /// <param name="id">音频id</param>
    /// <returns></returns>
    private AudioClip GetAudioClip(int id)
    {
        // On a cache miss the id must be in audioPathDict, and the path is loaded once through
        // Resources. Later calls for the same id return the cached clip.
        if (!audioClipDict.ContainsKey(id))
        {
            if (!audioPathDict.ContainsKey(id))
            {
                return null;
            }
            AudioClip clip = Resources.Load(audioPathDict[id]) as AudioClip;
            audioClipDict.Add(id, clip);
        }
        return audioClipDict[id];
    }

    private AudioSource AddAudioSource()
    {
        if (unusedSoundAudioSourceList.Count != 0)
        {
            return UnusedToUsed();
        }
        // New sources go to the idle list first, and callers move them out with UnusedToUsed.
        AudioSource item = gameObject.AddComponent<AudioSource>();
        unusedSoundAudioSourceList.Add(item);
        return item;
    }

    private AudioSource UnusedToUsed()
    {
        AudioSource outObj = unusedSoundAudioSourceList[0];
        unusedSoundAudioSourceList.RemoveAt(0);
        usedSoundAudioSourceList.Add(outObj);
        return outObj;
    }

    private void UsedToUnused(AudioSource audioSource)
    {
        usedSoundAudioSourceList.Remove(audioSource);
        // Example with poolCount 3: five overlapping effects use five sources. As they finish, the
        // first three rejoin the idle list and the last two are destroyed.
        if (unusedSoundAudioSourceList.Count >= poolCount)
        {
            Destroy(audioSource);//回收池内已有足够资源，直接销毁
        }
        else
        {
            unusedSoundAudioSourceList.Add(audioSource);
        }
    }

    /// <summary>
    /// 改变音乐音量
    /// </summary>
    /// <param name="volume"></param>
    public void ChangeMusicVolume(float volume)
    {
        musicVolume = volume;
        // Applies at once and persists. PlayMusic sets this stored value again when it switches
        // tracks.
        musicAudioSource.volume = volume;
        PlayerPrefs.SetFloat(musicVolumePrefs, volume);
    }

    /// <summary>
    /// 改变音效音量
    /// </summary>
    /// <param name="volume"></param>
    public void ChangeSoundVolume(float volume)
    {
        soundVolume = volume;
        // Idle sources are updated as well, because PlaySound does not set the volume when it
        // reuses one.
        for (int i = 0; i < unusedSoundAudioSourceList.Count; i++)
        {
            unusedSoundAudioSourceList[i].volume = volume;
        }
        for(int i = 0; i < usedSoundAudioSourceList.Count;i++)
        {
            usedSoundAudioSourceList[i].volume = volume;
        }
        PlayerPrefs.SetFloat(soundVolumePrefs, volume);
    }
}
