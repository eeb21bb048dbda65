/*
 * Runs the opening screen: a DragonBones armature and a temperature gauge clip posed by how far
 * global energy has come toward the goal, plus a numbered caption sequence on the first launch.
 * Awake reads stored flags and energy, builds the full start armature on the first run or the
 * reversed one afterwards, and sets rate as global energy over goal, capped at 1. Update steps
 * through the caption children named 1, 2, 3 and onward as each clip finishes, and starts the
 * gauge and armature at caption 6. When the gauge clip ends, PlayRate poses both at the progress
 * that matches rate, and Update stops the gauge once its time moves. Country choice runs through
 * SelectCountry and CountrySelectConfirm when no country is stored.
 */
using UnityEngine;
using DragonBones;
public class StartAnim : MonoBehaviour
{
    bool showStartAnim = true;

    float bear1 = 0.3f;
    float bear3 = 0.45f;

    long energyTotal;

    UnityArmatureComponent armatureComponent;

    Animation animTemperature;
    Animation animLogoAndYear;
    float time;
    float stopTimeTemperature = -1.0f;

    string animTemperatureName = "TemperatureNew";

    float rate;

    GameObject canvas;

    GameObject logo;
    GameObject menu;

    GameObject caption;
    Animation animCaption;

    GameObject country;
    GameObject energy;

    bool blAnim = false;

    long energyLast;


    //テロップをアニメ
    Animation animText;
    int animTextNum = 1;
    int animTextMaxNum = 12;
    string countryCode = string.Empty;
    void Awake()
    {
        energyTotal = PlayerPrefsManager.GetEnergyGoal();
        countryCode = PlayerPrefsManager.GetCountryCode();
        int isFirstIn = PlayerPrefsManager.GetIsFirstIn();
        // A stored value of 0 marks the first run; Awake stores 1 at its end, so later runs take
        // the shorter path.
        if (isFirstIn == 0)
        {
            showStartAnim = true;
        }
        else
        {
            showStartAnim = false;
        }

        canvas = GameObject.Find("Canvas");
        energy = canvas.transform.Find("Energy/Text").gameObject;
        energy.GetComponent<UnityEngine.UI.Text>().text = PlayerPrefsManager.GetEnergyMe().ToString();
        animLogoAndYear = canvas.transform.Find("LogoAndYear").GetComponent<Animation>();
        animTemperature = canvas.transform.Find("Temperature").gameObject.GetComponent<Animation>();
        if (showStartAnim == true)//初回はStartDragonを使用する
        {
            UnityFactory.factory.LoadDragonBonesData("DragonBones/start/start_ske");
            UnityFactory.factory.LoadTextureAtlasData("DragonBones/start/start_tex");
            armatureComponent = UnityFactory.factory.BuildArmatureComponent("start", "start", null, null, gameObject);
            // On the first run the energy label and gauge stay hidden until the captions reveal
            // them.
            energy.transform.parent.gameObject.SetActive(false);
            animTemperature.gameObject.SetActive(false);
            caption = canvas.transform.Find("Caption").gameObject;
            caption.SetActive(true);
            animText = caption.transform.Find(animTextNum.ToString()).GetComponent<Animation>();
            animText.Play();
            InitCountry();
        }
        else
        {
            if (countryCode == string.Empty)//国未設定なら、テロップ、国選択を表示
            {
                caption = canvas.transform.Find("Caption").gameObject;
                caption.SetActive(true);
                // Without a stored country, the sequence jumps straight to caption 12.
                animTextNum = 12;
                animText = caption.transform.Find(animTextNum.ToString()).GetComponent<Animation>();
                animText.Play();
                InitCountry();
            }
            else
            {
                energy.transform.parent.gameObject.SetActive(true);
            }

            UnityFactory.factory.LoadDragonBonesData("DragonBones/start/startRevert_ske");
            UnityFactory.factory.LoadTextureAtlasData("DragonBones/start/startRevert_tex");
            armatureComponent = UnityFactory.factory.BuildArmatureComponent("startRevert", "startRevert", null, null, gameObject);
        }
        armatureComponent = GetComponent<UnityArmatureComponent>();
        armatureComponent.animation.GotoAndStopByProgress("Play", 0);

        energyLast = PlayerPrefsManager.GetEnergyGlobal();
        // Energy is capped at the goal so rate never exceeds 1; e.g. global 300 against a goal of
        // 1000 gives 0.3.
        energyLast = energyLast > energyTotal ? energyTotal : energyLast;
        rate = energyLast * 1.0f / energyTotal;
        PlayerPrefsManager.SetIsFirstIn(1);
    }
    void InitCountry()
    {
        canvas.transform.Find("Country/Background/Background/Grids").GetComponent<ListView>().Init();
    }
    public void SelectCountry()//選択から戻る時
    {
        // Only acts while the caption group is still shown, so repeat calls do nothing.
        if (animText.gameObject.transform.parent.gameObject.activeSelf)
        {
            animText.gameObject.transform.parent.gameObject.SetActive(false);
            canvas.transform.Find("Country").gameObject.SetActive(true);
        }
    }
    public void ShowLogo()
    {
        animLogoAndYear.Play();
        energy.transform.parent.gameObject.SetActive(true);
    }
    public void CountrySelectConfirm()
    {
        string rs = ListView.Instance.Code;
        // An empty code means nothing is picked, and the country panel stays open.
        if (rs == string.Empty)
        {
            return;
        }
        canvas.transform.Find("Country").gameObject.SetActive(false);
        GameCenterManager.Instance().SetCountryCode(rs);
        ShowLogo();
    }
    void Start()
    {
        if (showStartAnim == false)
        {
            PlayRate();

            GameObject.Find("Canvas/LogoAndYear/LOGO").SetActive(true);
            GameObject.Find("Canvas/LogoAndYear/Menu").SetActive(true);
            // Bear sprites follow rate: e.g. 0.3 is at most bear1 and shows Bear1, 0.4 shows
            // Bear2, and from 0.45 up the Bear3 object is left as the scene has it.
            if (rate < bear3)
            {
                GameObject.Find("Canvas/LogoAndYear/LOGO/Bear3").SetActive(false);
                if (rate <= bear1)
                {
                    GameObject.Find("Canvas/LogoAndYear/LOGO/Bear1").SetActive(true);
                }
                else
                {
                    GameObject.Find("Canvas/LogoAndYear/LOGO/Bear2").SetActive(true);
                }
            }
        }
    }
    void Update()
    {
        if (caption != null)
        {
            // The country code is re-read each frame while unset, so a choice made mid-sequence
            // lowers the last caption from 12 to 11.
            if (countryCode == string.Empty)
            {
                countryCode = PlayerPrefsManager.GetCountryCode();
                if (countryCode == string.Empty)
                {
                    animTextMaxNum = 12;
                }
            }
            else
            {
                animTextMaxNum = 11;
            }

            if (animTextNum < animTextMaxNum)
            {
                if (!animText.isPlaying)
                {
                    animTextNum += 1;
                    // Caption 5 reveals the gauge and caption 6 starts the gauge clip and the
                    // armature; blAnim then waits for the gauge clip to end.
                    if (animTextNum == 5)//気温ゲージを出す
                    {
                        animTemperature.gameObject.SetActive(true);
                        animTemperature.Play("TemperatureShow");
                    }
                    animText = caption.transform.Find(animTextNum.ToString()).GetComponent<Animation>();
                    animText.Play();
                    if (animTextNum == 6)
                    {
                        animTemperature.Play(animTemperatureName);
                        armatureComponent.animation.Play("Play", 1);
                        blAnim = true;
                    }
                }
            }
            else
            {
                // Only caption 11 ends the sequence by hiding the captions and showing the logo;
                // with a limit of 12, the last caption stays up until SelectCountry hides it.
                if (animTextNum == 11 && !animText.isPlaying)
                {
                    animTextNum += 1;
                    caption.SetActive(false);
                    ShowLogo();
                }
            }
        }

        if (blAnim == true)
        {
            if (!animTemperature.isPlaying)
            {
                PlayRate();
            }
        }
        else if (animTemperature.isPlaying)
        {
            // stopTimeTemperature stays -1 in this class, so the else branch runs: the gauge clip
            // is stopped as soon as its time differs from the value PlayRate set, leaving it posed
            // there.
            if (stopTimeTemperature != -1)
            {
                if (animTemperature[animTemperatureName].time <= stopTimeTemperature)
                {
                    StopAnim();
                }
            }
            else if (time != animTemperature[animTemperatureName].time)
            {
                animTemperature.Stop();
            }
        }
    }
    void PlayRate()
    {
        blAnim = false;

        float r = 1 - rate;//逆回し

        // E.g. rate 0.3 gives r = 0.7, and with a 2 second gauge clip the time becomes just under
        // 1.4; the armature is posed at the same progress.
        armatureComponent.animation.GotoAndStopByProgress("Play", r);
        // Subtracting a millionth keeps the time just below the clip length when r is 1.
        time = animTemperature[animTemperatureName].length * r - 0.000001f;
        animTemperature[animTemperatureName].time = time;
        animTemperature.Play(animTemperatureName);

        CheckRankGuide();
    }
    private void CheckRankGuide()
    {
        // The shine and overlay appear only while the guide flag is 0 and the player has some
        // energy of their own.
        int ranGuide = PlayerPrefsManager.GetRankGuide();
        if (ranGuide == 0)
        {
            long energyMe = PlayerPrefsManager.GetEnergyMe();
            if (energyMe != 0)
            {
                var shineTs = animTemperature.transform.Find("Shine");
                shineTs.gameObject.SetActive(true);
                canvas.transform.Find("TemperatureOverlay").gameObject.SetActive(true);
            }
        }
    }
    void StopAnim()
    {
        // Stops both animations at their current pose.
        armatureComponent.animation.Stop();
        animTemperature.Stop();
    }
}
