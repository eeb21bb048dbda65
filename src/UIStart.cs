/*
 * Runs the start screen. Awake wires up the rename dialog, Game Center and the platform menu, and
 * Update polls AppData for server results, copying each into preferences once. Ranking opens only
 * after a name is confirmed through an HTTP request whose callback is handled on the next Update.
 * PlayBtn loads the game scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using HttpManager;

public class UIStart : MonoBehaviour
{

    private GameObject overlay;
    private AsyncOperation async_operation;
    private bool load_switch;
    private GameObject rename;
    private InputField input;
    private Text errorInfo;
    private bool renameReturn;
    private RenameResult data;
    private string newName = string.Empty;

    private GameObject temperatureOverlay;
    private GameObject shine;

    bool blAppStore = true;
    // Use this for initialization

    void Awake()
    {
        temperatureOverlay = transform.Find("TemperatureOverlay").gameObject;
        shine = transform.Find("Temperature/Shine").gameObject;


        rename = transform.Find("ChangeName").gameObject;
        // Any stored rename value other than 0 means the name was already set, so the dialog
        // starts hidden.
        if (PlayerPrefsManager.GetRename() != 0)
        {
            rename.SetActive(false);
        }
        input = rename.transform.Find("Bg/InputArea/InputField").GetComponent<InputField>();
        errorInfo = rename.transform.Find("ErrorInfo").GetComponent<Text>();


        blAppStore = RunTimeControl.Instance.BlAppStore;
        overlay = transform.Find("Overlay").gameObject;

        // Game Center is started only when no auth mode has been recorded.
        if(RunTimeControl.Instance.AuthMode == null)
        {
            GameCenterManager.Instance().Start(blAppStore);
        }

        if (blAppStore)
        {
            transform.Find("LogoAndYear/Menu/Android").gameObject.SetActive(true);
        }

    }

    public void PlayBtn()
    {
        overlay.SetActive(true);
        overlay.GetComponent<Animation>().Play();

        // Needs a scene object named "Audio Source" that has an Animation component.
        GameObject.Find("Audio Source").GetComponent<Animation>().Play();
        load_switch = true;
        StartCoroutine("LoadScene", "Main-unlimited");
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once, when a positive goal arrives; gameInfo must already be set, since it is read
        // in the same step.
        if(!AppData.Instance().isSetGoalEnergy && AppData.Instance().goalEnergy > 0)
        {
            PlayerPrefsManager.SetEnergyGoal(AppData.Instance().goalEnergy);
            PlayerPrefsManager.SetEnergyGlobal(AppData.Instance().currentEnergy);
            AppData.Instance().isSetGoalEnergy = true;

            if (AppData.Instance().gameInfo.update)
            {
                transform.Find("Update").gameObject.SetActive(true);
            }
        }


        // Runs once, after the user model has a uid.
        if(!AppData.Instance().isSetUserModel && AppData.Instance().userModel != null && AppData.Instance().userModel.uid != null)
        {
            PlayerPrefsManager.SetUerInfo(AppData.Instance().userModel);
            AppData.Instance().isSetUserModel = true;

            PlayerPrefsManager.SetRename(AppData.Instance().userModel.rename);

            //update local energy
            long global = 0;
            // A missing or malformed energy string leaves global at 0.
            try
            {
                global = long.Parse(AppData.Instance().userModel.energy);
            }
            catch(System.Exception e)
            {
                Debug.Log(e);
            }

            long my = PlayerPrefsManager.GetEnergyMe();
            // This step only raises local energy: a server value of 120 with 80 stored saves and
            // shows 120, while a server value of 50 changes nothing.
            if(global > my)
            {
                PlayerPrefsManager.SetEnergyMe(global);
                transform.Find("Energy/Text").GetComponent<Text>().text = global+"";
            }
        }


        // The callback only stores the result; the dialog is updated here on the following Update.
        if(renameReturn)
        {
            renameReturn = false;
            DealRename();
        }
    }

    IEnumerator LoadScene(string scene_name)
    {
        //异步载入场景
        async_operation = SceneManager.LoadSceneAsync(scene_name);

        yield return async_operation;
    }

    public void Ranking()
    {
        // Without a stored country code the button does nothing.
        if(PlayerPrefsManager.GetCountryCode() == string.Empty)
        {
            return;
        }
        PlayerPrefsManager.SetRankGuide();
        temperatureOverlay.SetActive(false);
        shine.SetActive(false);

        // 0 means no name yet, so the rename dialog is shown; otherwise the ranking panel opens.
        int reName = PlayerPrefsManager.GetRename();
        if(reName == 0)
        {
            rename.SetActive(true);
        }else{
            transform.Find("Ranking").gameObject.SetActive(true);
        }
    }

    public void NameEditConfirm()
    {

        newName = input.text;

        // Empty input sends nothing and leaves the old error text.
        if(newName != string.Empty)
        {
                errorInfo.text = string.Empty;

            HttpReName http = new HttpReName();

            Dictionary<string,string> requestData = new Dictionary<string,string>();
            requestData.Add("name",newName);

            http.request(requestData,ReNameCallBack);
        }
    }



    public void ReNameCallBack(RenameResult _data)
    {
        data = _data;
        renameReturn = true;
    }

    void DealRename()
    {
        // On failure the server message is shown and the dialog stays open. On success the rename
        // flag is saved before Ranking runs, so Ranking opens the ranking panel.
        if(!data.status)
        {
            errorInfo.text = data.message;
        }else{
            rename.SetActive(false);
            PlayerPrefsManager.SetRename(1);
            Ranking();

        }
    }
}
