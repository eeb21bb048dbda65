/*
 * Holds the country code of one list entry, and on Select asks the ListView on its parent to
 * highlight this entry.
 */
using UnityEngine;

public class CountryData : MonoBehaviour 
{
    string code;

    public string Code
    {
        get
        {
            return code;
        }
        set
        {
            code = value;
        }
    }

    public void Select()
    {
        transform.parent.GetComponent<ListView>().ChangeSelect(this.gameObject);
    }
}
