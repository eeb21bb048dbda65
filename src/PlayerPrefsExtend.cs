/*
 * Stores an object's public fields in PlayerPrefs under keys of the form "name.field" and reads
 * them back into a new instance. Both methods pick the PlayerPrefs call from the field type's
 * short name, so a type is kept only if both switches handle it; fields of any other type are
 * skipped. TrackData fields recurse, using the field key as the new prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

public static class PlayerPrefsExtend
{
    private static Dictionary<string, int> pb;
    private static Dictionary<string, int> pc;

    public static void Save(string name, object o)
    {
        Type type = o.GetType();
        var fields = type.GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            // For example, name "USER_INFO" and field uid give the key "USER_INFO.uid".
            string keyBefore = name + '.' + fields[i].Name;
            string typeName = fields[i].FieldType.Name;
            switch (typeName)
            {
                case "String":
                    PlayerPrefs.SetString(keyBefore, Convert.ToString(fields[i].GetValue(o)));
                    break;
                case "Int32":
                case "Int64":
                case "Int":
                case "uInt":
                    // Int64 values pass through Convert.ToInt32, which throws OverflowException
                    // when a value is outside the int range.
                    PlayerPrefs.SetInt(keyBefore, Convert.ToInt32(fields[i].GetValue(o)));
                    break;
                case "Single":
                    PlayerPrefs.SetFloat(keyBefore, (float)fields[i].GetValue(o));
                    break;
                case "Int32[]":
                    // An empty array makes SetIntArray return without writing, so any earlier
                    // value under the key stays.
                    PlayerPrefsX.SetIntArray(keyBefore, (int[])fields[i].GetValue(o));
                    break;
                case "Boolean":
                    // Booleans are stored as 1 for true and 0 for false.
                    bool v = (bool)fields[i].GetValue(o);
                    int vv = 1;
                    if (v ==false)
                    {
                        vv = 0;
                    }
                    PlayerPrefs.SetInt(keyBefore,vv);
                    break;
                case "LevelType":
                      PlayerPrefs.SetInt(keyBefore,(int)fields[i].GetValue(o));
                       break;
                case "TrackData":
                     // The whole object is cast to LevelItemInfo, so this case works only when o
                     // is one; its trackData fields are saved under "name.field.subfield".
                     LevelItemInfo trackDataInfo = (LevelItemInfo)o;
                     Save(keyBefore, trackDataInfo.trackData);
                     break;

                default: break;
            }
        }
    }
    public static T GetValue<T>(string name) where T : new()
    {
        // T needs a parameterless constructor, and keys that are absent read as PlayerPrefs
        // defaults: empty strings and zeros.
        T value = new T();
        Type type = value.GetType();
        var fields = type.GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            string keyBefore = name + '.' + fields[i].Name;
            string typeName = fields[i].FieldType.Name;
            switch (typeName)
            {
                case "String":
                    fields[i].SetValue(value, PlayerPrefs.GetString(keyBefore));
                    break;
                case "Int32":
                case "Int64":
                case "Int":
                case "uInt":
                    fields[i].SetValue(value, PlayerPrefs.GetInt(keyBefore));
                    break;
                case "Single":
                    fields[i].SetValue(value, PlayerPrefs.GetFloat(keyBefore));
                    break;
                case "Int32[]":
                    fields[i].SetValue(value, PlayerPrefsX.GetIntArray(keyBefore));
                    break;
                case "Boolean":
                    // A missing boolean key reads as true, because the default passed is 1.
                    int hasVal = PlayerPrefs.GetInt(keyBefore,1);
                    bool realVal = true;
                    if(hasVal == 0)
                    {
                        realVal = false;
                    }
                    fields[i].SetValue(value, realVal);
                    break;
                case "LevelType":
                    int per_type = PlayerPrefs.GetInt(keyBefore);
                    fields[i].SetValue(value, (LevelType)per_type); 
                     break;
                case "TrackData":
                     // Nested fields are read back with the same key prefix that Save used.
                     TrackData trackObj = GetValue<TrackData>(keyBefore);
                      fields[i].SetValue(value, trackObj); 
                     break;

                default: break;
            }
        }
        return value;
    }
}
