/*
 * Serializable country records, each with name, code and flag strings, grouped in a list wrapper.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CountryList
{
    public Country[] countrylist;
}

[System.Serializable]
public class Country
{
    public string name;
    public string code;
    public string flag;
}
