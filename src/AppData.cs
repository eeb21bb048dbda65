/// <summary>
/// Holds game state shared across scenes in one lazily created instance: per-run counters (stars,
/// deaths, successes, tries), the energy goal and current energy, server game info, and the user
/// model. Two flags record whether the energy values and the user model have already been copied
/// into local preferences.
/// </summary>
public class AppData
{

    public int starsNum;

    public int dieNum;

    public int successNum;

    public int tryNum;

    private bool requestDebug;

    public bool RequestDebug
    {
        get
        {
            return requestDebug;
        }
        set
        {
            requestDebug = value;
        }
    }

    public long goalEnergy;

    public long currentEnergy;

    public bool isSetGoalEnergy;

    public HttpManager.GameInfoModel gameInfo;

    public int AppWidth = 1920;
    public int AppHeight = 1080;

    public UserModel userModel;
    public bool isSetUserModel;



    private static AppData appData;

    private AppData()
    {

    }

    public static AppData Instance()
    {
        if (appData == null)
        {
            appData = new AppData();
        }

        return appData;
    }

    #region ---------------------Play GameData -----------------------------------------

    public void InitData()
    {
        DataTrackManager.Instance().TotalData();
    }

    /// <summary>
    /// Zeroes only the four run counters; energy, user data and the copy flags keep their values.
    /// </summary>
    public void ResetData()
    {
        starsNum = 0;
        dieNum = 0;
        successNum = 0;
        tryNum = 0;
    }
    #endregion ---------------------Play GameData -----------------------------------------

}
