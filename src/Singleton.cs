/*
 * Keeps the screens' shared state in static fields, which their initializers fill from
 * ObscuredPrefs in declaration order. It writes that state back only when a save method is called,
 * and each save rewrites its whole key and then calls Save. The class also holds the pop-in tween
 * for windows and the serializable bottle, story and fish classes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game state shared by the screens. The letter and story keys and the fish counts are kept in
/// ObscuredPrefs ("bottleList" and "userStoryList" as keys joined by ",", "haveFishString" as
/// "key:count" pairs joined by ",") and read back when Singleton is first used.
/// </summary>
public class Singleton
{
    public static List<string> bottleList = loadListFunction("bottleList");
    public static List<string> userStoryList = loadListFunction("userStoryList");
    // The "fish" entry is the coin balance and is always there.
    public static Dictionary<string, ObscuredLong> haveFishDictionary = loadHaveFishFunction();
    public static string playerNameString = ObscuredPrefs.GetString("playerNameString");
    public static bool openBottleBool, sendBottleBool;
    public static string storyFileNameString = string.Empty, storyModeString = string.Empty;

    static List<string> loadListFunction(string key)
    {
        // Empty entries are dropped, so "" gives an empty list rather than one empty key, and
        // "a,,b" gives a and b.
        return ObscuredPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    static Dictionary<string, ObscuredLong> loadHaveFishFunction()
    {
        Dictionary<string, ObscuredLong> dictionary = new Dictionary<string, ObscuredLong>();
        // Added before the saved pairs, so the balance exists even when nothing is saved. A saved
        // fish pair then replaces it through the indexer, and a later duplicate key replaces an
        // earlier one in the same way.
        dictionary.Add("fish", 0);

        foreach (string pair in ObscuredPrefs.GetString("haveFishString").Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] keyCountArray = pair.Split(':');
            // "fish:25" gives key fish and 25. A pair without ':' or with a count that is not a
            // whole number throws here, inside the static initializer, so the first use of
            // Singleton fails.
            dictionary[keyCountArray[0]] = long.Parse(keyCountArray[1]);
        }

        return dictionary;
    }

    public static void saveBottleFunction()
    {
        // Keys are joined with ',', so a key that itself holds ',' loads back as two keys.
        ObscuredPrefs.SetString("bottleList", string.Join(",", bottleList));
        ObscuredPrefs.Save();
    }

    public static void saveUserStoryFunction()
    {
        ObscuredPrefs.SetString("userStoryList", string.Join(",", userStoryList));
        ObscuredPrefs.Save();
    }

    public static void saveHaveFishFunction()
    {
        // Each entry is written as "key:count" and joined with ',', which is the format
        // loadHaveFishFunction reads back.
        ObscuredPrefs.SetString("haveFishString", string.Join(",", haveFishDictionary.Select(pair => pair.Key + ":" + pair.Value)));
        ObscuredPrefs.Save();
    }

    // ウィンドウをポップさせる
    public static void openWindowAnimationFunction(GameObject windowGameObject)
    {
        // The window starts at 0.8 and grows to 1 over 0.3 s; easeOutBack overshoots a little
        // before it settles.
        windowGameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

        iTween.ScaleTo(windowGameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "easeType", "easeOutBack",
            "delay", 0f,
            "time", 0.3f,
            "isLocal", true
        ));
    }

    [Serializable]
    public class BottleClass
    {
        public string language = string.Empty, name = string.Empty, fish = string.Empty, text = string.Empty;
    }

    [Serializable]
    public class StoryClass
    {
        public string title = string.Empty, name = string.Empty;
        public List<TalkClass> talk_a = new List<TalkClass>();
    }

    [Serializable]
    public class TalkClass
    {
        public CharacterSettingClass character_a_setting = new CharacterSettingClass(), character_b_setting = new CharacterSettingClass(), character_c_setting = new CharacterSettingClass();
    }

    [Serializable]
    public class CharacterSettingClass
    {
        public string character = string.Empty;
    }

    [Serializable]
    public class FishClass
    {
        public string type = string.Empty;
        public int rare, notForSale;
        public float scale = 1f;
    }
}
