/*
 * Groups the game's PlayerPrefs keys behind static getters and setters: best endless distance, try
 * and death counts, energy counters, first-entry flags, sound settings, language, market, user
 * info and queued energy records. Energy counters are stored as strings and parsed as long. User
 * info goes through PlayerPrefsExtend's field-by-field storage. Energy records are turned into one
 * LitJson string each and joined by PlayerPrefsX with newlines.
 */
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
public class PlayerPrefsManager
{
    private const string LANG = "LANG";
    private const string UNLIMITED_DISTANCE = "UNLIMITED_DISTANCE";
    private const string ENERGY_GOAL = "ENERGY_GOAL";
    private const string ENERGY_GLOBAL = "ENERGY_GLOBAL";
    private const string ENERGY_ME = "ENERGY_ME";
    private const string RENAME = "RENAME";
    private const string RANK_GUIDE = "RANK_GUIDE";
    private const string UNLIMITED_TRY_TIMES = "UNLIMITED_TRY_TIMES";
    private const string UNLIMITED_DIE_TIMES = "UNLIMITED_DIE_TIMES";
    //市场
    private const string MARKET_APP_STORE = "AppStore";
    private const string MARKET_GOOGLE_PLAY = "GooglePlay";
    public const string MARKET_TAPTAP = "TapTap";
    private const string COUNTRY_CODE = "country_code";
    public static string SELECT_LEVEL = "SELECT_LEVEL";
    public static string IS_FIRST_IN = "IS_FIRST_IN";
    public static string IS_FIRST_IN_LEVEL = "IS_FIRST_IN_LEVEL";
    public static string IS_FIRST_IN_MAIN = "IS_FIRST_IN_MAIN";
    public static string START_ANIMATION = "START_ANIMATION";
    public static string SETTING_AUDIO_OFF = "SETTING_AUDIO";
    public static string SETTING_MUSIC_OFF = "SETTING_MUSIC";

    private static string langDefault = "zh-cn";
    //用户信息
    private const string USER_INFO = "USER_INFO";
    //能量
    private const string LOCAL_ENERGY = "LOCAL_ENERGY";

    /// <summary>
    /// 
    /// KEY: SELECT_LEVEL 选择的关卡id
    /// KEY: IS_FIRST_IN 是否进入过游戏 0 未进入 1已进入
    /// KEY: IS_FIRST_IN_LEVEL 是否进入过具体关卡内 0 未进入 1已进入
    /// KEY: IS_FIRST_IN_MAIN 是否进入过主页 0 未进入 1已进入
    /// KEY: START_ANIMATION 启动动画是否播放过只播放一次 0 未播放 1已播放
    /// KEY: SETTING_AUDIO_OFF 设置语音是否打开 1 true关闭
    /// KEY: SETTING_MUSIC_OFF 设置音乐是否打开 1 true关闭
    /// </summary>
    public PlayerPrefsManager()
    {
    }

    public static void SetCountryCode(string code)
    {
        PlayerPrefs.SetString(COUNTRY_CODE, code);
    }

    /// <summary>
    /// US 美国
    /// @deprecated
    /// </summary>
    public static string GetCountryCode()
    {
        // Returns an empty string when the code was never set. A stored code is upper-cased, so
        // "us" becomes "US".
        string code = PlayerPrefs.GetString(COUNTRY_CODE, string.Empty);
        if (!string.IsNullOrEmpty(code))
        {
            // Only a non-empty code is upper-cased.
            code = code.ToUpper();
        }

        return code;
    }

    /// <summary>
    /// 获取当前市场
    /// @return
    /// </summary>
    public static string GetMarket()
    {
        string market = PlayerPrefs.GetString("market", string.Empty);
        if (market == string.Empty) // 还没有设置，使用默认值
        {
            // An unset market becomes GooglePlay and is written back, so later reads find it
            // stored.
            market = MARKET_GOOGLE_PLAY;
            PlayerPrefs.SetString("market", market);
        }

        return market;
    }

    public static void ClearMarket()
    {
        // After deletion, the next GetMarket stores the GooglePlay default again.
        PlayerPrefs.DeleteKey("market");
    }

    /// <summary>
    /// 设置当前市场
    /// @param market
    /// </summary>
    public static void SetMarket(string market)
    {
        PlayerPrefs.SetString("market", market);
    }

    public static void Clear()
    {
        // Only the best endless distance is reset; the counts and energy keep their values.
        PlayerPrefs.SetInt(UNLIMITED_DISTANCE, 0);
    }

    public static void SetRename(int value)
    {
        PlayerPrefs.SetInt(RENAME, value);
        // Any nonzero rename value also marks the rank guide as seen.
        if (value != 0)
        {
            SetRankGuide();
        }
    }

    public static int GetRename()
    {
        return PlayerPrefs.GetInt(RENAME, 0);
    }

    public static void SetRankGuide()
    {
        PlayerPrefs.SetInt(RANK_GUIDE, 1);
    }

    public static int GetRankGuide()
    {
        int isRankGuide = PlayerPrefs.GetInt(RANK_GUIDE, 0);
        // A rename value of exactly 1 counts as having seen the guide even if RANK_GUIDE was never
        // set, and that result is saved.
        if (isRankGuide == 0 && GetRename() == 1)
        {
            isRankGuide = 1;
            SetRankGuide();
        }
        return isRankGuide;
    }

    //设定上限
    public static void SetEnergyGoal(long energy)
    {
        // Values are stored as text because PlayerPrefs ints are 32-bit; the getters parse them
        // with long.Parse, which throws on text that is not a number.
        PlayerPrefs.SetString(ENERGY_GOAL, energy.ToString());
    }

    //获取上限
    public static long GetEnergyGoal()
    {
        // With nothing stored, the goal defaults to 1000000.
        return long.Parse(PlayerPrefs.GetString(ENERGY_GOAL, "1000000"));
    }

    //设置全球能量值
    public static void SetEnergyGlobal(long energy)
    {
        PlayerPrefs.SetString(ENERGY_GLOBAL, energy.ToString());
    }

    //获取全球能量值
    public static long GetEnergyGlobal()
    {
        return long.Parse(PlayerPrefs.GetString(ENERGY_GLOBAL, "0"));
    }

    //设置我制造的能量值
    public static void SetEnergyMe(long energy)
    {
        PlayerPrefs.SetString(ENERGY_ME, energy.ToString());
    }

    //获取我制造的能量值
    public static long GetEnergyMe()
    {
        return long.Parse(PlayerPrefs.GetString(ENERGY_ME, "0"));
    }

    //增加我制造的能量值
    public static void IncrByEnergyMe(long energy)
    {
        // The amount is added to both the personal and the global counter. For example, me 40,
        // global 900 and energy 5 give 45 and 905, and the achievement receives 45.
        var energyMe = GetEnergyMe();
        SetEnergyMe(energyMe + energy);

        var tmpEnergy = GetEnergyGlobal();
        SetEnergyGlobal(tmpEnergy + energy);

        GameCenterManager.Instance().StarAchievements((int)(energyMe + energy));
    }

    /// <summary>
    /// 设置无尽模式最远距离
    /// </summary>
    /// <param name="distance">Distance.</param>
    public static void SetUnlimitedDistance(int distance)
    {
        // Only a larger distance is written; a stored 120 with distance 90 stays 120.
        int tmp = GetUnlimitedDistance();
        if (tmp < distance)
        {
            PlayerPrefs.SetInt(UNLIMITED_DISTANCE, distance);
        }
    }

    /// <summary>
    /// 获取无尽模式最远距离
    /// </summary>
    public static int GetUnlimitedDistance()
    {
        return PlayerPrefs.GetInt(UNLIMITED_DISTANCE, 0);
    }

    /// <summary>
    /// 设置无尽/探索模式尝试次数
    /// </summary>
    public static void SetUnlimitedTryTimes()
    {
        // Each call adds one to a count that starts at 0.
        int times = GetUnlimitedTryTimes() + 1;
        PlayerPrefs.SetInt(UNLIMITED_TRY_TIMES, times);
    }

    /// <summary>
    /// 获取无尽/探索模式尝试次数
    /// </summary>
    public static int GetUnlimitedTryTimes()
    {
        return PlayerPrefs.GetInt(UNLIMITED_TRY_TIMES, 0);
    }

    /// <summary>
    /// 设置无尽/探索模式死亡次数
    /// </summary>
    public static void SetUnlimitedDieTimes()
    {
        int times = GetUnlimitedDieTimes() + 1;
        PlayerPrefs.SetInt(UNLIMITED_DIE_TIMES, times);
    }

    /// <summary>
    /// 获取无尽/探索模式死亡次数
    /// </summary>
    public static int GetUnlimitedDieTimes()
    {
        return PlayerPrefs.GetInt(UNLIMITED_DIE_TIMES, 0);
    }

    #region 标记
    /// <summary>
    /// 记录选择的关卡id
    /// @param leveId 关卡id
    /// </summary>
    public static void SetSelectLevel(string level)
    {
        PlayerPrefs.SetString(SELECT_LEVEL, level);
    }

    /// <summary>
    /// 获取选择的关卡id
    /// </summary>
    /// @return
    /// 
    public static string GetSelectLevel()
    {
        // With no level stored, level "1" is returned.
        return PlayerPrefs.GetString(SELECT_LEVEL, "1");
    }

    /// <summary>
    /// 设置 进入场景的标记
    /// </summary>
    /// @param first 标记
    /// 
    public static void SetIsFirstIn(int first)
    {
        PlayerPrefs.SetInt(IS_FIRST_IN, first);
    }

    /// <summary>
    /// 获取进入场景的标记
    /// </summary>
    /// @return
    /// 
    public static int GetIsFirstIn()
    {
        return PlayerPrefs.GetInt(IS_FIRST_IN, 0);
    }

    /// <summary>
    /// 设置 进入具体关卡场景的标记
    /// </summary>
    /// @param first 标记
    /// 
    public static void SetIsFirstInLevel(int first)
    {
        PlayerPrefs.SetInt(IS_FIRST_IN_LEVEL, first);
    }

    /// <summary>
    /// 获取进入具体关卡场景的标记
    /// </summary>
    /// @return
    /// 
    public static int GetIsFirstInLevel()
    {
        return PlayerPrefs.GetInt(IS_FIRST_IN_LEVEL, 0);
    }

    /// <summary>
    /// 设置 进入主页标记 第一次勾线了引导，其他页面不用勾线
    /// </summary>
    /// @param first 标记
    /// 
    public static void SetIsFirstInMain(int first)
    {
        PlayerPrefs.SetInt(IS_FIRST_IN_MAIN, first);
    }

    /// <summary>
    /// 获取进入主页标记
    /// </summary>
    /// @return
    /// 
    public static int GetIsFirstInMain()
    {
        return PlayerPrefs.GetInt(IS_FIRST_IN_MAIN, 0);
    }

    #endregion

    #region 语言 声音
    //获取语言模式
    public static string GetLang()
    {
        string lang = PlayerPrefs.GetString(LANG);
        // An unset LANG reads as an empty string, which falls back to "zh-cn".
        return lang == string.Empty ? langDefault : lang;
    }

    //获取启动动画
    public static bool GetStartAnimation()
    {
        int start_animation = PlayerPrefs.GetInt(START_ANIMATION, 0);
        // Returns true until SetStartAnimation has stored 1, which means the start animation still
        // has to play.
        return start_animation == 0 ? true : false;
    }

    /// <summary>
    /// 设置启动动画
    /// </summary>
    public static void SetStartAnimation()
    {
        PlayerPrefs.SetInt(START_ANIMATION, 1);
    }

    //获取语音
    public static bool GetSettingAudioOff()
    {
        int isOff = PlayerPrefs.GetInt(SETTING_AUDIO_OFF, 0);
        // Only a stored 1 means off, so an unset key means on.
        return isOff == 1 ? true : false;
    }

    //设置语音开关
    public static void SettingAudioOff(bool isOff)
    {
        int store_off = isOff ? 1 : 0;
        PlayerPrefs.SetInt(SETTING_AUDIO_OFF, store_off);
    }

    //获取音乐
    public static bool GetSettingMusicOff()
    {
        int isOff = PlayerPrefs.GetInt(SETTING_MUSIC_OFF, 0);
        return isOff == 1 ? true : false;
    }

    //设置音乐开关
    public static void SettingMusicOff(bool isOff)
    {
        int music_off = isOff ? 1 : 0;
        PlayerPrefs.SetInt(SETTING_MUSIC_OFF, music_off);
    }
    #endregion

    #region 用户信息存储
    //设置用户信息
    public static void SetUerInfo(UserModel user)
    {
        PlayerPrefsExtend.Save(USER_INFO, user);
    }

    //获取用户信息
    public static UserModel GetUerInfo()
    {
        // GetValue always builds a new UserModel, so with nothing stored its string fields are
        // empty rather than the result being null.
        return PlayerPrefsExtend.GetValue<UserModel>(USER_INFO);
    }
    #endregion

    #region 能量存储
    //设置能量
    public static void SetEnergyLocal(List<LocalEnergy> list)
    {
        List<string> strArray = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            LocalEnergy entity = list[i];
            // Each record becomes its own JSON string, which becomes one element of the stored
            // array.
            string str = JsonMapper.ToJson(entity);
            strArray.Add(str);
        }

        // For an empty list, SetStringArray writes nothing and returns false, so the stored list is
        // deleted first.
        if (strArray.Count == 0)
        {
            PlayerPrefs.DeleteKey(LOCAL_ENERGY);
        }
        PlayerPrefsX.SetStringArray(LOCAL_ENERGY, strArray.ToArray());
    }

    //获取能量
    public static List<LocalEnergy> GetEnergyLocal()
    {
        List<LocalEnergy> list = new List<LocalEnergy>();
        // A missing key yields an empty list.
        string[] strArray = PlayerPrefsX.GetStringArray(LOCAL_ENERGY);
        foreach (string str in strArray)
        {
            LocalEnergy entity = JsonMapper.ToObject<LocalEnergy>(str);
            list.Add(entity);
        }

        return list;
    }
    #endregion
}
