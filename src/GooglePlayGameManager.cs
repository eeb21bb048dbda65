/*
 * Thin layer over Unity's Social API for Google Play Games sign-in, leaderboards and achievements.
 * Instance lazily creates one shared object. Start calls Auth, which returns at once if the local
 * user is already signed in and otherwise authenticates. On success, SetUserInfo passes the Play
 * Games id and display name to GameCenterManager.SetOauthInfo with the play-service type. The show
 * and report methods do nothing unless the local user is authenticated.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi;
public class GooglePlayGameManager {
	private bool mAuthenticating = false;
	public string userName;
	public string userId;
	public string token;
	public static GooglePlayGameManager googlePlayGameManager=null;
	public GooglePlayGameManager(){
	}
	public static GooglePlayGameManager Instance()
	{
		if (googlePlayGameManager == null)
		{
			googlePlayGameManager = new GooglePlayGameManager();
		}
		return googlePlayGameManager;
	}

	//开始授权
	public void Start()
	{
		Auth();
	}

	//授权
	public bool Authenticated
	{
		get
		{
			return Social.Active.localUser.authenticated;
		}
	}

	public void Auth()
	{
		if (Social.localUser.authenticated || Social.Active.localUser.authenticated)
		{
			return;
		}

		mAuthenticating = true;
		// authenticate user:
		Social.localUser.Authenticate((bool success) =>
	   {
		   mAuthenticating = true;
		   if (success)
		   {
			   
			   SetUserInfo();
		   }
		   else
		   {
				Debug.Log("提示重新登录");
		   }
	   });
	}

	/// <summary>
	/// 设置用户信息
	/// </summary>
	private void SetUserInfo()
	{
		// Runs only from a successful Authenticate callback, after which Play Games can supply the
		// id and name.
		userId = PlayGamesPlatform.Instance.GetUserId();
		userName = PlayGamesPlatform.Instance.GetUserDisplayName();
        GameCenterManager.Instance().SetOauthInfo(userName, userId, GameCenterManager.OAUTH_TYPE_PLAY_SERVICE, string.Empty);
	}

	/// <summary>
	/// Levels the name achievements.
	/// </summary>
	/// <returns>The name achievements.</returns>
	/// <param name="levelName">Level name.</param>
	public string LevelNameAchievements(int levelName)
	{
		string levelNameString = null;
		return levelNameString;

	}

	/// <summary>
	/// 打开排行榜
	/// </summary>
	public void Leaderboard()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
	}

	/// <summary>
	/// 打开成就列表
	/// </summary>
	public void Archievements()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}

	/// <summary>
	/// 刷新排行
	/// </summary>
	/// <param name="progresss"></param>
	public void ReportLeaderboard(string leaderboardName, int progresss)
	{
			if (Social.localUser.authenticated)
			{
			// The callback is empty, so the outcome of the report is not observed here.
			Social.ReportScore(progresss, leaderboardName, (bool success) => { });
			}
		}

	/// <summary>
	/// 刷新榜单历程
	/// </summary>
	/// <param name="achievementName"></param>
	/// <param name="progresss"></param>
	public void ReportArchieve(string achievementName, int progresss)
	{
			if (Social.localUser.authenticated)
			{
			    // Progress is a percentage, so the 100 sent by GameCenterManager marks the
			    // achievement complete; passing an int means it always lands on a whole percent.
			    Social.ReportProgress(achievementName, progresss, (bool success) => { });
			}
			
		}
}
