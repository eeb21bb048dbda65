using System;

/// <summary>
/// *用户类
/// </summary>
[Serializable]
public class UserModel {
    //name 用户名称 varchar 12
    public string name;
    //用户id char 12
    public string uid;
    /// <summary>
    /// Token goes with uid on ranking and rename requests when the caller gives no uid.
    /// </summary>
    public string token;// 验证
    //改名权限
    public int rename;
    //国旗代码 char 2
    public string countryCode;
    //能量值
    public string energy;
}
