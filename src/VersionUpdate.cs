/*
 * Buttons for the update prompt: Cancel hides the Update object, and Ensure opens gameInfo's
 * upload URL.
 */
using UnityEngine;

public class VersionUpdate : MonoBehaviour {



	public void Cancel()
	{
		GameObject.Find ("Update").gameObject.SetActive(false);
	}

	public void Ensure()
	{
		string url = AppData.Instance().gameInfo.uploadUrl;

		Application.OpenURL(url);
	}
}
