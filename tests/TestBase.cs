using System;
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The scripts share static state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene, a fresh persistentDataPath and empty game state, in English,
/// and catches what Debug.Log writes.
/// </summary>
public class TestBase : IDisposable
{
    protected string dataPath = Directory.CreateTempSubdirectory("bottle-test").FullName;
    protected List<string> logList = new List<string>();

    public TestBase()
    {
        // The screens go before the managers that their OnDestroy calls.
        SceneManager.LoadSceneAsync("TestScene");
        foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>()) Object.Destroy(gameObject);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("SERVER_URL", null);
        LocalizationManager.CurrentLanguageCode = "en";
        Singleton.bottleList.Clear();
        Singleton.userStoryList.Clear();
        Singleton.haveFishDictionary.Clear();
        Singleton.haveFishDictionary.Add("fish", 0);
        Singleton.sendBottleBool = false;
        Application.logMessageReceived += logFunction;
    }

    void logFunction(string condition, string stackTrace, LogType type) { logList.Add(condition); }

    public void Dispose()
    {
        Application.logMessageReceived -= logFunction;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    protected void writeFunction(string relativePath, string json)
    {
        string path = Path.Combine(dataPath, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json);
    }

    // The text of the live, active object at that path.
    protected static string textFunction(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
}
