/*
 * Counts the endless-mode distance in a UI text and, when a run ends, saves the best distance and
 * queues the run's gained energy as a local record for upload. SaveData adds the record to the
 * list kept by PlayerPrefsManager and sends the current user's unsent records. The HTTP callback
 * only stores the reply; Update applies it later by writing the server totals and flagging that
 * user's records as sent. ReStart clears the reply's totals and the applied flag so that the next
 * reply is applied once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 此种距离计数是 无尽模式 下的
/// </summary>
public class Distance : MonoBehaviour
{
	private static Distance instance;
	private int number;//显示步数

	private Text txtNumber;
	private HttpManager.UploadDataModel uploadDataModel;
	private bool isSetUploadData;
	public static Distance Instance
	{
		get { return instance; }
	}
	public int Number
	{
		get { return number; }
	}
	private void Awake(){
		// The "Number" text must be found before ReStart runs, because ReStart writes to
		// txtNumber.
		txtNumber = transform.Find("Number").gameObject.GetComponent<Text>();
		ReStart();
		instance = this;
	}
	private void Update()
	{
		// A reply is applied only when its totalEnergy is above 0, and isSetUploadData keeps it
		// from being applied again until ReStart.
		if (!isSetUploadData && uploadDataModel != null && uploadDataModel.totalEnergy>0)
		{
			SafeToLocal();
			isSetUploadData = true;     
		}
	}
	/// <summary>
	///重新开始计数
	/// </summary>
	public void ReStart()
	{        
		int record = PlayerPrefsManager.GetUnlimitedDistance();
		transform.Find("Record").gameObject.GetComponent<Text>().text = record.ToString();
		number = 0;
		txtNumber.text = number.ToString();
		//重置uploadDataModel
		if (uploadDataModel != null) {
			// Zeroing totalEnergy makes Update ignore the old reply until a new one arrives.
			uploadDataModel.energy = 0;
			uploadDataModel.totalEnergy = 0;
		}
		//重置是否数据
		isSetUploadData = false;
	}
  
	/// <summary>
	/// 增加距离
	/// @param step 距离
	/// </summary>
	public void InceDistance(int step = 1)
	{
		number += step;
		txtNumber.text = number.ToString();
	}
	/// <summary>
	/// 当游戏狗子死亡，会保存记录。
	/// </summary>
	public void SaveData()
	{
		// The stored best only rises, so a shorter run leaves the record as it is.
		PlayerPrefsManager.SetUnlimitedDistance(number);
		//此次能量值加到 能量里面
		PlayerPrefsManager.IncrByEnergyMe(Energy.Instance().GainNumber);

		// A run with no gain is neither queued nor uploaded, though its gain was already added to
		// the counters above.
		if (Energy.Instance().GainNumber < 1) {
			return;
		}

		LocalEnergy energyObj = new LocalEnergy();
		energyObj.isSend = false;
		energyObj.gainNumber = (int)Energy.Instance().GainNumber;
		energyObj.position = number;
		energyObj.timeStamp = TimeStamp.TimeStampString();
		if (AppData.Instance ().userModel != null) {
			energyObj.uid = AppData.Instance ().userModel.uid;
		}
		// The whole stored list is passed on, so records left unsent by earlier runs are sent
		// again.
		List<LocalEnergy> list = PlayerPrefsManager.GetEnergyLocal();
		list.Add(energyObj);
		Debug.Log("xcvadasdfafasdfasd   list = "+list.Count);
		PlayerPrefsManager.SetEnergyLocal(list);

		UploadData(list);

	}
	//上传数据
	//uploadDataModel 上传数据结果数据
	void UploadData(List<LocalEnergy> list){
		// The uid and token come from storage, while the record filter below compares against the
		// in-memory AppData user.
		UserModel userModel = PlayerPrefsManager.GetUerInfo();
		if (userModel != null && userModel.uid!=null) {
			Debug.Log("userModel .uid = "+userModel.uid);
			var data = new HttpManager.HttpUploadData ();
			Dictionary<string, string> parms = new Dictionary<string, string>();
			parms.Add("uid",userModel.uid);
			parms.Add("token",userModel.token);
			JsonData dataStr = new JsonData();
			for (int i = 0; i < list.Count; i++) {
				LocalEnergy obj = list[i];
				// Each unsent record of the current user becomes one array entry, e.g.
				// [{"energy":3,"position":120}].
				if (!obj.isSend && AppData.Instance ().userModel != null && obj.uid == AppData.Instance ().userModel.uid) {
					JsonData map = new JsonData ();
					map ["energy"] = obj.gainNumber;
					map ["position"] = obj.position;
					dataStr.Add (map);
				}
			}
			parms.Add ("data", dataStr.ToJson());
			Debug.Log("data = data = data = "+dataStr.ToJson());

			data.request (parms, UploadDataCallBack);
		}


	}
	public void UploadDataCallBack(HttpManager.UploadDataModel uploadData){
		// A null reply keeps any earlier model.
		if(uploadData!=null){
			uploadDataModel = uploadData;

		}
	}
	private void SafeToLocal(){
		// The server's totals replace the local counters, including the increments IncrByEnergyMe
		// made before the upload.
		PlayerPrefsManager.SetEnergyGlobal (uploadDataModel.totalEnergy);
		PlayerPrefsManager.SetEnergyMe (uploadDataModel.energy);
		//服务器返回信息,刷新所有 本地缓存的数据的状态

		List<LocalEnergy> list = PlayerPrefsManager.GetEnergyLocal();
		// Only the records of the current user, the ones included in the upload, are marked sent.
		for (int i = 0; i < list.Count; i++) {
			if (AppData.Instance ().userModel != null && list [i].uid == AppData.Instance ().userModel.uid) {
				list [i].isSend = true;
			}
		}
		PlayerPrefsManager.SetEnergyLocal(list);
	}

}
