/*
 * Shows a loading overlay. On Start it plays its default animation and then hides itself in Update
 * once the animation stops. LoadSceneAsync shows it again, plays "LoadingRevert" and loads the
 * named scene in a coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 动画播放 ，是否要跳转场景
/// </summary>
public class Loading : MonoBehaviour
{
	private static Loading instance;

	private Animation anim;//控制是灰色加载中动画

	private AsyncOperation async_operation;
	private bool start=true;
	public static Loading Instance {
		get { return instance; }	
	}
	void Awake(){
		instance = this;
	}


	void Start ()
	{
		anim = GetComponent<Animation>();
		ReStart();
	}

	public void ReStart(){
		
		gameObject.SetActive(true);
		start = true;
		anim.Play();
	}

	void Update ()
	{
		// The start flag is cleared after the first hide, so when LoadingRevert ends after
		// LoadSceneAsync the overlay stays shown.
		if (start && gameObject.activeSelf && !anim.isPlaying) {
			gameObject.SetActive(false);
			start =false;
		}
	}
	/// <summary>
	/// 显示加载场景
	/// </summary>
	/// <param name="sceneName">跳转场景名字</param>
	public void LoadSceneAsync(string sceneName){
		gameObject.SetActive(true);
		anim.Play("LoadingRevert");
		// The coroutine is started by name, so the string must match the LoadScene method.
		StartCoroutine("LoadScene",sceneName);
	}
	IEnumerator LoadScene(string scene_name){
		async_operation = SceneManager.LoadSceneAsync(scene_name);
		yield return async_operation;
	}

}
