/*
 * Runs the story list screen, with one thumbnail button per key in Singleton.userStoryList, each
 * built from the matching JSON file under persistentDataPath. Tapping a thumbnail opens that
 * story. After deleteButtonCallback switches on delete mode, a tap instead asks for confirmation,
 * then removes both the file and the key. The other buttons share a story as text, open external
 * pages, or fade to another scene while hiding the banner ad, which the persistent AdmobManager
 * would otherwise keep showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Analytics;
using I2.Loc;
using SocialConnector;

public class UI_story : MonoBehaviour
{

    public GameObject contentsLoadPanelGameObject;
    public GameObject contentsGameObject;
    public GameObject scrollViewGameObject;
    public GameObject headerSetGameObject;
    /// <summary>
    /// Holds the thumbnail tapped last. deleteYesButtonCallback deletes the file named by this
    /// object's name, so it must be set before the confirm dialog opens.
    /// </summary>
    public GameObject selectThumbnailGameObject;
    public GameObject sendButtonGameObject;
    /// <summary>
    /// Delete mode flag: set by deleteButtonCallback and cleared by cancelButtonCallback.
    /// thumbnailButtonCallback reads it to choose between the confirm dialog and opening the story.
    /// </summary>
    bool deleteBool = false;
    public GameObject windowPanelGameObject;

    /// <summary>
    /// Records a custom analytics event tagged with this scene's name each time the scene loads.
    /// </summary>
    void Awake() {
        // Analytics
        Analytics.CustomEvent("Scene", new Dictionary<string, object>
        {
            { "scene", "UI_story" }
        });
    }

    // Use this for initialization
    void Start()
    {
        // 広告系
        SingletonMonoBehaviour<AdmobManager>.Instance.BannerShow();
        // The list is built before the loading panel fades out, so the panel covers the rebuild.
        initButtonFunction();
        contentsLoadPanelGameObject.SetActive(true);
        contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeOutFunction();
    }

    void OnDestroy()
    {
        // AdmobManager survives scene loads, so the banner is hidden here however the scene is
        // left.
        SingletonMonoBehaviour<AdmobManager>.Instance.BannerHide();
    }

    // Update is called once per frame
    void Update() { }

    // 現在の状況からボタンをセットしなおす
    public void initButtonFunction()
    {

        // すべてのノードを消す
        foreach (Transform tf in contentsGameObject.transform) {
            // Destroy takes effect at the end of the frame, so the old buttons still exist while
            // the loop below adds new ones.
            GameObject.Destroy(tf.gameObject);
        }

        for(int i = 0; i < Singleton.userStoryList.Count; i++) {
            addThumbnailFunction(Singleton.userStoryList[i]);
        }

        // スクロールの大きさを変える
        contentsGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(contentsGameObject.GetComponent<RectTransform>().sizeDelta.x, 41 * Singleton.userStoryList.Count);

        Debug.Log(ScriptLocalization.Get("ui/story/title_story"));
        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/story/title_story");
        // An empty list hides the delete button, while a non-empty list leaves its state as it is.
        if (Singleton.userStoryList.Count > 0) {
            scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(false);
        } else {
            headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(false);
            scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(true);
        }
    }

    // 戻るボタンが押されたとき
    public void prevButtonCallback()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        SingletonMonoBehaviour<AdmobManager>.Instance.BannerHide();
        contentsLoadPanelGameObject.SetActive(true);
        // The async load starts with the loading panel already active, and the fade-in then covers
        // the screen while the next scene loads.
        SingletonMonoBehaviour<FadeManager>.Instance.LoadAsyncLevel("IndexScene");
        contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeInFunction();
    }

    // 削除ボタンが押されたとき
    public void deleteButtonCallback()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/bottle/title_delete");
        headerSetGameObject.transform.Find("prevButton").gameObject.SetActive(false);
        headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(false);
        headerSetGameObject.transform.Find("cancelButton").gameObject.SetActive(true);
        sendButtonGameObject.SetActive(false);
        // Channel values are divided by 255 to fit Unity's 0–1 colour range. cancelButtonCallback
        // restores the normal header colour the same way.
        headerSetGameObject.transform.GetComponent<Image>().color = new Color(252.0f / 255.0f, 81.0f / 255.0f, 29.0f / 255.0f, 1.0f);
        deleteBool = true;
    }

    // メッセージ作成ボタンが押されたとき
    public void sendButtonCallback()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        SingletonMonoBehaviour<AdmobManager>.Instance.BannerHide();
        contentsLoadPanelGameObject.SetActive(true);
        SingletonMonoBehaviour<FadeManager>.Instance.LoadAsyncLevel("MakeScene");
        contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeInFunction();
    }
    
    /// <summary>
    /// Shows the yes/no button panel and hides the OK button, which turns the window into a
    /// confirmation dialog with str as its message.
    /// </summary>
    void openWindow(string str = "")
    {
        windowPanelGameObject.transform.Find("window").Find("buttonPanel").gameObject.SetActive(true);
        windowPanelGameObject.transform.Find("window").Find("okButton").gameObject.SetActive(false);
        windowPanelGameObject.SetActive(true);
        windowPanelGameObject.transform.Find("window").Find("Text").GetComponent<Text>().text = str;
        Singleton.openWindowAnimationFunction(windowPanelGameObject.transform.Find("window").gameObject);
    }

    // キャンセルボタンが押されたとき
    public void cancelButtonCallback()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        // Also closes any open confirmation window, because deleteYesButtonCallback reuses this
        // method to leave delete mode.
        windowPanelGameObject.SetActive(false);
        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/story/title_story");
        headerSetGameObject.transform.Find("prevButton").gameObject.SetActive(true);
        headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(true);
        headerSetGameObject.transform.Find("cancelButton").gameObject.SetActive(false);
        sendButtonGameObject.SetActive(true);
        headerSetGameObject.transform.GetComponent<Image>().color = new Color(170.0f / 255.0f, 116.0f / 255.0f, 34.0f / 255.0f, 1.0f);
        deleteBool = false;
    }

    // 削除はいボタンが押されたとき
    public void deleteYesButtonCallback()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        // deleteFileFunction removes the key from the list and saves it whether or not the file
        // exists, so the count used below has already dropped.
        deleteFileFunction(selectThumbnailGameObject.name);
        GameObject.Destroy(selectThumbnailGameObject);
        // Each remaining row takes 41 units, so 5 stories shrink from 205 to 164 after one delete.
        contentsGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(contentsGameObject.GetComponent<RectTransform>().sizeDelta.x, 41 * Singleton.userStoryList.Count);
        windowPanelGameObject.SetActive(false);
        if(Singleton.userStoryList.Count > 0) {
            scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(false);
        } else {
            // Leaving delete mode re-shows the delete button, so the next line hides it again when
            // no stories remain.
            cancelButtonCallback();
            headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(false);
            scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(true);
        }
    }

    // 削除いいえボタンが押されたとき
    public void deleteNoButtonCallback()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        windowPanelGameObject.SetActive(false);
    }

    // サムネイルボタンが押されたとき
    void thumbnailButtonCallback(GameObject go)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        selectThumbnailGameObject = go;
        if (deleteBool) {
            openWindow(ScriptLocalization.Get("ui/story/info_delete"));
            return;
        }
        // Names are split on 'm'. A name with no 'm' is a user story keyed by the whole name.
        // Otherwise str[1] is the master key: "m12" splits into "" and "12".
        string[] str = selectThumbnailGameObject.name.Split('m');
        Debug.Log(str.Length);
        if (str.Length == 1) {
            Singleton.storyFileNameString = selectThumbnailGameObject.name;
            Singleton.storyModeString = "user"; 
        } else {
            Singleton.storyFileNameString = str[1];
            Singleton.storyModeString = "master"; 
        }
        SingletonMonoBehaviour<AdmobManager>.Instance.BannerHide();
        contentsLoadPanelGameObject.SetActive(true);
        SingletonMonoBehaviour<FadeManager>.Instance.LoadAsyncLevel("StoryScene");
        contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeInFunction();
    }

    // 新しく追加した時のサムネイル
    void addThumbnailFunction(string key)
    {
        // A missing file yields the JSON of a new StoryClass, so a thumbnail is still built for
        // the key.
        Singleton.StoryClass storyClass = JsonUtility.FromJson<Singleton.StoryClass>(loadFileFunction(key));
        GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/thumbnailStoryButton")) as GameObject;
        // The button's name holds the story key, and the open, share and delete paths all derive
        // the file from it.
        prefab.name = key;
        prefab.transform.parent = contentsGameObject.transform;
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.transform.localPosition = new Vector3(0, 0, 0);
        // Each lambda captures its own prefab, so every button reports the thumbnail it belongs
        // to.
        prefab.GetComponent<Button>().onClick.AddListener(() => { thumbnailButtonCallback(prefab); });
        prefab.transform.Find("shareButton").GetComponent<Button>().onClick.AddListener(() => { shareButtonCallback(prefab); });
        prefab.transform.Find("titleText").GetComponent<Text>().text = storyClass.title;
        Dictionary<string, int> catDic = new Dictionary<string, int>();
        for(int i = 0; i < storyClass.talk_a.Count; i++) {
            string charA = storyClass.talk_a[i].character_a_setting.character;
            string charB = storyClass.talk_a[i].character_b_setting.character;
            string charC = storyClass.talk_a[i].character_c_setting.character;
            // The first occurrence stores 0 and each repeat adds 1, so the value is the count
            // minus one. Only the ordering below uses it.
            if (catDic.ContainsKey(charA)) { catDic[charA] += 1; } else { catDic.Add(charA, 0); }
            if (catDic.ContainsKey(charB)) { catDic[charB] += 1; } else { catDic.Add(charB, 0); }
            if (catDic.ContainsKey(charC)) { catDic[charC] += 1; } else { catDic.Add(charC, 0); }
        }
        // ソート時
        var items = from pair in catDic orderby pair.Value descending select pair;
        // Up to three characters, most frequent first, get icons in cat_0 to cat_2. Blank and
        // "empty" slots are skipped.
        int catNum = 0;
        foreach (var pair in items) {
            if (pair.Key != string.Empty && pair.Key != "empty") {
                // A fourth distinct character activates cat_3 without setting an image, then ends
                // the loop.
                if(catNum == 3) {
                    prefab.transform.Find("cat_" + catNum).gameObject.SetActive(true);
                    break;
                }
                prefab.transform.Find("cat_" + catNum).Find("Image").GetComponent<SVGImporter.SVGImage>().vectorGraphics = Resources.Load("SVG/cat/" + pair.Key) as SVGImporter.SVGAsset;
                prefab.transform.Find("cat_" + catNum).gameObject.SetActive(true);
                catNum += 1;
            }
        }
    }

    // ファイルの読み込み
    string loadFileFunction(string fn = "")
    {
        // master: フォルダ, user: フォルダ
        string[] str = fn.Split('m');
        // Maps a key to story/user/<key>.json or story/master/<str[1]>.json under
        // persistentDataPath, using the same 'm' split as thumbnailButtonCallback.
        string filePath = string.Empty;
        if (str.Length == 1) {
            filePath = "user/" + fn;
        } else {
            filePath = "master/" + str[1];
        }
        string loadString;
        string filePathString = Application.persistentDataPath + "/story/" + filePath + ".json";
        if (File.Exists(filePathString)) {
            FileInfo fileInfo = new FileInfo(filePathString);
            try {
                using (StreamReader sr = new StreamReader(fileInfo.OpenRead(), System.Text.Encoding.UTF8)) {
                    loadString = sr.ReadToEnd();
                }
            } catch (System.Exception) {
                // A read failure returns the literal "ERROR" instead of JSON.
                loadString = "ERROR";
            }
        } else {
            Debug.Log("no data -> sample cat");
            // When there is no file, a default StoryClass is serialized so the caller still
            // receives JSON text.
            loadString = JsonUtility.ToJson(new Singleton.StoryClass());
        }
        return loadString;
    }
    // ファイルの削除
    bool deleteFileFunction(string fn = "")
    {
        // master: フォルダ, user: フォルダ
        string[] str = fn.Split('m');
        // Uses the same path mapping as loadFileFunction, and returns true only when a file was
        // actually deleted.
        string filePath = string.Empty;
        if (str.Length == 1) {
            filePath = "user/" + fn;
        } else {
            filePath = "master/" + str[1];
        }
        string filePathString = Application.persistentDataPath + "/story/" + filePath + ".json";
        if (!File.Exists(filePathString)) {
            Debug.Log("file not found");
            // The key is removed and the list saved even without a file, so stale entries still
            // leave the list.
            Singleton.userStoryList.Remove(fn);
            Singleton.saveUserStoryFunction();
            return false;
        } else {
            File.Delete(filePathString);
            Singleton.userStoryList.Remove(fn);
            Singleton.saveUserStoryFunction();
            return true;
        }
    }
    /// <summary>
    /// Fills the localized share text with the title, " by " plus the author name, the hashtag and
    /// a link built from the story key, then passes the text to SocialConnector.Share.
    /// </summary>
    public void shareButtonCallback(GameObject go)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("click_1");
        Singleton.StoryClass storyClass = JsonUtility.FromJson<Singleton.StoryClass>(loadFileFunction(go.name));
        string shareUrlString = "http://app.story-share.example/cat/?" + go.name;
        string finStr = string.Format(ScriptLocalization.Get("ui/story/info_share"), storyClass.title, " by " + storyClass.name, ScriptLocalization.Get("ui/common/hashtag_story"), shareUrlString);
        SocialConnector.SocialConnector.Share(finStr); 
    }

    /// <summary>
    /// Opens a web search for the localized hashtag. EscapeURL encodes symbols such as '#' so they
    /// survive in the query.
    /// </summary>
    public void searchButtonCallback()
    {
        Application.OpenURL("https://twitter.com/search?src=typd&q=" + WWW.EscapeURL(ScriptLocalization.Get("ui/common/hashtag_story")));
    }

    /// <summary>
    /// Opens a fixed external page in the system browser.
    /// </summary>
    public void officialButtonCallback()
    {
        Application.OpenURL("https://social.example/official-account");
    }
}
