/*
 * Builds a randomized level from JSON level files in Resources. Files are grouped, one file is
 * drawn at random from each group, and their up column arrays are concatenated into one column
 * list. Star visibility is then chosen among ENERGY cells, and GetPlatInfos turns the columns into
 * positioned PlatInfo records. InitLevelData fills the shared static lists and runs on the first
 * use of OneLevel.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Linq;


#region ---------------Json自定义数据格式------------------
[System.Serializable]
public class JsonLevel
{
    /// <summary>
    /// Each inner array is one column of Level cells; GetPlatInfos lays columns out left to right
    /// by index.
    /// </summary>
    public Level[][] up;
    public Level[][] down;
}
[System.Serializable]
public class Level
{
    public int id;
    public int height;//平台高度
    public string added;
    public int offsety;
    /// <summary>
    /// Cleared by RandomLevel and set by OneLevel for chosen ENERGY cells, so any value read from
    /// the file is overwritten.
    /// </summary>
    public bool isShow;
}
#endregion ---------------Json自定义数据格式------------------

#region ------------------自定义常量-----------------

/// <summary>
/// Platform type ids matched against Level.id; ENERGY cells feed star selection and END marks the
/// finish column.
/// </summary>
public class IDS
{
    public const int BINGMIAN = 1;
    public const int VARY_BINGMIAN = 2;
    public const int XUANBING = 3;
    public const int VARY_XUANBING = 4;
    public const int BROKEN_BINGMIAN = 5;
    public const int BROKEN_XUANBING = 6;
    public const int BINGMIAN_TRAP_BOTTOM = 7;
    public const int XUANBING_TRAP_BOTTOM = 8;
    public const int TRAP_TOP = 9;
    public const int CLEARABLE_TRAP_TOP = 10;
    public const int ENERGY = 11;
    public const int END = 12;
    public const int VARY_BROKEN_BINGMIAN = 13;
    public const int VARY_BROKEN_XUANBING = 14;
}



#endregion ------------------自定义常量-----------------

public class JsonLevelManager : Object
{
    public static List<int> StarsList;
    public static List<Dictionary<int, JsonLevel>> list;
    public static List<int> listNum;
    public static List<Level[]> RandomLevelList;
    public PlatInfo[][] platInfos;
    public static JsonLevelManager mJsonLevelManager;
    private int endIndex;
    public static JsonLevelManager Instance()
    {
        if (mJsonLevelManager == null)
        {
            mJsonLevelManager = new JsonLevelManager();
            DontDestroyOnLoad(mJsonLevelManager);
        }
        return mJsonLevelManager;
    }
    public void InitLevelData()
    {
        // listNum[i] is how many files group i has, and group i reads files numbered from 10 * i +
        // 11. For example, group 0 reads Levels/11 to 14, group 1 reads Levels/21 to 28, and group
        // 11 reads Levels/121.
        listNum = new List<int>();
        listNum.Add(4);//egg
        listNum.Add(8);//游戏关卡
        listNum.Add(4);//非开始
        listNum.Add(2);//开始总行走平台收拾
        listNum.Add(4);//上下跳跃
        listNum.Add(1);//钻跳
        listNum.Add(2);//冰锥行走平台
        listNum.Add(3);//其它
        listNum.Add(2);//水波
        listNum.Add(2);//较难
        listNum.Add(2);//内集
        listNum.Add(1);//教学

        list = new List<Dictionary<int, JsonLevel>>();
        int f = 11;
        for (int i = 0; i < listNum.Count; i++)
        {
            f = 10 * i + 11;
            Dictionary<int, JsonLevel> dic = ReadJson(f, listNum[i]);
            list.Add(dic);
        }
        RandomLevelList = new List<Level[]>();
        RandomLevelList.Clear();
        StarsList = new List<int>();
        StarsList.Clear();
    }

    // 读取Json文件
    private Dictionary<int, JsonLevel> ReadJson(int jsonName, int num)
    {
        string path = null;

        Dictionary<int, JsonLevel> dic = new Dictionary<int, JsonLevel>();
        for (int i = 0; i < num; i++)
        {
            // Files are numbered consecutively, so keys never collide; the dictionary maps each
            // file number to its parsed level.
            int n = jsonName + i;
            path = "Levels/" + n;
            JsonLevel jsonLevel = JsonManager.Instance().JsonResult(path);
            dic.Add(n, jsonLevel);
        }
        return dic;
    }

    /// <summary>
    /// 获取一个关卡，在OneLevel使用，供GetPlatInfos使用
    /// </summary>
    /// <param name="dic"></param>
    /// <returns></returns>
    JsonLevel RandomLevel(Dictionary<int, JsonLevel> dic)
    {
        int[] keys = (dic.Keys).ToArray();
        // Uniform pick over the group's file numbers; Random.Range with int bounds excludes the
        // upper bound.
        int n = Random.Range(0, keys.Length);
        JsonLevel jsonLevel = dic[keys[n]];
        // The shared Level arrays are appended directly, so isShow is cleared here before OneLevel
        // marks this run's cells.
        for (int j = 0; j < jsonLevel.up.Length; j++)
        {
            foreach (Level l in jsonLevel.up[j]) l.isShow = false;
            RandomLevelList.Add(jsonLevel.up[j]);
        }

        return jsonLevel;
    }


    /// <summary>
    /// 生成一个完整关卡
    /// </summary>
    /// <returns></returns>
    public List<Level[]> OneLevel()
    {
        // The first call loads all files; later calls reuse the parsed levels and only redraw.
        if (RandomLevelList == null)
        {
            InitLevelData();
        }
        RandomLevelList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            RandomLevel(list[i]);
        }
        StarsList.Clear();
        int numNum = 0;
        // StarsList records a column index for each ENERGY cell, so a column with two such cells
        // appears twice. On every third ENERGY cell, one of the last three entries is drawn and
        // all ENERGY cells of that column are shown. For example, with cells in columns 2, 5 and
        // 9, one of those columns is shown; one or two leftover cells after the last triple stay
        // hidden.
        for (int i = 0; i < RandomLevelList.Count; i++)
        {
            foreach (Level l in RandomLevelList[i])
            {
                if (l.id == IDS.ENERGY)
                {
                    StarsList.Add(i);
                    numNum++;
                    if (numNum == 3)
                    {
                        numNum = 0;
                        int listNum = StarsList.Count;
                        int listIndex = Random.Range(listNum - 3, listNum);
                        int numLevel = StarsList[listIndex];
                        Level[] levels = RandomLevelList[numLevel];
                        for (int w = 0; w < levels.Length; w++)
                        {
                            if (levels[w].id == IDS.ENERGY)
                            {
                                levels[w].isShow = true;
                            }

                        }



                    }


                }
            }

        }
        return RandomLevelList;
    }

    public PlatInfo[][] GetPlatInfos()
    {
        OneLevel();
        platInfos = new PlatInfo[RandomLevelList.Count][];
        // Starts at the last column, so the branch below stays off until an END cell moves it.
        endIndex = platInfos.Length - 1;
        for (int i = 0; i < platInfos.Length; i++)
        {
            platInfos[i] = new PlatInfo[RandomLevelList[i].Length];
            float x = GameController.Instance().platformWidth * i;
            if (i > endIndex)
            {
                x = GameController.Instance().platformWidth * (i - 1) + GameController.Instance().endPlatWidth;
            }
            for (int j = 0; j < RandomLevelList[i].Length; j++)
            {
                Level level = RandomLevelList[i][j];

                // The END column is placed at platformWidth * (i - 1) + (endPlatWidth +
                // platformWidth) / 2, and later columns at platformWidth * (i - 1) + endPlatWidth.
                // With platformWidth 2, endPlatWidth 4 and END in column 10, that gives 18 + 3 =
                // 21, then 20 + 4 = 24 for column 11. Cells listed before END in column 10 keep x
                // = 20.
                if (level.id == IDS.END)
                {
                    endIndex = i;
                    x = GameController.Instance().platformWidth * (i - 1) + (GameController.Instance().endPlatWidth + GameController.Instance().platformWidth) / 2;


                }
                PlatInfo platInfo = new PlatInfo();
                platInfo.platformType = level.id;
                platInfo.platformHeight = level.height;
                platInfo.added = level.added;
                platInfo.offsetHeight = level.offsety;
                platInfo.speed = GameController.Instance().CaculateSpeed(1, 0, false, false);
                platInfo.position = new Vector2(x, 0);
                platInfo.isTap = false;
                // isShow is copied only for ENERGY cells; other cells keep PlatInfo's default.
                if (level.id == IDS.ENERGY)
                {
                    platInfo.isShow = level.isShow;
                }


                platInfos[i][j] = platInfo;
            }
        }


        return platInfos;
    }
}
