/*
 * Runs random weather as the hero advances. Update watches Hero.currentIndex: at indexes 60, 180,
 * 300 and so on it schedules a start 1 to 19 platforms ahead. At that start it plays a weather
 * drawn from WTSet, the types not yet used since the last Reset, and 60 platforms later it stops
 * it. Night and meteor weather run timed sequences through coroutines and InvokeRepeating on the
 * flash, meteor, moon and background managers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeatherManager : MonoBehaviour
{
    public GameObject Rain;

    private GameObject SubRain;
    public GameObject Snow;
    public GameObject FlashA;
    public GameObject FlashB;
    public GameObject Night;

    private bool isRandom;
    private bool isPlay;
    private WeatherType weatherType;

    private int length;
    /// <summary>
    /// Until Update schedules a start, this value keeps the start check from matching any lower
    /// index.
    /// </summary>
    private int startIndex = 100000;
    /// <summary>
    /// Weathers still available; each draw removes its pick and Reset refills the set.
    /// </summary>
    HashSet<WeatherType> WTSet;

    public int meteorTimes = 0;


    ParticleSystem snowParticle;

    ParticleSystem rainParticle;

    public static WeatherManager mWeatherManager;

    bool isRestart = false;

    public static WeatherManager Instance()
    {
        return mWeatherManager;
    }

    void Awake()
    {

        mWeatherManager = this;
    }




    /// <summary>
    /// Reads jsonLevel, so JsonManager.Init must already have run; SubRain and rainParticle are
    /// found before Reset, which uses both.
    /// </summary>
    void Start()
    {
        length = JsonManager.Instance().jsonLevel.up.Length;
        snowParticle = Snow.transform.Find("SnowDropParticle").GetComponent<ParticleSystem>();
        rainParticle = this.Rain.transform.transform.Find("SubRan").GetComponent<ParticleSystem>();
        SubRain = this.Rain.transform.Find("SubRan").gameObject;
        WTSet = new HashSet<WeatherType>();
        Reset();


    }

    /// <summary>
    /// Adds all seven WeatherType members; HashSet skips members already present, so refilling only
    /// restores the used ones.
    /// </summary>
    void AddWeatherSet()
    {
        WTSet.Add(WeatherType.WEATHER_NORMAL);
        WTSet.Add(WeatherType.WEATHER_METEOR);
        WTSet.Add(WeatherType.WEATHER_NIGHT);
        WTSet.Add(WeatherType.WEATHER_RAIN);
        WTSet.Add(WeatherType.WEATHER_SNOW);
        WTSet.Add(WeatherType.WEATHER_SNOW_WIND);
        WTSet.Add(WeatherType.WEATHER_RAIN_WIND);
    }

    /// <summary>
    /// Stops rain emission and hides snow, rain and meteor. It also cancels pending meteor shows,
    /// ends a playing weather and refills the weather set. isRestart makes a pending second
    /// lightning flash skip.
    /// </summary>
    public void Reset()
    {
        
        SubRain.SetActive(false);
        ParticleSystem.EmissionModule m0 = rainParticle.emission;
        m0.enabled = false;
        CloseWeather();
        CancelInvoke("MeteorShow");
        isPlay = false;
        AddWeatherSet();
        isRestart = true;

    }


    void CloseWeather()
    {
        Snow.SetActive(false);
        SubRain.SetActive(false);
        Meteor.Instance().Hidden();
    }


    void Update()
    {
        // True at 60, 180, 300 and every 120 after; with currentIndex 180 and a draw of 7,
        // startIndex is 187 and the stop comes at 247. isRandom blocks a second draw for 0.5 s.
        if (Hero.currentIndex > 59 && (Hero.currentIndex - 60) % 120 == 0 && !isRandom)
        {
            int index = UnityEngine.Random.Range(1, 20);
            startIndex = index + Hero.currentIndex;
            Debug.Log("indexindexindexindexindex = "+index);
            isRandom = true;
            StartCoroutine(WaitRandom(0.5f));
        }

        // Up to 100 casts of 0 to 6 are tried; if none hits a member still in WTSet, no weather
        // plays.
        if (Hero.currentIndex == startIndex && !isPlay)
        {
            isPlay = true;
            bool IsRandomWeather = false;
            for (int i = 0; !IsRandomWeather && i < 100; i++)
            {
                WeatherType type = (WeatherType)UnityEngine.Random.Range(0, 7);
                if (WTSet.Contains(type))
                {
                    weatherType = type;
                    WTSet.Remove(type);
                    IsRandomWeather = true;
                }
            }
            if (IsRandomWeather)
            {
                PlayWeather(weatherType, true);
            }
        }
        if (Hero.currentIndex == startIndex + 60 && isPlay)
        {
            PlayWeather(weatherType, false);
            isPlay = false;
        }
    }

    IEnumerator WaitRandom(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        isRandom = false;
    }

    /// <summary>
    /// The parameter isPlay hides the field of that name, so the branches test the argument. NORMAL
    /// and both wind types do nothing, and NIGHT has no stop branch.
    /// </summary>
    private void PlayWeather(WeatherType type, bool isPlay)
    {
        isRestart = false;
        switch (type)
        {
            case WeatherType.WEATHER_NORMAL:
                break;
            case WeatherType.WEATHER_METEOR:{
                    meteorTimes = 0;
                    if (isPlay)
                    {
                        // Shows a meteor now and then every 10 s. MeteorShow cancels itself after
                        // the fifth show, and the weather's stop cancels the rest.
                        InvokeRepeating("MeteorShow", 0, 10);
                    }
                    else
                    {
                        // Stopping cancels the remaining shows and hides the first meteor.
                        CancelInvoke("MeteorShow");
                        Meteor.Instance().Hidden();
                    }
                }                    
                break;
            case WeatherType.WEATHER_RAIN:
                {
                    if (isPlay)
                    {
                        SubRain.SetActive(isPlay);
                        ParticleSystem.EmissionModule m0 = rainParticle.emission;
                        m0.enabled = true;
                    }
                    else
                    {
                        ParticleSystem.EmissionModule m0 = rainParticle.emission;
                        m0.enabled = false;
                        // Emission stops at once, but CloseWeather hides the objects only 5 s
                        // later; snow stops the same way.
                        Invoke("CloseWeather", 5);
                    }
                }
                break;
            case WeatherType.WEATHER_SNOW:
                {
                    if (isPlay)
                    {
                        Snow.SetActive(isPlay);
                        ParticleSystem.EmissionModule m0 = snowParticle.emission;
                        m0.enabled = true;
                    }
                    else
                    {
                        ParticleSystem.EmissionModule m0 = snowParticle.emission;
                        m0.enabled = false;
                        Invoke("CloseWeather", 5);
                    }
                }
                break;
            case WeatherType.WEATHER_NIGHT:
                {
                    if (isPlay)
                    {
                        Night.SetActive(isPlay);
                        BackgroundNightManager.Instance().SetNight();
                        // From the start: at 9 s a flash and rain, at 19 s a second flash, at 37 s
                        // rain hidden and the moon shown.
                        StartCoroutine(FlashAndRain(9f));
                        StartCoroutine(Flash(19f));
                        StartCoroutine(StopRain(37f));
                        Moon.Instance().MoonHidden();
                    }
                }
                break;
        }
    }

    private void MeteorShow()
    {
        meteorTimes++;
        Debug.Log("======流星关闭==="+meteorTimes);
        {
            Meteor.Instance().Show();
        }
        // Shows run at 0, 10, 20, 30 and 40 s.
        if (meteorTimes > 4)
        {
            CancelInvoke("MeteorShow");
        }
    }


    IEnumerator FlashAndRain(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        FlashManager.Instance().PlayFlash();
        SubRain.SetActive(true);
        ParticleSystem.EmissionModule m0 = rainParticle.emission;
        m0.enabled = true;
    }

    IEnumerator Flash(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // PlayWeather clears isRestart; FlashAndRain and StopRain have no such check and still run
        // after a Reset.
        if (!isRestart)
        {
            FlashManager.Instance().PlayFlash();
        }
    }

    IEnumerator StopRain(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SubRain.SetActive(false);
        Moon.Instance().MoonShow();
    }
}

/// <summary>
/// Passed to AudioManager.PlayWithType with an AudioType; FlashManager pairs AUDIOCLIP_FLASH with
/// AUDIOTYPE_FLASH.
/// </summary>
public enum AudioClipType
{
	AUDIOCLIP_FLASH,
    AUDIOCLIP_FALL,
    AUDIOCLIP_FALL_IN_WATER,
    AUDIOCLIP_ICICLE_COLLISION,
    AUDIOCLIP_TRAP_DIE,
    AUDIOCLIP_TRAP_CLEAR,
    AUDIOCLIP_ICE_BROKEN,
    AUDIOCLIP_ICE_FILLING,
    AUDIOCLIP_SUCCESS,
    AUDIOCLIP_FAIL,
    AUDIOCLIP_STAR

}
public enum AudioType
{
    AUDIOTYPE_BG,
    AUDIOTYPE_EFFECT,
	AUDIOTYPE_FLASH
}

/// <summary>
/// Update casts Random.Range(0, 7) to this type and AddWeatherSet lists every member, so adding a
/// member means widening that range and adding it to the set.
/// </summary>
public enum WeatherType
{
    WEATHER_NORMAL,
    WEATHER_METEOR,
    WEATHER_RAIN,
    WEATHER_SNOW,
    WEATHER_RAIN_WIND,
    WEATHER_SNOW_WIND,
    WEATHER_NIGHT,
}

public enum DieType
{
    DIE_COLLISION,
    DIE_FALL,
}

public enum LevelType
{
    TYPE_EASY,
    TYPE_HARD,
}
