/*
 * Shows a localized hint for the column forewardNum ahead of the hero while the hero's column is
 * at most guideLast, using the guide objects passed to SetGuideInfo. Each frame Update asks
 * GuideAhead for the first non-empty added word among that column's platforms, but only while that
 * column's guide object is active. Up, Down and BrokenIce pick their own text, and any other word
 * shows the bottom-trap text. Up, Down and DoubleClick hide the column's guide object when the
 * word fits, and the hint disappears on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the hint of the guide in the column ahead while the hero has guides left, and hides a
/// column's guide once the fitting action is taken there.
/// </summary>
public class Guide : MonoBehaviour
{
    private static Guide instance;

    /// <summary>
    /// With -1 no hint shows before SetGuideInfo, since the hero's column starts at 0.
    /// </summary>
    private int guideLast = -1;
    private Dictionary<int, GameObject> guidePositions = new Dictionary<int, GameObject>();
    private Text text;

    public static Guide Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        text = transform.Find("Text").GetComponent<Text>();
        text.gameObject.SetActive(false);
    }

    public void SetGuideInfo(int last, Dictionary<int, GameObject> positions)
    {
        guideLast = last;
        guidePositions = positions;
    }

    void Update()
    {
        string added = Hero.currentIndex <= guideLast ? GuideAhead() : null;
        text.gameObject.SetActive(added != null);
        if (added == null)
        {
            return;
        }
        LanguageConfig language = Language.Instance.GetLanguageConfig();
        switch (added)
        {
            case "Up":
                text.text = language.guide_up[0].text;
                break;
            case "Down":
                text.text = language.guide_down[0].text;
                break;
            case "BrokenIce":
                text.text = language.guide_brokenIce[0].text;
                break;
            default:
                text.text = language.guide_trapBotoom[0].text;
                break;
        }
    }

    /// <summary>
    /// The guide word of the column ahead while its guide object shows, else null.
    /// </summary>
    private string GuideAhead()
    {
        int index = Hero.currentIndex + Hero.Instance.forewardNum;
        GameObject guide;
        Platform[][] platforms = GameController.Instance().platforms;
        // A column without a guide entry, with its guide hidden, or beyond the last column gives
        // no word.
        if (!guidePositions.TryGetValue(index, out guide) || !guide.activeSelf || index >= platforms.Length)
        {
            return null;
        }
        foreach (Platform item in platforms[index])
        {
            if (item != null && !string.IsNullOrEmpty(item.added))
            {
                return item.added;
            }
        }
        return null;
    }

    private void Hide(params string[] fits)
    {
        string added = GuideAhead();
        if (added != null && System.Array.IndexOf(fits, added) != -1)
        {
            // The same index as in GuideAhead, whose success shows that the key exists.
            guidePositions[Hero.currentIndex + Hero.Instance.forewardNum].SetActive(false);
        }
    }

    public void Up()
    {
        Hide("Up");
    }

    public void Down()
    {
        Hide("Down");
    }

    public void DoubleClick()
    {
        // A double tap fits both trap kinds and broken ice, the platforms Hero.DoubleTap acts on.
        Hide("TrapBottom", "TrapTop", "BrokenIce");
    }
}
