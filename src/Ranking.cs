/*
 * Drives a two-tab leaderboard screen, one tab for individual players and one for countries, each
 * filled page by page from server replies. Awake caches the scene's UI parts and the player's own
 * country, and OnEnable requests the next individual page and starts the loading animation. Each
 * Request method sends the next page number with a fixed page size. Each callback records the next
 * page and the total pages, fills the player's own row, and hands the list to ShowList, which
 * creates or reuses row objects by rank. Close hides all rows and resets paging, so the next
 * opening starts again at page 1 while the row objects stay for reuse.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Other components reach the screen through the static Instance, which Awake sets; it stays null
/// until this object has woken.
/// </summary>
public class Ranking : MonoBehaviour
{
    /// <summary>
    /// Row prefab cloned by ShowList for individual entries; it needs Bg/Sort, Bg/Country,
    /// Bg/userName and Bg/Energy/Text children.
    /// </summary>
    public GameObject gridPersion;
    /// <summary>
    /// Row prefab for country entries; in place of a user name, ShowList writes its
    /// Bg/Energy/Percent text.
    /// </summary>
    public GameObject gridCountry;

    private static Ranking instance;

    public static Ranking Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        tabPersion = transform.Find("TabPersion").gameObject;
        tabCountry = transform.Find("TabCountry").gameObject;

        // The starting layer order is taken as the reference: the individual tab's index is the
        // selected slot and the country tab's index the unselected one, so the scene must begin in
        // the individual-tab layout.
        siblingIndexSel = tabPersion.transform.GetSiblingIndex();
        siblingIndexUnsel = tabCountry.transform.GetSiblingIndex();

        tabTextPersion = tabPersion.transform.Find("Text").GetComponent<Text>();
        tabTextCountry = tabCountry.transform.Find("Text").GetComponent<Text>();

        // Colors and sprites are also read from the starting state, so each tab's initial look
        // defines what selected and unselected mean.
        tabUnselColor = tabTextCountry.color;
        tabSelColor = tabTextPersion.color;

        tabSelSprite = tabPersion.GetComponent<Image>().sprite;
        tabUnselSprite = tabCountry.GetComponent<Image>().sprite;

        rectProgress = transform.Find("Background/Banner/progress").GetComponent<RectTransform>();

        animLoading = transform.Find("Loading").GetComponent<Animation>();

        transRankPersion = transform.Find("Background/RankPersion");
        transPersionGrids = transRankPersion.Find("RankPersion/Grids");
        transRankCountry = transform.Find("Background/RankCountry");
        transCountryGrids = transRankCountry.Find("RankCountry/Grids");

        transMePersion = transRankPersion.Find("Me");
        meSortPersion = transMePersion.Find("Sort/Text").GetComponent<Text>();
        meSortPersionImage = transMePersion.Find("Sort/Image").GetComponent<Image>();
        meSortPersionImageRect = meSortPersionImage.rectTransform;
        mePersionCountryName = transMePersion.Find("Country/Text").GetComponent<Text>();
        mePersionCountryImage = transMePersion.Find("Country/Image").GetComponent<Image>();
        mePersionName = transMePersion.Find("Username").GetComponent<Text>();
        mePersionEnergy = transMePersion.Find("Energy/Text").GetComponent<Text>();

        transMeCountry = transRankCountry.Find("Me");
        meSortCountry = transMeCountry.Find("Sort/Text").GetComponent<Text>();
        meSortCountryImage = transMeCountry.Find("Sort/Image").GetComponent<Image>();
        meSortCountryImageRect = meSortCountryImage.rectTransform;
        meCountryCountryName = transMeCountry.Find("Country/Text").GetComponent<Text>();
        meCountryCountryImage = transMeCountry.Find("Country/Image").GetComponent<Image>();
        meCountryEnergy = transMeCountry.Find("Energy/Text").GetComponent<Text>();
        meCountryEnergyPercent = transMeCountry.Find("Energy/Percent").GetComponent<Text>();

        // The player's country is read only here, so both Me rows keep this flag and name for the
        // life of the object.
        countryCode = PlayerPrefsManager.GetCountryCode();
        string countryNameCh = JsonManager.Instance().GetCountryNameByCode(countryCode);
        mePersionCountryImage.sprite = CountryFlag.Instance.GetSpriteByName(countryNameCh);
        mePersionCountryName.text = countryNameCh;

        meCountryCountryImage.sprite = CountryFlag.Instance.GetSpriteByName(countryNameCh);
        meCountryCountryName.text = countryNameCh;
    }

    public void OnEnable()
    {
        // Each opening fetches the individual list; after Close has reset paging, this asks for
        // page 1.
        RequestRankingPersion();

        // The bar is recomputed from the stored energy values every time the screen opens.
        ReSetProgress();
        animLoading.gameObject.SetActive(true);
        animLoading.Play();
    }

    //ドラッグした際、下までドラッグしたらクライアントのデータリストから
    //次のページのデータを表示する
    public void RequestNextPage()
    {
        // Whichever panel is visible gets its next page, and the page asked for is the one after
        // the last reply.
        if (transRankPersion.gameObject.activeSelf)
        {
            RequestRankingPersion();
        }
        else
        {
            RequestRankingCountry();
        }
    }

    void ReSetProgress()
    {
        long totalEnergy = PlayerPrefsManager.GetEnergyGoal();
        long curEnergy = PlayerPrefsManager.GetEnergyGlobal();
        float width = progressDefaultWidth;
        // Below this energy the bar keeps its fixed minimum width so it stays visible. Above it
        // the width scales with progress, for example 1320 * 500000 / 1000000 = 660, up to the full
        // width.
        if (curEnergy >= 15155)
        {
            // Multiplying by 1.0f turns the ratio into a float before dividing, so it isn't
            // truncated, and Math.Min holds the bar at full width once current energy passes the
            // goal.
            width = Math.Min(progressDefaultAllWidth, progressDefaultAllWidth * curEnergy * 1.0f / totalEnergy);
        }
        // Only the width changes; the height is copied from the current rect.
        rectProgress.sizeDelta = new Vector2(width, rectProgress.rect.height);
    }

    public void Close()
    {
        tabCountry.transform.SetSiblingIndex(siblingIndexUnsel);
        tabPersion.transform.SetSiblingIndex(siblingIndexSel);

        // Restoring the tab order and calling PersionRanking leaves the individual tab selected
        // for the next opening; any rows it reactivates are hidden again by the clears below.
        PersionRanking();

        //クライアントのデータリストをクリア
        ClearRankList(listGridPersion);
        ClearRankList(listGridCountry);

        // Paging returns to page 1 with an unknown total of -1, so the next tab switch sends a
        // request instead of showing cached rows.
        pagePersion = 1;
        pageCountry = 1;
        totalPagePersion = -1;
        totalPageCountry = -1;

        gameObject.SetActive(false);
    }

    //ランキング画面を閉じると、クライアントに保存したリストデータをクリアして、
    private void ClearRankList(List<GameObject> list)
    {
        // A null list means that tab never received a reply.
        if (list == null)
        {
            return;
        }

        // Rows are only deactivated, never destroyed, so ShowList can reactivate them by rank
        // later.
        foreach (var item in list)
        {
            item.SetActive(false);
        }
    }

    //ランキング画面をもう一回開けると、クリアした地域ごとのデータを取り戻す
    // Only rows of the pages fetched since the screen opened come back; later rows hold old data.
    private void ShowCachedRankList(List<GameObject> list, int page)
    {
        if (list == null)
        {
            return;
        }

        // The page argument is the next page to fetch, so (page - 1) * pageSize rows have been
        // loaded; e.g. next page 3 with size 20 reactivates the first 40 rows, capped by the
        // list's count.
        for (int i = 0; i < list.Count && i < (page - 1) * pageSize; i++)
        {
            list[i].SetActive(true);
        }
    }

    #region 個人ランキング
    /// <summary>
    /// Selects the individual tab. A known total page count means a reply came since the screen
    /// opened, so cached rows are shown; otherwise the first page is requested.
    /// </summary>
    public void PersionRanking()
    {
        tabPersion.GetComponent<Image>().sprite = tabSelSprite;
        tabTextPersion.color = tabSelColor;
        tabCountry.GetComponent<Image>().sprite = tabUnselSprite;
        tabTextCountry.color = tabUnselColor;

        tabCountry.transform.SetSiblingIndex(siblingIndexUnsel);
        tabPersion.transform.SetSiblingIndex(siblingIndexSel);

        transRankPersion.gameObject.SetActive(true);
        transRankCountry.gameObject.SetActive(false);

        if (totalPagePersion != -1)
        {
            ShowCachedRankList(listGridPersion, pagePersion);
        }
        else
        {
            RequestRankingPersion();
        }
    }
    private void RequestRankingPersion()
    {
        //ランキングの合計ページがすでに取ってきた状態、
        //さらにデータを要求した場合、何も行なわない
        if (totalPagePersion != -1 && pagePersion > totalPagePersion)
        {
            return;
        }

        // The loading animation runs until ShowPersionData hides it.
        animLoading.gameObject.SetActive(true);
        animLoading.Play();

        HttpManager.HttpPersonRanking httpPersonRanking = new HttpManager.HttpPersonRanking();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Page and size go to the server as strings under the keys page and pageSize.
        dic.Add("page", pagePersion.ToString());
        dic.Add("pageSize", pageSize.ToString());
        httpPersonRanking.request(dic, PersionRankingCallBack);
    }

    /// <summary>
    /// Next page to request, set from each reply as its page plus one.
    /// </summary>
    private int pagePersion = 1;
    /// <summary>
    /// Rows per page, also used by ShowCachedRankList to count the loaded rows.
    /// </summary>
    private int pageSize = 20;
    /// <summary>
    /// -1 means no reply has come since the screen opened; once the total is known, requests stop
    /// when the next page passes it.
    /// </summary>
    private int totalPagePersion = -1;
    private HttpManager.PersonRankingModel persionRankData;
    public void PersionRankingCallBack(HttpManager.PersonRankingModel data)
    {
        // A reply that arrives after Close is dropped; reopening asks for page 1 again.
        if (!gameObject.activeSelf)
        {
            return;
        }
        persionRankData = data;

        ShowPersionData();
    }

    private void ShowPersionData()
    {
        animLoading.gameObject.SetActive(false);

        // E.g. a reply for page 2 of 5 sets next page 3 and total 5; after the reply for page 5,
        // next page 6 exceeds the total and RequestRankingPersion returns early.
        pagePersion = persionRankData.page + 1;
        totalPagePersion = persionRankData.totalPages;
        userPersion = persionRankData.user;

        mePersionName.text = userPersion.name;
        // Rank 0 is shown as a dash, ranks 1 to 3 use the medal sprites in numbers, and any higher
        // rank is printed as text; in each case one of the text or image objects is hidden.
        if (userPersion.sort == 0)
        {
            meSortPersion.text = "-";
            meSortPersion.gameObject.SetActive(true);
            meSortPersionImage.gameObject.SetActive(false);
        }
        else if (userPersion.sort <= 3)
        {
            Sprite spNumber = numbers[userPersion.sort - 1];
            meSortPersionImage.sprite = spNumber;
            // The image takes the sprite's own pixel size so each medal keeps its proportions.
            meSortPersionImageRect.sizeDelta = new Vector2(spNumber.rect.width, spNumber.rect.height);
            meSortPersionImage.gameObject.SetActive(true);
            meSortPersion.gameObject.SetActive(false);
        }
        else
        {
            meSortPersion.text = userPersion.sort.ToString();
            meSortPersion.gameObject.SetActive(true);
            meSortPersionImage.gameObject.SetActive(false);
        }
        // Energy arrives as a string; long.Parse throws on text that is not a whole number, and N0
        // adds group separators, e.g. 1234567 becomes 1,234,567 in an English culture.
        mePersionEnergy.text = long.Parse(userPersion.energy).ToString("N0");

        if (null == listGridPersion)
        {
            // Created on the first reply and kept across Close so its rows can be reused.
            listGridPersion = new List<GameObject>();
        }
        ShowList(listGridPersion, persionRankData.list, gridPersion, transPersionGrids);
    }
    #endregion

    #region 国ランキング
    /// <summary>
    /// Row objects are keyed by rank: the row for rank n sits at index n - 1 of listCached, for
    /// both tabs. A rank past the cached count gets a fresh clone appended, and a lower rank reuses
    /// and reactivates its existing row, so the index matches the rank only when each reply's ranks
    /// continue the cached rows in ascending order.
    /// </summary>
    private void ShowList(List<GameObject> listCached, HttpManager.User[] list, GameObject grid, Transform transGrids, bool isCountryList = false)
    {
        //クライアントのデータを再使用する
        int cachedCount = listCached.Count;

        GameObject gridInstance = null;
        for (int i = 0; i < list.Length; ++i)
        {
            HttpManager.User user = list[i];
            //クライアントのデータがサーバのデータより少ない場合、新しいgameObjectを作成する
            if (user.sort > cachedCount)
            {
                gridInstance = GameObject.Instantiate(grid, transGrids);
                listCached.Add(gridInstance);
            }
            else
            {//クライアントのデータがサーバのデータより多い場合、クライアントのデータを再使用する
                gridInstance = listCached[user.sort - 1];
                gridInstance.SetActive(true);
            }

            Transform trans = gridInstance.transform.Find("Bg/Sort");
            if (user.sort <= 3)
            {
                Image imageSort = trans.Find("Image").GetComponent<Image>();
                imageSort.sprite = numbers[user.sort - 1];
                imageSort.rectTransform.sizeDelta = new Vector2(numbers[user.sort - 1].rect.width, numbers[user.sort - 1].rect.height);
                imageSort.gameObject.SetActive(true);
                trans.Find("Text").gameObject.SetActive(false);
            }
            else
            {
                Text textSort = trans.Find("Text").GetComponent<Text>();
                textSort.text = user.sort.ToString();
                textSort.gameObject.SetActive(true);
                // The Image child is checked for null, so rows without one still show their text
                // rank.
                if (trans.Find("Image") != null)
                {
                    trans.Find("Image").gameObject.SetActive(false);
                }
            }

            trans = gridInstance.transform.Find("Bg/Country");
            // Codes are upper-cased before lookup, and the returned name is used both as the flag
            // sprite key and as the label.
            string countryNameCh = JsonManager.Instance().GetCountryNameByCode(user.countryCode.ToUpperInvariant());
            trans.Find("Image").GetComponent<Image>().sprite = CountryFlag.Instance.GetSpriteByName(countryNameCh);
            trans.Find("Text").GetComponent<Text>().text = countryNameCh;

            // Country rows show a percent; individual rows show the user name instead.
            if (isCountryList)
            {
                gridInstance.transform.Find("Bg/Energy/Percent").GetComponent<Text>().text = user.percent.ToString() + "%";
            }
            else
            {
                gridInstance.transform.Find("Bg/userName").GetComponent<Text>().text = user.name;
            }

            gridInstance.transform.Find("Bg/Energy/Text").GetComponent<Text>().text = long.Parse(user.energy).ToString("N0");
        }
    }
    #endregion

    #region 国ランキング
    /// <summary>
    /// Mirrors PersionRanking for the country tab, with the same cached-or-request choice but its
    /// own paging fields.
    /// </summary>
    public void CountryRanking()
    {
        tabCountry.GetComponent<Image>().sprite = tabSelSprite;
        tabTextCountry.color = tabSelColor;
        tabPersion.GetComponent<Image>().sprite = tabUnselSprite;
        tabTextPersion.color = tabUnselColor;

        // The country tab moves to the sibling index the individual tab had in Awake, and the
        // individual tab takes the country tab's index.
        tabCountry.transform.SetSiblingIndex(siblingIndexSel);
        tabPersion.transform.SetSiblingIndex(siblingIndexUnsel);

        transRankPersion.gameObject.SetActive(false);
        transRankCountry.gameObject.SetActive(true);

        if (totalPageCountry != -1)
        {
            ShowCachedRankList(listGridCountry, pageCountry);
        }
        else
        {
            RequestRankingCountry();
        }
    }
    private void RequestRankingCountry()
    {
        //ランキングの合計ページがすでに取ってきた状態、
        //さらにデータを要求した場合、何も行なわない
        if (totalPageCountry != -1 && pageCountry > totalPageCountry)
        {
            return;
        }

        animLoading.gameObject.SetActive(true);
        animLoading.Play();

        HttpManager.HttpCountryRanking httpCountryRanking = new HttpManager.HttpCountryRanking();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("page", pageCountry.ToString());
        dic.Add("pageSize", pageSize.ToString());
        httpCountryRanking.request(dic, CountryRankingCallBack);
    }

    /// <summary>
    /// Country paging follows the same rules as the individual fields: the next page to fetch, and
    /// -1 for an unknown total.
    /// </summary>
    int pageCountry = 1;
    int totalPageCountry = -1;
    private HttpManager.CountryRankingModel countryRankData;
    public void CountryRankingCallBack(HttpManager.CountryRankingModel data)
    {
        // Replies that arrive after Close are ignored here too.
        if (!gameObject.activeSelf)
        {
            return;
        }
        countryRankData = data;

        ShowCountryData();

        // Here the loading animation is hidden after the rows are built, not inside the Show
        // method.
        animLoading.gameObject.SetActive(false);
    }

    private void ShowCountryData()
    {
        pageCountry = countryRankData.page + 1;
        totalPageCountry = countryRankData.totalPages;
        userCountry = countryRankData.user;

        if (userCountry.sort == 0)
        {
            meSortCountry.text = "-";
            meSortCountry.gameObject.SetActive(true);
            meSortCountryImage.gameObject.SetActive(false);
        }
        else if (userCountry.sort <= 3)
        {
            Sprite spNumber = numbers[userCountry.sort - 1];
            meSortCountryImage.sprite = spNumber;
            meSortCountryImageRect.sizeDelta = new Vector2(spNumber.rect.width, spNumber.rect.height);
            meSortCountryImage.gameObject.SetActive(true);
            meSortCountry.gameObject.SetActive(false);
        }
        else
        {
            meSortCountry.text = userCountry.sort.ToString();
            meSortCountry.gameObject.SetActive(true);
            meSortCountryImage.gameObject.SetActive(false);
        }
        meCountryEnergy.text = long.Parse(userCountry.energy).ToString("N0");
        // The percent value is printed as given with a % sign appended, e.g. 12 becomes 12%.
        meCountryEnergyPercent.text = userCountry.percent.ToString() + "%";

        if (null == listGridCountry)
        {
            listGridCountry = new List<GameObject>();
        }
        ShowList(listGridCountry, countryRankData.list, gridCountry, transCountryGrids, true);
    }
    #endregion

    private GameObject tabPersion;
    private GameObject tabCountry;
    private Color tabSelColor;
    private Color tabUnselColor;
    private Sprite tabSelSprite;
    private Sprite tabUnselSprite;
    private Text tabTextPersion;
    private Text tabTextCountry;
    private int siblingIndexSel;
    private int siblingIndexUnsel;

    /// <summary>
    /// Medal sprites for ranks 1, 2 and 3 in that order; rank n reads index n - 1.
    /// </summary>
    public Sprite[] numbers = new Sprite[3];

    private float progressDefaultWidth = 20f;
    private float progressDefaultAllWidth = 1320f;
    private RectTransform rectProgress;
    private Animation animLoading;

    private HttpManager.User userPersion;
    private HttpManager.User userCountry;

    private List<HttpManager.User> listPersion;
    private List<HttpManager.User> listCountry;

    Transform transRankPersion;
    Transform transPersionGrids;
    private List<GameObject> listGridPersion;
    Transform transRankCountry;
    Transform transCountryGrids;
    private List<GameObject> listGridCountry;

    string countryCode;

    Transform transMePersion;

    Image meSortPersionImage;
    RectTransform meSortPersionImageRect;
    Text meSortPersion;
    Text mePersionCountryName;
    Image mePersionCountryImage;
    Text mePersionName;
    Text mePersionEnergy;

    Transform transMeCountry;

    Image meSortCountryImage;
    RectTransform meSortCountryImageRect;
    Text meSortCountry;
    Text meCountryCountryName;
    Image meCountryCountryImage;
    Text meCountryEnergy;
    Text meCountryEnergyPercent;
}
