/*
 * Builds one UI entry for each country that has a flag sprite, by filling the grid template and
 * cloning it under this object, then tracks which entry is selected. Entries reach ChangeSelect
 * through CountryData.Select, which swaps the background sprite and text colour and stores the
 * selected country code for others to read through Code. The static Instance points at the list
 * that last ran Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListView : MonoBehaviour
{
    string code = string.Empty;

    public GameObject grid;

    static ListView instance = null;

    Country[] list;

    GameObject select;

    public Sprite countryBg;
    public Sprite countryBgSelect;

    Color unSel;
    Color sel;

    bool blInit = false;

    public static ListView Instance
    {
        get
        {
            return instance;
        }
    }

    public string Code
    {
        get
        {
            return code;
        }
    }

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // The unselected and selected text colours are read from two template Text objects before
        // any entry is filled.
        unSel = grid.transform.Find("Bg/countryname").GetComponent<Text>().color;
        sel = grid.transform.Find("Bg/countrynameSel").GetComponent<Text>().color;

        instance = this;

        InitItems();
    }

    void InitItems()
    {
        // Stops the entries from being built twice when Init runs again, although Init still
        // refreshes the colours and Instance.
        if (blInit)
        {
            return;
        }

        list = JsonManager.Instance().CountryList;

        GameObject obj = grid;
        bool blFirst = true;

        for (int i = 0; i < list.Length; i++)
        {
            Country info = list[i];

            Sprite flag = CountryFlag.Instance.GetSpriteByName(info.name);

            if (flag == null)
            {
                continue;
            }

            // The first country with a flag is written into the template itself and later ones
            // clone it, so an empty list, or one where no country has a flag, leaves the template
            // unchanged.
            if (!blFirst)
            {
                obj = Instantiate(grid, transform);
            }

            obj.transform.Find("Bg/country").GetComponent<Image>().sprite = flag;
            obj.transform.Find("Bg/countryname").GetComponent<Text>().text = info.name;

            obj.GetComponent<CountryData>().Code = info.code;

            blFirst = false;
        }

        blInit = true;
    }

    public void ChangeSelect(GameObject obj)
    {
        // On the first selection there is no previous entry to restore.
        if (select)
        {
            select.transform.Find("Bg").GetComponent<Image>().sprite = countryBg;
            select.transform.Find("Bg/countryname").GetComponent<Text>().color = unSel;
        }

        select = obj;

        select.transform.Find("Bg").GetComponent<Image>().sprite = countryBgSelect;
        select.transform.Find("Bg/countryname").GetComponent<Text>().color = sel;

        code = select.GetComponent<CountryData>().Code;
    }
}
