/*
 * Serializable record of one energy gain and its send state.
 */
using System;

[Serializable]
public class LocalEnergy {
	public string timeStamp;
	public int gainNumber;
	public int position;
	public bool isSend;
	//当前用户id char 12
	public string uid;
}
