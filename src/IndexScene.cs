/*
 * When the video button is pressed, this home screen registers itself with AdmobManager and asks
 * it for an ad; each finished video adds movieFishInt (10) coins and saves them.
 */
using UnityEngine;

// ホーム画面
public class IndexScene : MonoBehaviour
{
    int movieFishInt = 10;

    // 動画ボタンが押されたとき
    public void movieButtonCallback()
    {
        AdmobManager.Instance.indexScene = this;
        AdmobManager.Instance.pushAds();
    }

    // 動画を最後まで見たとき: AdmobManager calls this on resume.
    public void movieEndFunction()
    {
        Singleton.haveFishDictionary["fish"] += movieFishInt;
        Singleton.saveHaveFishFunction();
    }
}
