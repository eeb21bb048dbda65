/*
 * Runs the splash screen: it sets the market flags, plays the logo, loads the "Start" scene with
 * activation held back, prepares level data and requests game info. PlayAnim starts the loading
 * animation 2 seconds after Start, and SetShowAnim sets blShowAnim 2 seconds after that. Update
 * waits for that flag, a stopped animation and a loaded scene, plays the fade-out clip, and
 * activates the scene once the clip ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using HttpManager;

public class LoadingPage : MonoBehaviour {
    public bool tapTap;

	private AsyncOperation async_operation;
    	private Animation anim;
        private bool fadeOut = false;//渐变
    	private GameInfoModel gameInfoModel;
    	private bool blShowAnim;

        private void Awake() {
            //reset market
            PlayerPrefsManager.ClearMarket();
            if (tapTap) {
                PlayerPrefsManager.SetMarket(PlayerPrefsManager.MARKET_TAPTAP);
                RunTimeControl.Instance.BlAppStore = false;
            } else {
                RunTimeControl.Instance.BlAppStore = true;
            }
        }

        // Use this for initialization
        void Start() {
            transform.Find("StudioLogo").GetComponent<Animation>().Play();
            Invoke("PlayAnim", 2);
            anim = transform.Find("LoadingPage").GetComponent<Animation>();
            transform.Find("LoadingPage/Text").gameObject.GetComponent<Text>().text = Language.Instance.GetLanguageConfig().headset;
            StartCoroutine("LoadScene", "Start");
    		StartCoroutine("InitGame");
    		GetGameInfo();
        }

        void PlayAnim() {
            anim.Play();
            Invoke("SetShowAnim", 2);

        }

        void SetShowAnim() {
            blShowAnim = true;
        }

        void LoadScene(string scene_name) {
            async_operation = SceneManager.LoadSceneAsync(scene_name);
            async_operation.allowSceneActivation = false;
        }

        // Update is called once per frame
        void Update() {
             // async_operation stays null until LoadScene has run, which this check guards
             // against.
             if (!fadeOut && async_operation != null)
             {
                // With allowSceneActivation false, Unity's load progress stops at 0.9, so 0.9
                // means loaded but not yet shown.
                if (blShowAnim && !fadeOut && !anim.isPlaying && async_operation.progress >= 0.9f) {
                    fadeOut = true;
                    anim.Play("LoadingPage");
                }
             }
    		// Time.time counts seconds since the app started; activation waits until the fade-out
    		// clip has stopped and at least 3 seconds have passed.
    		if (fadeOut && Time.time >= 3) {
    			if (!anim.isPlaying && !async_operation.allowSceneActivation) {
                    async_operation.allowSceneActivation = true;
                }
            }
        }

    	// *初始化游戏数据
        private void InitGame() {
            GetJSONData();
    	}

    	// *解析数据
    	private void GetJSONData() {
    		JsonLevelManager.Instance().InitLevelData();
        }

    	// *获取要求完成总能量数
    	private void GetGameInfo() {
    		HttpGameInfo httpGameInfo = new HttpGameInfo();
    		Dictionary<string, string> dic = new Dictionary<string, string>();
    		httpGameInfo.request(dic, GameInfoCallBack);
        }

    	// *获取要求完成总能量数
    	private void GameInfoCallBack(GameInfoModel gameInfoModel) {
    		if (gameInfoModel != null) {

    			long goalEnergyInput = 0;
    			long currentEnergyInput = 0;
    			try {
    				goalEnergyInput = System.Int64.Parse(gameInfoModel.goalEnergy);
    				currentEnergyInput = System.Int64.Parse(gameInfoModel.currentEnergy);
    				// AppData is written only after both parses succeed; e.g. goalEnergy "5000"
    				// with currentEnergy "abc" throws on the second parse and leaves all three
    				// fields unchanged.
    				AppData.Instance().goalEnergy = goalEnergyInput;
    				AppData.Instance().currentEnergy = currentEnergyInput;
    				AppData.Instance().gameInfo = gameInfoModel;
    			} catch (Exception e) {
    				Debug.Log(e);
    			}
    		}
    	}
    }
