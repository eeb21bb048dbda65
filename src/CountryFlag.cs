/*
 * Lazily created singleton: the first access to Instance loads every sprite under the Resources
 * path "Country/country_flag" and indexes the sprites by name, so callers can look up a flag by
 * country name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CountryFlag : Object
{
    private static CountryFlag instance;

    Sprite[] sprites;
    Dictionary<string, Sprite> dicNameToIndex;

    public static CountryFlag Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CountryFlag();
                instance.Init();
            }

            return instance;
        }
    }

    private void Init()
    {
        sprites = Resources.LoadAll<Sprite>("Country/country_flag");

        dicNameToIndex = new Dictionary<string, Sprite>();

        for (int i = 0; i < sprites.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so the sprite names in that resource must
            // be unique.
            dicNameToIndex.Add(sprites[i].name, sprites[i]);
        }
    }

    /// <summary>
    /// Returns null instead of throwing when no sprite has this name; ListView skips such
    /// countries.
    /// </summary>
    public Sprite GetSpriteByName(string countryName)
    {
        Sprite flag = null;

        if (dicNameToIndex.ContainsKey(countryName))
        {
            flag = dicNameToIndex[countryName];
        }

        return flag;
    }

}
