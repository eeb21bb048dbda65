/*
 * Drives the in-game pause overlay and the result screen. PauseGame and ShowResult pause the hero,
 * hide the guide and data views and show the pause view, while ReusmeGame and ReStart reverse this
 * and set Time.timeScale back to 1. ShowResult also draws a random postcard with a slogan chosen
 * from the ones allowed for that card. It fills four counters and shifts each counter's trailing
 * object to the right by its digit count. Pressing Escape loads the Start scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class Pause : MonoBehaviour
{

    GameObject pauseView;
    GameObject GuideView;
    bool paused;
    GameObject objData;

    // PauseView
    Transform energy;       // 能量进度条

    RectTransform progress;
    Text textProgress;
    float totalWidth;

    static Pause instance = null;
    
    public static Pause Instance
    {
        get
        {
            return instance;
        }
    }

    public bool Paused
    {
        get
        {
            return paused;
        }
    }
    //clear
    GameObject restart;
    Transform transGainImage;
    Transform transGlobalImage;
    Transform transDisText;
    Transform transBestText;
    Text txtGain;
    Text txtGlobal;
    Text txtDistance;
    Text txtBest;

    /// <summary>
    /// Horizontal shift for each extra digit and for each thousands separator, used by
    /// ResetTransform.
    /// </summary>
    private float space = 42;
    private float spaceComma = 24;
    /// <summary>
    /// Base x positions for the trailing objects of the Gain, Global, Distance and Best rows, in
    /// that order.
    /// </summary>
    private float[] positions = new float[] { -170, -170, -160, -160 };

    public Sprite[] cards = new Sprite[10];

    Image card;
    Text txtSlogan;

    LanguageConfig language;

    /// <summary>
    /// Maps a 1-based card number to the 1-based slogan numbers allowed with that card.
    /// </summary>
    Dictionary<int, List<int>> dicCard;

    /// <summary>
    /// Indexed by the 0-based slogan number, like alignment; both hold 13 entries, matching the
    /// highest slogan number used in dicCard.
    /// </summary>
    private float[] lineSpaceing = new float[] { 1.8f, 1.8f, 1.8f, 1.4f, 1.4f, 1.4f, 1.4f, 1.4f, 1.4f, 1.4f, 1.6f, 1.6f, 1.6f };

    TextAnchor[] alignment = new TextAnchor[] { TextAnchor.MiddleLeft,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleCenter,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleCenter,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleCenter,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleLeft,
        TextAnchor.MiddleCenter};

    private void Awake()
    {
        pauseView = transform.Find("PauseView").gameObject;
        GuideView = transform.Find("Guide").gameObject;
        objData = transform.Find("Data").gameObject;

        restart = pauseView.transform.Find("ReStart").gameObject;

        Transform trans = pauseView.transform.Find("Data");
        transGainImage = trans.Find("Gain/Right/Image");
        transGlobalImage = trans.Find("Global/Right/Image");
        transDisText = trans.Find("Distance/Right/m");
        transBestText = trans.Find("Best/Right/m");
        txtGain = trans.Find("Gain/Right/Text").GetComponent<Text>();
        txtGlobal = trans.Find("Global/Right/Text").GetComponent<Text>();
        txtDistance = trans.Find("Distance/Right/Text").GetComponent<Text>();
        txtBest = trans.Find("Best/Right/Text").GetComponent<Text>();

        card = pauseView.transform.Find("Postcard/Card").GetComponent<Image>();
        txtSlogan = pauseView.transform.Find("Postcard/Slogan").GetComponent<Text>();

        language = Language.Instance.GetLanguageConfig();

        // Only card numbers 1 to 10 get keys, and several cards share the same list object.
        dicCard = new Dictionary<int, List<int>>();
        List<int> list1 = new List<int> { 1, 2, 3, 5, 8, 9, 11, 12, 13 };

        dicCard.Add(1, list1);
        dicCard.Add(2, list1);
        dicCard.Add(8, list1);
        dicCard.Add(9, list1);
        dicCard.Add(10, list1);

        List<int> list2 = new List<int> { 3, 7, 8, 9, 10, 12, 13 };

        dicCard.Add(3, list2);
        dicCard.Add(5, list2);
        dicCard.Add(7, list2);

        List<int> list3 = new List<int> { 4, 6 };
        dicCard.Add(4, list3);

        List<int> list4 = new List<int> { 5, 9, 12, 13 };
        dicCard.Add(6, list4);

        pauseView.SetActive(false);

        instance = this;
    }

    public void GameStart()
    {

    }

    public void GameOver(bool isSuccess)
    {
    }

    // 游戏成功
    void GameSuccess()
    {
        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_SUCCESS, AudioType.AUDIOTYPE_EFFECT);
    }

    // 游戏失败
    void GameFail()
    {

    }


    public void PauseGame()
    {
        paused = true;

        Hero.Instance.PauseGame();

        pauseView.SetActive(true);
        GuideView.SetActive(false);
        objData.SetActive(false);
    }

    /// <summary>
    /// Reverses PauseGame view by view and forces Time.timeScale back to 1.
    /// </summary>
    public void ReusmeGame()
    {
        Hero.Instance.ResumeGame();

        pauseView.SetActive(false);
        GuideView.SetActive(true);
        objData.SetActive(true);
        paused = false;

        Time.timeScale = 1;
    }

    public void BackClick()
    {
        // A pause or the results screen stopped time; the next scenes need it running.
        Time.timeScale = 1;
        Loading.Instance.LoadSceneAsync("Start");
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackClick();
        }
    }

    private void RandomCard()
    {
        // dicCard holds only keys 1 to 10, so cards must have at most 10 entries or the lookup
        // below throws. Example: random 3 selects card 4, whose list {4, 6} may yield slogan 6,
        // which is index 5, with line spacing 1.4 and MiddleLeft alignment.
        int random = Random.Range(0, cards.Length);
        card.sprite = cards[random];

        List<int> list = dicCard[random + 1];
        int randomIndex = Random.Range(0, list.Count);

        // Turns the 1-based slogan number into an index shared by language.slogan, lineSpaceing
        // and alignment.
        randomIndex = list[randomIndex] - 1;

        txtSlogan.text = language.slogan[randomIndex].text;
        txtSlogan.lineSpacing = lineSpaceing[randomIndex];      // 行间距
        txtSlogan.alignment = alignment[randomIndex];
    }

    public void ShowResult()
    {
        Hero.Instance.PauseGame();

        paused = true;

        GuideView.SetActive(false);

        restart.SetActive(true);
        pauseView.SetActive(true);
        objData.SetActive(false);

        RandomCard();

        // Each of the four rows gets its text and a position shift from its own value.
        long number = Energy.Instance().GainNumber;
        txtGain.text = number.ToString("N0");

        ResetTransform(transGainImage, positions[0], number);

        number = PlayerPrefsManager.GetEnergyGlobal();
        txtGlobal.text = number.ToString("N0");

        ResetTransform(transGlobalImage, positions[1], number);

        number = Distance.Instance.Number;
        txtDistance.text = number.ToString("N0");

        ResetTransform(transDisText, positions[2], number);

        number = PlayerPrefsManager.GetUnlimitedDistance();
        txtBest.text = number.ToString("N0");

        ResetTransform(transBestText, positions[3], number);
    }

    /// <summary>
    /// Counts the digits after the first one, and every third such digit adds a thousands separator
    /// in the "N0" text. Example: 12345 gives indexWan 4 and indexThousand 1, so with x = -170 the
    /// new x is -170 + 42*4 + 24 = 22. Values below 10, negatives included, keep the current
    /// position.
    /// </summary>
    private void ResetTransform(Transform trans, float x, long number)
    {
        if (number < 10)
        {
            return;
        }

        int indexWan = 0;
        int indexThousand = 0;

        while (number >= 10)
        {
            indexWan = indexWan + 1;
            indexThousand = indexThousand + 1;

            number = number / 10;
        }

        indexThousand = indexThousand / 3;

        trans.localPosition = new Vector3(x + space * indexWan + indexThousand * spaceComma, trans.localPosition.y, trans.localPosition.z);
    }


    /*******clear*******/
    public void ReStart()
    {
        // Does the same as ReusmeGame and also hides the restart button that ShowResult shows.
        restart.SetActive(false);

        Hero.Instance.ResumeGame();

        pauseView.SetActive(false);
        GuideView.SetActive(true);
        objData.SetActive(true);
        paused = false;

        Time.timeScale = 1;
    }
}
