/*
 * Loads level and country data from JSON text assets in Resources with LitJson, through a lazily
 * created singleton. Init loads the level asset into jsonLevel, then builds platInfos, one array
 * of platform records per column, placed by GameController's platform widths. Country data is
 * parsed on first use and cached, and a code-to-name dictionary is built from it on the first
 * lookup. WeatherManager reads jsonLevel in its Start, so Init must run before that.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class JsonManager
{
    public JsonLevel jsonLevel;
    public PlatInfo[][] platInfos;
    private static JsonManager jsonManager;
    private float OffsetY;
    private float OffsetX;
    private Country[] countryList;

    private int endIndex = 0;

    CountryList list;
    Dictionary<string, string> dicCountryCodeToName;

    public Country[] CountryList
    {
        get
        {
            JsonCountry ("Country/Country");
            return countryList;
        }
    }

    /// <summary>
    /// Returns an empty string for an unknown code; Dictionary.Add throws if the country data
    /// repeats a code, and ContainsKey throws on a null code.
    /// </summary>
    public string GetCountryNameByCode(string code)
    {
        string retName = string.Empty;

        if (dicCountryCodeToName == null)
        {
            JsonCountry ("Country/Country");
            dicCountryCodeToName = new Dictionary<string, string> ();
            foreach (var value in countryList)
            {
                dicCountryCodeToName.Add (value.code, value.name);
            }
        }

        if (dicCountryCodeToName.ContainsKey (code))
        {
            retName = dicCountryCodeToName [code];
        }
        return retName;
    }

    public static JsonManager Instance()
    {
        if (null == jsonManager)
        {
            jsonManager = new JsonManager ();
        }
        return jsonManager;
    }

    /// <summary>
    /// Unlike the public overload, stores its result in jsonLevel, which GetPlatInfos reads.
    /// </summary>
    JsonLevel JsonResult()
    {
        string filepath = "unlimited";

        string json = Resources.Load (filepath).ToString ();
        jsonLevel = JsonMapper.ToObject<JsonLevel> (json);

        return jsonLevel;
    }

    /// <summary>
    /// Parses the named asset without storing it in jsonLevel.
    /// </summary>
    public JsonLevel JsonResult(string name)
    {
        string json = Resources.Load (name).ToString ();

        return JsonMapper.ToObject<JsonLevel> (json);
    }

    /// <summary>
    /// Only the first call parses; later calls return that same list even when given another name.
    /// </summary>
    public CountryList JsonCountry(string name)
    {
        if (null != list)
        {
            return list;
        }

        string json = Resources.Load (name).ToString ();
        list = JsonMapper.ToObject<CountryList> (json);
        countryList = list.countrylist;
        return list;
    }

    public void Init()
    {
        JsonResult ();
        GetPlatInfos ();
    }

    public void GetPlatInfos()
    {
        platInfos = new PlatInfo[jsonLevel.up.Length][];
        Level[][] Levels = jsonLevel.up;
        // endIndex starts at the last column, so i > endIndex stays false until a column holding
        // an END platform lowers it.
        endIndex = jsonLevel.up.Length - 1;
        for (int i = 0; i < Levels.Length; i++)
        {
            platInfos [i] = new PlatInfo[Levels [i].Length];
            float tmpPosX = GameController.Instance().platformWidth * i;
            if (i > endIndex)
            {
                tmpPosX = GameController.Instance().platformWidth * (i - 1) + GameController.Instance().endPlatWidth;
            }
            for (int index = 0; index < Levels[i].Length; index++)
            {
                Level level = Levels [i] [index];
                // An END entry sets x for itself and the later entries of its column; with
                // platformWidth 4, endPlatWidth 6 and END at i = 10, x = 4 * 9 + (6 + 4) / 2 = 41,
                // and column 11 gets 4 * 10 + 6 = 46.
                if (level.id == IDS.END)
                {
                    endIndex = i;
                    tmpPosX = GameController.Instance ().platformWidth * (i - 1) + (GameController.Instance ().endPlatWidth + GameController.Instance ().platformWidth) / 2f;
                }
                PlatInfo info = new PlatInfo ();
                info.platformType = level.id;
                info.platformHeight = level.height;
                info.added = level.added;
                info.offsetHeight = level.offsety;
                // Every record gets the same two speeds; only type, height, added and offset come
                // from the level entry.
                info.speed = GameController.Instance ().CaculateSpeed (1);
                info.tapSpeed = GameController.Instance ().CaculateSpeed (2);
                info.position = new Vector2 (tmpPosX + OffsetX, OffsetY);
                info.isTap = false;
                platInfos [i] [index] = info;
            }
        }
    }

    private void Speed(Level level, PlatInfo info, Level[][] levels, int i)
    {
        info.speed = GameController.Instance().CaculateSpeed(1);
        info.tapSpeed = GameController.Instance().CaculateSpeed(2);
    }

    private string FilePath()
    {
        string level = "leveltest.json";
        string PathURL = "jar:file//" + Application.dataPath + "!/assets/" + level;
        Debug.Log("filepath = =============================================");
        Debug.Log("filepath = " + PathURL);
        return PathURL;
    }
}
