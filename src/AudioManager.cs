/*
 * Plays all game sound through one registered instance. The background AudioSource is found in the
 * scene and cached, while effect and flash sources are created on demand. Two preference flags
 * gate output: isAudioOff for background calls and isMusicOff for effect calls. InitAudio must run
 * before the background methods do anything, since most of them skip a null source. Fades run
 * through InvokeRepeating callbacks that cancel themselves once a target volume is reached.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, so Instance returns null until some AudioManager has woken.
    /// </summary>
    private static AudioManager mInstance = null;

    public static AudioManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Clips assigned in the inspector; PlayWithType maps each AudioClipType to one of them.
    /// </summary>
    public AudioClip FlashClip;					//闪电
    public AudioClip IcicleCollisionClip;		//冰柱碰撞

    //下落音效
    public AudioClip FallClip;

    //入水音效
    public AudioClip FallInWaterClip;			

    //机关销毁
    public AudioClip TrapDieClip;				

    //机关消除
    public AudioClip TrapClearClip;				

    //冰破碎
    public AudioClip IceBrokenClip;

    //浇冰
    public AudioClip IcefillingClip;				

    //通关
    public AudioClip SuccessClip;				

    //失败
    public AudioClip FailClip;					

    //拾取星星
    public AudioClip StarClip;




    /// <summary>
    /// 背景音
    /// </summary>
    public AudioSource mBackgroundAudioMgr;

    /// <summary>
    /// 效果音
    /// </summary>
    private AudioSource mAudioEffectMgr;

    /// <summary>
    /// 闪电音效
    /// </summary>
    private AudioSource mAudioFlashMgr;


    /// <summary>
    /// Read from preferences in InitAudio. isMusicOff silences PlayTouch, PlayWithName,
    /// PlayWithType and Play, while isAudioOff makes InitAudio stop early and PlayBG return null.
    /// </summary>
    bool isMusicOff;
    bool isAudioOff;
    /// <summary>
    /// Playback position in seconds that InitAudio and ResetBG move the background to.
    /// </summary>
    private float StartTime;

    private void Awake()
    {
        // A second manager destroys its whole GameObject and leaves the first registered instance
        // in place.
        if ((mInstance != null) && mInstance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            mInstance = this;
        }
    }

    /// <summary>
    /// 初始化音频
    /// </summary>
    public void InitAudio(float time)
    {
        StartTime = time;
        isMusicOff = PlayerPrefsManager.GetSettingMusicOff();    //音效
        isAudioOff = PlayerPrefsManager.GetSettingAudioOff();
        // Returning here leaves the background field as it was, so a silenced session never looks
        // up the scene source.
        if (isAudioOff)
        {
            return;
        }
        // Stops the previously cached source before the field is replaced, so a source from an
        // earlier lookup does not keep playing.
        if (mBackgroundAudioMgr != null)
        {
            mBackgroundAudioMgr.Stop();
        }
        // Requires a GameObject named "Audio Source" that has an AudioSource; the source is
        // stopped here, not played, and the argument-less PlayBG starts it later.
        mBackgroundAudioMgr = GameObject.Find("Audio Source").GetComponent<AudioSource>();
        mBackgroundAudioMgr.Stop();
        if (StartTime > 0)
        {
            mBackgroundAudioMgr.time = StartTime;
        }
    }

    public void PlayBGDelay(float delayTime)
    {
        Debug.Log("shushushushushushu");
        Debug.Log("-------------------");
    }



    /// <summary>
    /// Returns the background to full volume and normal pitch, stopped at StartTime, and stops the
    /// flash source. It then fades the cached effect source by 0.1 every 0.1 s until VolumeDown
    /// reports it done, about one second from full volume.
    /// </summary>
    public void ResetBG()
    {
        if (mBackgroundAudioMgr != null)
        {
            mBackgroundAudioMgr.volume = 1;
            mBackgroundAudioMgr.pitch = 1;
            mBackgroundAudioMgr.Stop();
            mBackgroundAudioMgr.time = StartTime;
        }

        if (mAudioFlashMgr != null)
        {
            mAudioFlashMgr.Stop();
        }
        if(mAudioEffectMgr!=null)
        {
            InvokeRepeating("VolumeDownEffect", 0, 0.1f);    
        }
        
    }

    /// <summary>
    /// 播放背景音
    /// </summary>
    public void PlayBG()
    {
        if (mBackgroundAudioMgr != null)
        {
            
            mBackgroundAudioMgr.Play();
        }
    }

    /// <summary>
    /// 总来的声音停止
    /// </summary>
    public void PauseBG()
    {
        if (mBackgroundAudioMgr != null)
            mBackgroundAudioMgr.Pause();
    }

    /// <summary>
    /// 在暂停之后重新播放
    /// </summary>
    public void ResumeBG()
    {
        if(mBackgroundAudioMgr!=null)
            mBackgroundAudioMgr.UnPause();
    }

    /// <summary>
    /// 声音停止
    /// </summary>
    public void StopBG()
    {
        if (mBackgroundAudioMgr != null)
            mBackgroundAudioMgr.Stop();
    }

    public void ISEndBG()
    {
        // Meant to be polled: when playback is inside the last 0.4 s of the clip, it jumps back to
        // 2.04 s. For example, on a 60 s clip a time of 59.7 s gives 60.1 > 60, so it rewinds.
        // Expects a background source with a clip, since nothing here checks for null.
        if (mBackgroundAudioMgr.time < mBackgroundAudioMgr.clip.length && mBackgroundAudioMgr.time + 0.4f > mBackgroundAudioMgr.clip.length)
        {
            mBackgroundAudioMgr.time = 2.04f;
        }
    }

    public void PlayTouch()
    {
        if (isMusicOff)
            return;
        // Loads the clip from Resources on each call and plays it once as an effect.
        AudioClip clip = (AudioClip)Resources.Load("Sound/sound");
        Play(clip, false, AudioType.AUDIOTYPE_EFFECT);
    }


    /// <summary>
    /// Only stops the background; no success clip is played here.
    /// </summary>
    public void PlayWin()
    {
        if (mBackgroundAudioMgr != null)
        {
            mBackgroundAudioMgr.Stop();
        }
    }


    public void PlayFail()
    {
        if (mBackgroundAudioMgr != null)
        {
            // Starts the fade in VolumeDownAndPitchDown, one step every 0.05 s.
            InvokeRepeating("VolumeDownAndPitchDown", 0, 0.05f);
        }
    }

    void VolumeDownAndPitchDown()
    {
        // Lowers volume by 0.03 per step and cancels itself at 0.3 or less; from 1.0 that takes 24
        // steps, about 1.2 s.
        mBackgroundAudioMgr.volume -= 0.03f;
        if (mBackgroundAudioMgr.volume <= 0.3f)
        {
            CancelInvoke("VolumeDownAndPitchDown");
        }
    }

    void VolumeDownFail()
    {
        if (VolumeDown(AudioType.AUDIOTYPE_BG))
        {
            CancelInvoke("VolumeDownFail");
        }
    }

    void VolumeDownEffect()
    {
        if (VolumeDown(AudioType.AUDIOTYPE_EFFECT))
        {
            CancelInvoke("VolumeDownEffect");

        }
    }

    /// <summary>
    /// 减小声音
    /// </summary>
    /// <param name="type">Type.</param>
    public bool VolumeDown(AudioType type)
    {
        // Returns true when the fade is finished or cannot run: either there is no source for the
        // type, or volume is at 0.01 or less after a 0.1 step. From 1.0 the tenth call returns
        // true, so repeating callers cancel after about ten ticks.
        AudioSource source = null;
        switch (type)
        {
            case AudioType.AUDIOTYPE_BG:
                if (mBackgroundAudioMgr != null)
                {
                    source = mBackgroundAudioMgr;
                }
                break;
            case AudioType.AUDIOTYPE_EFFECT:
                if (mAudioEffectMgr != null)
                {
                    source = mAudioEffectMgr;
                }
                break;
            case AudioType.AUDIOTYPE_FLASH:
                if (mAudioFlashMgr != null)
                {
                    source = mAudioFlashMgr;
                }
                break;
        }
        if (source == null)
        {
            return true;
        }
        source.volume -= 0.1f;
        if (source.volume <= 0.01f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="name">Name.</param>
    public void PlayWithName(string name, AudioType type, float time = 0)
    {
        if (isMusicOff)
            return;
        // name is a Resources path; a path that loads nothing makes Play return null without
        // sound.
        AudioClip clip = (AudioClip)Resources.Load(name);
        Play(clip, false, type, time);
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="type"></param>
    public void PlayWithType(AudioClipType clipType, AudioType type, float time = 0, float vol = 1)
    {
        if (isMusicOff)
            return;
        // An AudioClipType with no case here leaves clip null, and the call ends in Play without
        // sound.
        AudioClip clip = null;
        switch (clipType)
        {
            case AudioClipType.AUDIOCLIP_FLASH:
                clip = FlashClip;
                break;
            case AudioClipType.AUDIOCLIP_FALL:
                clip = FallClip;
                break;
            case AudioClipType.AUDIOCLIP_FALL_IN_WATER:
                clip = FallInWaterClip;
                break;
            case AudioClipType.AUDIOCLIP_ICICLE_COLLISION:
                clip = IcicleCollisionClip;
                break;
            case AudioClipType.AUDIOCLIP_TRAP_CLEAR:
                clip = TrapClearClip;
                break;
            case AudioClipType.AUDIOCLIP_TRAP_DIE:
                clip = TrapDieClip;
                break;
            case AudioClipType.AUDIOCLIP_ICE_BROKEN:
                clip = IceBrokenClip;
                break;
            case AudioClipType.AUDIOCLIP_ICE_FILLING:
                clip = IcefillingClip;
                break;
            case AudioClipType.AUDIOCLIP_SUCCESS:
                clip = SuccessClip;
                break;
            case AudioClipType.AUDIOCLIP_FAIL:
                clip = FailClip;
                break;
            case AudioClipType.AUDIOCLIP_STAR:
                clip = StarClip;
                break;
        }
        Play(clip, false, type, time);
    }







    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public AudioSource Play(AudioClip clip, bool loop, AudioType type, float time = 0)
    {
        // Guards a missing clip, which the full overload reads for its name, and plays at the
        // origin with volume and pitch 1.
        if (clip)
        {

            return Play(clip, Vector3.zero, 1, 1, loop, type, time);
        }
        return null;
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="point">Point.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public AudioSource Play(AudioClip clip, Vector3 point, float volume, bool loop, AudioType type, float time = 0)
    {
        return Play(clip, point, volume, 1, loop, type, time);
    }


    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="point">Point.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>

    public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch, bool loop, AudioType type, float time = 0)
    {
        // Each call that passes this check makes a temporary GameObject at point. A source is
        // cached per AudioType only while that field is null. Otherwise the sound goes to a new
        // uncached AudioSource on the same object, so effects can overlap.
        if (isMusicOff)
        {
            return null;
        }
        GameObject obj = new GameObject("Audio:" + clip.name);
        obj.transform.position = point;
        AudioSource source = null;
        switch (type)
        {
            case AudioType.AUDIOTYPE_BG:

                if (mBackgroundAudioMgr == null)
                {
                    mBackgroundAudioMgr = obj.AddComponent<AudioSource>();
                    source = mBackgroundAudioMgr;
                }


                break;
            case AudioType.AUDIOTYPE_EFFECT:

                if (mAudioEffectMgr == null)
                {
                    mAudioEffectMgr = obj.AddComponent<AudioSource>();
                    source = mAudioEffectMgr;
                }


                break;
            case AudioType.AUDIOTYPE_FLASH:

                if (mAudioFlashMgr == null)
                {
                    mAudioFlashMgr = obj.AddComponent<AudioSource>();
                    // A newly cached flash source starts at volume 0.3; other new sources keep the
                    // AudioSource default.
                    mAudioFlashMgr.volume = 0.3f;
                    source = mAudioFlashMgr;
                    Debug.Log("flashflashflashflashflashflash");
                }


                break;
        }
        if (source == null)
        {
            Debug.Log("dkkdkdkddkdkdkkd");
            source = obj.AddComponent<AudioSource>();
        }

        // Only clip, start time, pitch and loop are set here before playing.
        source.clip = clip;

        source.time = time;

        source.pitch = pitch;
        source.loop = loop;

        source.Play();
        // A non-looping object is destroyed when its clip ends, and any cached source on it goes
        // with it. Unity's null check then reports the field as null, so the next call of that
        // type caches a fresh source.
        if (!loop)
        {
            Destroy(obj, clip.length);
        }
        Debug.Log("source.volume = " + source.volume);
        return source;
    }


    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="loop">If set to <c>true</c> loop背景音乐.</param>
    public AudioSource PlayBG(AudioClip clip, bool loop)
    {
        if (clip)
        {
            return PlayBG(clip, Vector3.zero, 1, 1, loop);
        }
        return null;
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="point">Point.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public AudioSource PlayBG(AudioClip clip, Vector3 point, float volume, bool loop)
    {
        return PlayBG(clip, point, volume, 1, loop);
    }


    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="point">Point.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public AudioSource PlayBG(AudioClip clip, Vector3 point, float volume, float pitch, bool loop)
    {
        // Configures the single background source but does not call Play on it; the argument-less
        // PlayBG starts it. Returns null when background audio is off.
        if (isAudioOff)
        {
            return null;
        }
        // A new object is made even when the cached source is reused; a looping call then destroys
        // it at once, a non-looping one after the clip.
        GameObject obj = new GameObject("Audio:" + clip.name);
        obj.transform.position = point;
        if (mBackgroundAudioMgr == null)
        {
            mBackgroundAudioMgr = obj.AddComponent<AudioSource>();
        }
        else if (loop)
        {
            Destroy(obj);
        }


        mBackgroundAudioMgr.clip = clip;
        mBackgroundAudioMgr.volume = volume;
        mBackgroundAudioMgr.pitch = pitch;
        mBackgroundAudioMgr.loop = loop;

        if (!loop)
        {
            Destroy(obj, clip.length);
        }
        return mBackgroundAudioMgr;
    }

}
