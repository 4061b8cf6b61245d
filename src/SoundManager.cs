/*
 * Plays background music through one looping AudioSource and sound effects through one AudioSource
 * per effect ID, tracked as SoundRefection records in soundList. Clip IDs resolve through the
 * CFG_Sound config table and ResourceManager, while on/off flags and 0 to 100 volume settings are
 * read from AppSettingModel on each use. The constructor builds the music object, an AudioListener
 * if none exists, and a SoundMono component that runs the coroutines. Each record's isPlaying flag
 * is kept by hand: one-shot plays start a ChangeState timer that clears it after the clip length,
 * and the stop methods clear it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
{
    private static SoundManager instance;
    //背景音效音源
    private AudioSource bgmAudiosource;
    //音效序列
    private List<SoundRefection> soundList = new List<SoundRefection>();

    /// <summary>
    /// Coroutine host for timers and multi-play; it lives on the music object, which survives scene
    /// loads.
    /// </summary>
    private MonoBehaviour mono = null;

    public static SoundManager GetInstance()
    {
        if (instance == null)
            instance = new SoundManager();
        return instance;
    }

    public SoundManager()
    {
        //检查监听组件
        if (GameObject.FindObjectOfType<AudioListener>() == null)
        {
            GameObject listen = new GameObject("AudioListener");
            GameObject.DontDestroyOnLoad(listen);
            listen.AddComponent<AudioListener>();
            // The global listener volume is set only when this constructor has to add a listener.
            AudioListener.volume = 1f;
        } 

        //初始化背景音效Audiosource
        GameObject go = new GameObject("BackGroundMusic");
        GameObject.DontDestroyOnLoad(go);
        bgmAudiosource = go.AddComponent<AudioSource>();
        bgmAudiosource.loop = true;
        mono = go.AddComponent<SoundMono>();
    }

    #region 背景音效
    public bool CanPlayBgm
    {
        get
        {
            return SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableBgm;
        }
    }

    private float BgmVolum
    {
        get
        {
            // bgmVoice is on a 0 to 100 scale, so 80 gives 0.8.
            return SingletonInstance<AppSettingModel>.GetInstance().LocalData.bgmVoice / 100f;
        }
    }

    /// <summary>
    /// 播放背景音效
    /// 背景音效只有一个，新音效会替换旧的音效
    /// </summary>
    /// <param name="bgID">背景音效的数值</param>
    public void PlayBGMusic(int bgID)
    {
        // With music disabled it returns before the Stop below, so a track already playing carries
        // on.
        if (!CanPlayBgm)
            return;
        if (bgmAudiosource.isPlaying)
            bgmAudiosource.Stop();
        AudioClip clip;
        // If the lookup fails the source stays stopped with its previous clip still assigned.
        if (GetResourcesAudioById(bgID, out clip))
        {
            bgmAudiosource.clip = clip;
            bgmAudiosource.volume = BgmVolum;
            bgmAudiosource.Play();
        }


    }

    public void StopBGMusic()
    {
        bgmAudiosource.Stop();
    }

    /// <summary>
    /// 暂停背景音乐
    /// </summary>
    public void PauseBGMusic()
    {
        bgmAudiosource.Pause();
    }

    /// <summary>
    /// 继续播放背景音乐
    /// </summary>
    public void ContinueBGMusic()
    {
        // Resumes the assigned clip without checking CanPlayBgm; if no clip was ever assigned it
        // starts ID 1.
        if (bgmAudiosource.clip != null)
            bgmAudiosource.Play();
        else
            PlayBGMusic(1);
    }

    /// <summary>
    /// 刷新背景音乐设置
    /// </summary>
    public void UpdateBgmVolum()
    {
        // Volume is only pushed to the source once a clip is loaded; PlayBGMusic applies it itself
        // on the next play.
        if (bgmAudiosource != null && bgmAudiosource.clip != null)
            bgmAudiosource.volume = BgmVolum;
    }
    #endregion

    #region 普通音效播放
    public bool CanPlaySound
    {
        get
        {
            return SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableSound;
        }
    }

    private float SoundVolume
    {
        get
        {
            return SingletonInstance<AppSettingModel>.GetInstance().LocalData.soundVoice / 100f;
        }
    }

    /// <summary>
    /// 播放一次性音效一次，
    /// </summary>
    /// <param name="soundID">播放的ID值</param>
    /// <param name="volumeRate">音效大小比</param>
    public bool PlaySound(int soundID, float volumeRate = 1f)
    {
        if (!CanPlaySound)
            return false;
		if (soundID == 0)
			return false;
        // volumeRate 1.5 with soundVoice 80 gives 1.2, clamped to 1; a negative rate clamps to 0.
        float value = volumeRate * SoundVolume;
        if (value < 0)
            value = 0;
        if (value > 1)
            value = 1;
        int pos = -1;                   //是否包含该音效
        // Scanning backwards lets RemoveAt drop records whose AudioSource was destroyed, such as
        // Sound_ objects lost on a scene load, without skipping entries; the newest match wins.
        for (int i = soundList.Count - 1; i >= 0; i--)
        {
            if (!soundList[i].thisAudioSource)
            {
                soundList.RemoveAt(i);
                continue;
            }
            if (soundList[i].soundId == soundID)
            {
                pos = i;
                break;
            }
        }
        if (pos != -1)
        {
            // Replaying restarts from the beginning: the old ChangeState timer is cancelled so it
            // cannot clear isPlaying partway through the new play.
            if (soundList[pos].isPlaying)
            {
                soundList[pos].thisAudioSource.Stop();
                mono.StopCoroutine(soundList[pos].ieTimer);
            }
            soundList[pos].thisAudioSource.loop = false;
            soundList[pos].thisAudioSource.Play();
            soundList[pos].thisAudioSource.volume = value;
            soundList[pos].isPlaying = true;
            soundList[pos].ieTimer = ChangeState(soundList[pos].clipLength, soundList[pos]);
            mono.StartCoroutine(soundList[pos].ieTimer);
            return true;
        }
        else
        {
            SoundRefection tempref = new SoundRefection();
            tempref.soundId = soundID;
            tempref.isPlaying = true;
            // Not marked DontDestroyOnLoad, so the object goes with the scene and a later scan
            // prunes its record.
            GameObject go = new GameObject("Sound_" + soundID);
            tempref.thisAudioSource = go.AddComponent<AudioSource>();
            tempref.thisAudioSource.loop = false;
            tempref.thisAudioSource.volume = value;
            AudioClip clip;
            // On a failed lookup the record is not added and the method returns false.
            if (GetResourcesAudioById(soundID, out clip))
            {
                tempref.thisAudioSource.clip = clip;
                tempref.clipLength = tempref.thisAudioSource.clip.length;
                tempref.thisAudioSource.Play();
                tempref.ieTimer = ChangeState(tempref.clipLength, tempref);
                mono.StartCoroutine(tempref.ieTimer);
                soundList.Add(tempref);
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 停止播放该音效
    /// </summary>
    /// <param name="soundID"></param>
    public void StopSound(int soundID)
    {
		if (soundID == 0)
			return;
		// Finds the newest live record for the ID; unlike the play methods it does not prune dead
		// records, and a sound that is already stopped or finished is left as is.
		for (int i = soundList.Count - 1; i >= 0; i--)
        {
            if (!soundList[i].thisAudioSource)
                continue;
            if (soundList[i].soundId == soundID)
            {
                //如果存在，且播放中，则停止播放
                if (soundList[i].isPlaying)
                {
                    //该方法不会主动切换isPlaying，因此需要主动去改变isPlaying
                    soundList[i].thisAudioSource.Stop();
                    mono.StopCoroutine(soundList[i].ieTimer);
                    soundList[i].isPlaying = false;
                    soundList[i].thisAudioSource.loop = false;
                    return;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 播放按钮点击音效
    /// </summary>
    public void PlayBtnSound()
    {
        PlaySound(3);
    }
    #endregion

    #region 可控制音效播放

    /// <summary>
    /// 直接启动该音效循环,如果没有对应ID音效，则创建
    /// </summary>
    /// <param name="soundID"></param>
    public void PlayLoopSound(int soundID)
    {
        // No ID 0 check here, and no ChangeState timer is started, so isPlaying stays true until a
        // stop method clears it.
        if (!CanPlaySound)
            return;
        int pos = -1;                   //是否包含该音效
        for (int i = soundList.Count - 1; i >= 0; i--)
        {
            if (!soundList[i].thisAudioSource)
            {
                soundList.RemoveAt(i);
                continue;
            }
            if (soundList[i].soundId == soundID)
            {
                pos = i;
                break;
            }
        }
        if (pos != -1)
        {
            //如果存在，且未播放，则开始循环播放
            if (!soundList[pos].isPlaying)
            {
                soundList[pos].thisAudioSource.loop = true;
                soundList[pos].thisAudioSource.volume = SoundVolume;
                soundList[pos].thisAudioSource.Play();
                soundList[pos].isPlaying = true;
            }
        }
        else
        {
            SoundRefection tempref = new SoundRefection();
            tempref.soundId = soundID;
            tempref.isPlaying = true;
            GameObject go = new GameObject("Sound_" + soundID);
            tempref.thisAudioSource = go.AddComponent<AudioSource>();
            tempref.thisAudioSource.loop = true;
            AudioClip clip;
            if (GetResourcesAudioById(soundID, out clip))
            {
                tempref.thisAudioSource.clip = clip;
                tempref.clipLength = tempref.thisAudioSource.clip.length;
                tempref.thisAudioSource.Play();
                // Looping sounds use the setting volume without a rate factor.
                tempref.thisAudioSource.volume = SoundVolume;
                soundList.Add(tempref);
            }
        }
    }

    /// <summary>
    /// 关掉循环音效
    /// </summary>
    /// <param name="soundID"></param>
    public void StopLoopSound(int soundID)
    {
        //是否包含该音效
        int pos = -1;
        // Stops the sound and clears isPlaying but leaves any pending ChangeState timer running.
        for (int i = 0; i < soundList.Count; i++)
        {
            if (!soundList[i].thisAudioSource)
                continue;
            if (soundList[i].soundId == soundID)
            {
                pos = i;
                break;
            }
        }
        if (pos != -1)
        {
            //如果存在，则改变isPlaying，停止播放
            if (soundList[pos].isPlaying)
            {
                soundList[pos].isPlaying = false;
                soundList[pos].thisAudioSource.Stop();
            }
        }
    }

    #endregion

    #region 多重播放
    /// <summary>
    /// 短时间内重复播放音效（循环播放导致的问题）
    /// </summary>
    /// <param name="soundId"></param>
    /// <param name="count"></param>
    /// <param name="delSec"></param>
    public void PlayMultiSound(int soundId, int count, float delSec)
    {
        // A negative count passes this check, but the loop in MultiPlay then runs zero times.
        if (!CanPlaySound || soundId == 0 || count == 0)
            return;
        mono.StartCoroutine(MultiPlay(soundId, count, delSec));
    }
    #endregion
    #region 协程，播放结束后更改isPlaying
    /// <summary>
    /// 多次播放协程
    /// </summary>
    /// <param name="soundId"></param>
    /// <param name="count"></param>
    /// <param name="delSec"></param>
    /// <returns></returns>
    private IEnumerator MultiPlay(int soundId, int count, float delSec)
    {
        // Each PlaySound reuses the ID's single AudioSource, so a delSec shorter than the clip
        // cuts off the previous play; count 3 with delSec 0.2 plays at 0, 0.2 and 0.4 seconds.
        for (int i = 0; i < count; i++)
        {
            PlaySound(soundId);
            yield return new WaitForSeconds(delSec);
        }
    }

    /// <summary>
    /// 播放结束后更改isPlaying
    /// </summary>
    /// <param name="time"></param>
    /// <param name="sRef"></param>
    /// <returns></returns>
    private IEnumerator ChangeState(float time, SoundRefection sRef)
    {
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the flag stays set.
        yield return new WaitForSeconds(time);
        sRef.isPlaying = false;
    }
    #endregion
    #region 根据音效ID去加载
    /// <summary>
    /// 根据ID返回AudioClip
    /// </summary>
    /// <param name="id"></param>
    /// <param name="_clip"></param>
    /// <returns></returns>
    public bool GetResourcesAudioById(int id, out AudioClip _clip)
    {
        // A missing config entry and a failed load both log the same error and return false, with
        // _clip null in either case.
        if (SuperConfig.ConfigDataBase<CFG_Sound>.Contains(id))
        {
           var item = SuperConfig.ConfigDataBase<CFG_Sound>.Get(id);
            _clip = ResourceManager.Load<AudioClip>(item.SoundName);
            if (_clip == null)
            {
                Debug.LogError("cont find audio " + id);
                return false;
            }
                
            return true;
        }
        Debug.LogError("cont find audio " + id);
        _clip = null;
        return false;
    }
    #endregion
}
