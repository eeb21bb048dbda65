/*
 * Defines the JSON shapes that the request classes parse with JsonUtility: each *Result extends
 * HttpModel with a data field of its payload model, and callers check code before reading data.
 * Field names must match the reply keys, since JsonUtility maps fields by name and leaves
 * unmatched ones at their defaults.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HttpManager {
    [Serializable]
    public class CountryRankingModel {
        //总页数
        public int totalPages;
        //当前请求页数
        public int page;
        //登录玩家数据
        public User user;
        /// <summary>
        /// Rows of the requested page; user holds the signed-in player's own row separately.
        /// </summary>
        public User[] list;
    }

    /// <summary>
    /// User.uid is an int, while AuthModel.uid and UserModel.uid are strings, so ranking rows
    /// expose the player id as a number.
    /// </summary>
    [Serializable]
    public class User {
        //排序
        public int sort;
        //国家
        public string countryCode;
        //能量值
        public string energy;
        //能量值百分比
        public float percent;
        //玩家 id
        public int uid;
        //玩家名称
        public string name;
    }

    [Serializable]
    public class AuthModel {
        //玩家 id
        public string uid;
        //玩家名称
        public string username;
        // 验证
        public string token;
        //改名权限
        public int rename;
        //国旗代码
        public string countryCode;
        //能量值
        public string energy;
    }

    [Serializable]
    public class AuthResult : HttpModel {
        public AuthModel data;
    }

    [Serializable]
    public class CountryRankingResult : HttpModel {
        public CountryRankingModel data;
    }

    [Serializable]
    public class GameInfoModel {
        //是否有强制升级
        public bool update;
        //上传时是否有提示
        public bool uploadTip;
        //上传地址
        public string uploadUrl;
        //公益目标数
        public string goalEnergy;
        //巳完成数
        public string currentEnergy;
    }

    [Serializable]
    public class GameInfoResult : HttpModel {
        public GameInfoModel data;
    }

    /// <summary>
    /// code is a string and the request classes compare it with "1"; they do not read status or
    /// message.
    /// </summary>
    [Serializable]
    public class HttpModel {
        //是否请求成功
        public bool status;
        //返回码
        public string code;
        //返回消息
        public string message;
    }

    [Serializable]
    public class PersonRankingModel {
        //总页数
        public int totalPages;
        //当前请求页数
        public int page;
        //登录玩家数据
        public User user;
        //当前排行数据
        public User[] list;
    }

    [Serializable]
    public class PersonRankingResult : HttpModel {
        public PersonRankingModel data;
    }

    /// <summary>
    /// Has no fields, so a rename reply's data carries nothing; callers get the outcome from the
    /// inherited code and message.
    /// </summary>
    [Serializable]
    public class RenameModel {
    }

    [Serializable]
    public class RenameResult : HttpModel {
        public RenameModel data;
    }

    [Serializable]
    public class UpdateModel {
        //游戏版本
        public string gameVr;
    }

    [Serializable]
    public class UpdateResult : HttpModel {
        public UpdateModel data;
    }

    /// <summary>
    /// Energy values here are ints, while the other models carry energy as strings.
    /// </summary>
    [Serializable]
    public class UploadDataModel {
        //玩家完成能量
        public int energy;
        //总能量完成值
        public int totalEnergy;
    }

    [Serializable]
    public class UploadDataResult : HttpModel {
        public UploadDataModel data;
    }
}
