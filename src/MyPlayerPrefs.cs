/*
 * Routes int and string prefs to ObscuredPrefs when cryptageActif is true and to PlayerPrefs
 * otherwise. Each Get or Set also records "key|type" in KeyList and rewrites it as the
 * comma-joined keylist pref, which is always stored in plain PlayerPrefs. LoadKeys refills the set
 * from that pref, and DeleteKey removes both the entry and the stored value.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;


public class MyPlayerPrefs {

    public static bool cryptageActif = false;

    void Start()
    {
        cryptageActif = true;
    }

    public static HashSet<string> KeyList = new HashSet<string>();

    public static HashSet<string> ServerKeyList = new HashSet<string>();

    public static void LoadKeys()
    {
        // An empty keylist splits into one empty string, which is added to the set as an entry.
        foreach (string entry in PlayerPrefs.GetString("keylist", "").Split(new char[] { ','}))
        {
            KeyList.Add(entry);
        }
    }

    /// <summary>
    /// The list entry is matched on key plus type, but the value is deleted by key alone, from
    /// whichever store cryptageActif selects at the time of the call.
    /// </summary>
    public static void DeleteKey(string key, string type) // deleted a register
    {
        KeyList.Remove(key + "|" + type);
        string[] arr = new string[KeyList.Count];
        KeyList.CopyTo(arr);
        string sKeyList = string.Join(",", arr);

        PlayerPrefs.SetString("keylist", sKeyList);

        if (cryptageActif == true)
        {
            ObscuredPrefs.DeleteKey(key);
        }
        else
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    public static void AddKeyAndSave(string k, string type)
    {
        // HashSet ignores duplicates, so repeated reads of one key keep a single entry, though the
        // whole list is still rewritten on each call.
        KeyList.Add(k + "|" + type);
        string[] arr = new string[KeyList.Count];
        KeyList.CopyTo(arr);
        string sKeyList = string.Join(",", arr);
        PlayerPrefs.SetString("keylist", sKeyList);
    }

    /// <summary>
    /// Reading registers the key too. val is returned when the selected store lacks the key; a
    /// value saved while the other mode was active is not seen.
    /// </summary>
    public static int GetInt(string key, int val)
    {
        AddKeyAndSave(key, "int");
        if (cryptageActif == false)
        {
            return PlayerPrefs.GetInt(key, val);
        }
        else
        {
            return ObscuredPrefs.GetInt(key, val);
        }
    }

    public static void SetInt(string key, int val)
    {
        AddKeyAndSave(key, "int");
        if (cryptageActif == false)
        {
            PlayerPrefs.SetInt(key, val);
        }
        else
        {
            ObscuredPrefs.SetInt(key, val);
        }
    }

    public static string GetString(string key, string val)
    {
        AddKeyAndSave(key, "string");
        if (cryptageActif== true)
        {
            return ObscuredPrefs.GetString(key, val);
            
        }
        else
        {
            return PlayerPrefs.GetString(key, val);

        }
    }

    public static void SetString(string key, string val)
    {
        AddKeyAndSave(key, "string");
        if (cryptageActif == true)
        {
            ObscuredPrefs.SetString(key, val);
        }
        else
        {
            PlayerPrefs.SetString(key, val);
        }
    }
}
