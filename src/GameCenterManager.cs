using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GameCenterManager{
	HttpManager.AuthModel user;
	string displayName;
	string oauthType;
	string accessToken;
	public const string OAUTH_TYPE_PLAY_SERVICE="1";
	public const string OAUTH_TYPE_IOS="2";
	public const string OAUTH_TYPE_LOCAL_USER="3";
	private string oauthId = string.Empty;

	private  string userInfo;
	private static GameCenterManager gameCenterManager = null;
	private string countryCode=string.Empty;


	private GameCenterManager(){}

	public string CountryCode
	{
		get{ return countryCode;}
	}

	public void SetCountryCode(string code)
	{
		this.countryCode=code;
		PlayerPrefsManager.SetCountryCode(code);
		SignOauth();
	}

	public HttpManager.AuthModel User
	{
		get{ return user;}
	}
	public void SetOauthInfo(string _displayName,string _oauthId,string _oauthType,string _accessToken)
	{
		displayName=_displayName;
		oauthId=_oauthId;
		oauthType=_oauthType;
		accessToken=_accessToken;
		SignOauth();
	} 

	private void SignOauth()
	{
		if(oauthId!=string.Empty)
		{
			Debug.Log("Oauth: countryCode="+countryCode+"&name="+displayName+"&oauthId="+oauthId+"&oauthType="+oauthType);
			HttpManager.HttpAuth httpMag=new HttpManager.HttpAuth();
			Dictionary<string,string> param=new Dictionary<string, string>();
			param.Add("countryCode",countryCode);
			param.Add("displayName",displayName);
			param.Add("oauthId",oauthId);
			param.Add("oauthType",oauthType);
			param.Add("accessToken",accessToken);
			httpMag.request(param,AuthCallBack1);
		}
	}

	public void AuthCallBack1(HttpManager.AuthModel authModel)
	{
		user=authModel;
		RunTimeControl.Instance.AuthMode=authModel;
		if(authModel.countryCode!=string.Empty)
		{
			PlayerPrefsManager.SetCountryCode(authModel.countryCode);
		}
		UserModel model=new UserModel();
		model.uid=authModel.uid;
		model.name=authModel.username;
		model.token=authModel.token;
		model.rename=authModel.rename;
		model.countryCode=authModel.countryCode;
		model.energy=authModel.energy;
		AppData.Instance().userModel=model;
	}

	void Awake () 
	{
		gameCenterManager=this;
	}
	
	public static GameCenterManager Instance()
	{
		if (gameCenterManager == null)
		{
			gameCenterManager = new GameCenterManager();
			gameCenterManager.countryCode=PlayerPrefsManager.GetCountryCode();
		}
		return gameCenterManager;
	}


	public  string LevelNameAchievements(int levelName)
	{
		return "com.syvorix.pol.level"+levelName;
	}

	//星星成就进度
	public void StarAchievements(int starNum)
	{
		if (starNum > 49)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_4", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_4", 100);
			}
		}
		else if (starNum > 39)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_3", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_3", 100);
			}
		}
		else if (starNum > 29)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_2", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_2", 100);
			}
		}
		else if (starNum > 19)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_1", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_1", 100);
			}
		}
		else if (starNum > 9)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_0", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_0", 100);
			}
		}



		ReportLeaderboardScore("YOUR_LEADERBOARD_ID_11",starNum);
	}
	//挂掉成就进度
	public void DieAchievements(int dieNum)
	{
		if (dieNum > 999)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_9", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_9", 100);
			}
		}
		else if (dieNum > 499)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_8", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_8", 100);
			}
		}
		else if (dieNum > 99)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_7", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_7", 100);
			}
		}
		else if (dieNum > 49)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_6", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_6", 100);
			}
		}
		else if (dieNum > 9)
		{
			if (ISIPHONE())
			{
				ReportArchievementsProgress("YOUR_ACHIEVEMENT_ID_5", 100);
			}
			else if (ISAndroid())
			{
				GooglePlayGameManager.Instance().ReportArchieve("YOUR_ACHIEVEMENT_ID_5", 100);
			}
		}

		ReportLeaderboardScore("YOUR_LEADERBOARD_ID_12",dieNum);
	}
	//过关成就进度
	public void SuccessAchievements(int successNum)
	{
	}
	//尝试排行榜排行
	public void TryLeaderboard(int tryNum)
	{
		if(ISIPHONE())
		{
			ReportLeaderboardScore("YOUR_LEADERBOARD_ID_12",tryNum);
		}
		else if (ISAndroid())
		{
			GooglePlayGameManager.Instance().ReportLeaderboard("YOUR_LEADERBOARD_ID_12", tryNum);
		}
	}

	public void Start(bool blAppStore)
	{
		Debug.Log("login");
		if (ISIPHONE())//苹果设备登录，苹果商店
		{
			Debug.Log("iOS login");
			Social.localUser.Authenticate(HandleAuthenticated);
		}
		else if (ISAndroid())//安卓设备
		{
			Debug.Log("Android login: " + blAppStore);
			if (blAppStore)//google商店
			{
				GooglePlayGameManager.Instance().Start();
			}
			else//设备登录，国内安卓
			{
				SetOauthInfo(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OAUTH_TYPE_LOCAL_USER, string.Empty);
			}
		}
	}

	void HandleAuthenticated(bool success)
	{
		if (ISIPHONE())
		{
			Debug.Log("*** HandleAuthenticated: success = " + success);
			if (success)
			{
				SetOauthInfo(Social.localUser.userName, Social.localUser.id, OAUTH_TYPE_IOS, string.Empty);
			}
			else
			{
				Debug.LogError("初始化失败");
				Social.localUser.Authenticate(HandleAuthenticated);
			}
		}
	}

	void HandleFriendsLoaded(bool success)
	{
		if (ISIPHONE())
		{
			Debug.Log("*** HandleFriendsLoaded: success = " + success);
			foreach (IUserProfile friend in Social.localUser.friends)
			{
				Debug.Log("* friend = " + friend.ToString());
			}
		}
	}

	void HandleAchievementsLoaded(IAchievement[] achievements)
	{
		if (ISIPHONE())
		{
			Debug.Log("* HandleAchievementsLoaded");
			foreach (IAchievement anAchievement in achievements)
			{
				Debug.Log("* achievement = " + anAchievement.ToString());
			}
		}
	}

	void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions)
	{
		if (ISIPHONE())
		{
			Debug.Log("*** HandleAchievementDescriptionsLoaded");
			foreach (IAchievementDescription achievement in achievementDescriptions)
			{
				Debug.Log("* achievementDescription = " + achievement.ToString());
			}
		}
	}

	public void ReportLevelArchievementsProgress(int levelName, double progress)
	{
		string achievementsName = LevelNameAchievements(levelName);
		Debug.Log("achievementsName = " + achievementsName);
		if (ISIPHONE())
		{
			Debug.Log("iOS");
			ReportArchievementsProgress(achievementsName, progress);
		}
		else if (ISAndroid())
		{
			Debug.Log("Android");
			GooglePlayGameManager.Instance().ReportArchieve(LevelNameAchievements(levelName), (int)progress);
		}
	}

	/// <summary>
	/// 上报成就进度
	/// </summary>
	/// <param name="progress"></param>
	public void ReportArchievementsProgress(string achievementId, double progress)
	{
		if (ISIPHONE())
		{
			Debug.Log("这里是苹果设备>_<");
			Debug.Log("============================");
			if (Social.localUser.authenticated)
			{
				GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
				Social.ReportProgress(achievementId, progress, HandleProgressReported);
			}
		}
	}

	void HandleProgressReported(bool success)
	{
		if (ISIPHONE())
		{
			Debug.Log("*** HandleProgressReported: success = " + success);
		}
	}

	/// <summary>
	/// 打开成就列表
	/// </summary>
	public void ShowAchievements()
	{
		if (ISIPHONE())
		{
			if (Social.localUser.authenticated)
			{
				Social.ShowAchievementsUI();
			}
		}
		else if (ISAndroid())
		{
			GooglePlayGameManager.Instance().Archievements();
		}
	}

	/// <summary>
	/// 添加排行 游戏中心
	/// </summary>
	public void ReportLeaderboardScore(string leaderboardId, long score)
	{
		if (ISIPHONE())
		{
			if (Social.localUser.authenticated)
			{
				Social.ReportScore(score, leaderboardId, HandleScoreReported);
			}
		}
	}

	public void HandleScoreReported(bool success)
	{
		Debug.Log("*** HandleScoreReported: success = " + success);
	}

	/// <summary>
	/// 打开排行榜 游戏中心
	/// </summary>
	public void ShowLeaderboard()
	{
		if (ISIPHONE())
		{
			if (Social.localUser.authenticated)
			{
				Social.ShowLeaderboardUI();
			}
		}
		else if (ISAndroid())
		{
			GooglePlayGameManager.Instance().Leaderboard();
		}
	}

	public bool ISIPHONE()
	{
#if UNITY_IPHONE && !UNITY_EDITOR
        return true;
#else
        return false;
#endif
	}

	public bool ISAndroid()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
        return true;
#else
        return false;
#endif
	}
}
