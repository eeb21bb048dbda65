/*
 * Per-level play statistics and their totals. LevelItemInfo and TrackData are serializable
 * records, and DataTrackManager is a lazily created singleton whose incrementTrackData counts the
 * current run. TotalData clears AppData, sums four counters from the saved records for keys level1
 * to level8, and passes the totals to GameCenterManager.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelItemInfo
{
	public int levelName;
	public int percent;
	public bool isLocked = true;
	public bool isHardlock = true;
	public int type;
	public TrackData trackData;
	public int[] stars=new int[5];

	public LevelItemInfo(){}
}

/// <summary>
/// 关卡数据
/// </summary>
[Serializable]
public class TrackData
{
	public int TryTimes;
	public int DieTimes;
	public int SuccessTimes;
	public int TrapTimes;
	public int ShatterIceTimes;
	public int MovingIceTimes;
	public int HangingIceTimes;
	public int StarTimes;
	public TrackData()
	{
		
	}

	/// <summary>
	/// 关卡数据单时 重置
	/// </summary>
	public void ResetTrackData()
	{
		TryTimes = 0;
		DieTimes = 0;
		SuccessTimes = 0;
		TrapTimes = 0;
		ShatterIceTimes =0;
		MovingIceTimes = 0;
		HangingIceTimes = 0;
		StarTimes=0;
	}
}


public class DataTrackManager
{
	private static DataTrackManager dataTrack=null;
	public TrackData incrementTrackData;
	private int LevelNum=8;
	public DataTrackManager()
	{
		incrementTrackData=new TrackData();
	}

	public static DataTrackManager Instance()
	{
		if(null==dataTrack)
		{
			dataTrack=new DataTrackManager();
		}
		return dataTrack;
	}

	/// <summary>
	/// 关卡数据单bu 重置
	/// </summary>
	public void ResetTrackData()
	{
		incrementTrackData.ResetTrackData ();
		// Counts the attempt now starting, so a fresh run begins at one try.
		Instance().incrementTrackData.TryTimes = 1;
	}

	/// <summary>
	/// 合并数据
	/// </summary>
	public void TotalData()
	{
		// Cleared first so calling TotalData again recounts rather than doubling the totals.
		AppData.Instance().ResetData();
		for(int i=1;i<LevelNum+1;i++)
		{
			string key = "level" + i;
			// Each saved item must come back with trackData set, since its fields are read without
			// a check.
			LevelItemInfo item=PlayerPrefsExtend.GetValue<LevelItemInfo>(key);
			AppData.Instance().dieNum+=item.trackData.DieTimes;
			AppData.Instance().successNum+=item.trackData.SuccessTimes;
			AppData.Instance().starsNum+=item.trackData.StarTimes;
			AppData.Instance().tryNum+=item.trackData.TryTimes;
		}
		//数据汇总到GameCenter
		SendToGameCenter();
	}

	/// <summary>
	/// 推送数据到GameCenter
	/// </summary>
	public  void SendToGameCenter()
	{
		//星星排行榜更新
		GameCenterManager.Instance().StarAchievements(AppData.Instance().starsNum);
		// Stars, deaths and successes go to the achievement methods and tries go to the
		// leaderboard method.
		GameCenterManager.Instance().DieAchievements(AppData.Instance().dieNum);
		GameCenterManager.Instance().SuccessAchievements(AppData.Instance().successNum);
		GameCenterManager.Instance().TryLeaderboard (AppData.Instance ().tryNum);
	}
}
