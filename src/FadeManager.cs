/*
 * Loads a scene by name in a coroutine, so a caller of FadeManager.Instance starts the load and
 * goes on without waiting for it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    // シーンを非同期で読み込む
    public void LoadAsyncLevel(string sceneName)
    {
        StartCoroutine(loadLevelFunction(sceneName));
    }

    IEnumerator loadLevelFunction(string sceneName)
    {
        yield return SceneManager.LoadSceneAsync(sceneName);
    }
}
