/*
 * Lists bottle messages saved as JSON files under the persistent data path, shows a chosen one
 * page by page with an optional translation, and lets the player delete bottles or write and send
 * a new one. Sending runs through three panels in order: a paged composer that keeps its pages in
 * draftStringList, a present picker built from the shared fish inventory, and an upload that
 * charges the posting cost only after the server confirms. State is shared through Singleton
 * (bottle list, fish counts, player name, open and sent flags) and through ObscuredPrefs, which
 * holds the unsent draft as pages joined by "[page]". When Singleton.openBottleBool is set, the
 * scene opens straight into the first bottle, and leaving it shows a present reveal instead of the
 * list. deleteBool makes thumbnail taps and the shared yes/no window act on deletion instead of
 * reading or saving a draft.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;
using I2.Loc;

using System.Linq;
using System;
using System.IO;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class UI_bottle : MonoBehaviour
{
    public AudioListener cameraAudioListener;
    public GameObject contentsLoadPanelGameObject, loadingPanelGameObject, windowPanelGameObject;
    public GameObject contentsGameObject, contentsPresentGameObject, infoPanelGameObject, scrollViewGameObject, headerSetGameObject, sendButtonGameObject, backgroundImageGameObject;
    private int headerPercentInt, selectFishPriceInt, selectFishBuyNumberInt = 1;
    private string shopModeString = "buy";

    /// <summary>
    /// Bottle thumbnail tapped last. Its name is the bottle's file key, which reading, translating,
    /// the present reveal and deletion all pass to loadFileFunction or deleteFileFunction.
    /// </summary>
    public GameObject selectThumbnailGameObject;

    public InputField keyboardInputField;
    public Text keyboardText, keyboardDummyText;

    public GameObject sendPanelGameObject;
    public Button sendPanelNextButton;

    public GameObject presentScrollViewGameObject, presentHeaderSetGameObject, presentPostButtonGameObject, presentMoneySetGameObject;
    public GameObject selectPresentThumbnailGameObject;
    /// <summary>
    /// Posting cost, taken from the "fish" entry of Singleton.haveFishDictionary.
    /// presentPostButtonCallback checks it, the post button shows it, and setBottleRequest deducts
    /// it after a confirmed upload.
    /// </summary>
    int needPostMoneyInt = 30;
    private bool priceErrorBool, numberErrorBool;

    /// <summary>
    /// draftIdInt is the composer page being edited. draftMaxPageInt is the last allowed page
    /// index, so 19 allows 20 pages: the counter reads "1/20" to "20/20", and received messages are
    /// cut to the same 20 pages.
    /// </summary>
    int draftIdInt, draftMaxPageInt = 19;
    /// <summary>
    /// Index into messageStringList, the pages of the opened bottle split on "[page]". next/prev
    /// navigation bounds come from this list in both display modes.
    /// </summary>
    int messageIdInt;
    List<string> messageStringList;

    /// <summary>
    /// Either "default" or "translate". changeMessageTextFunction reads it to choose between the
    /// original pages and messageTranslateStringList.
    /// </summary>
    string textModeString = "default";
    /// <summary>
    /// Pages of the translated text, split on the eight-newline marker that translateButtonCallback
    /// put in place of "[page]".
    /// </summary>
    List<string> messageTranslateStringList;
    /// <summary>
    /// Composer pages. It may hold empty pages, which returnMessageString leaves out when it builds
    /// the saved or sent text.
    /// </summary>
    List<string> draftStringList;

    /// <summary>
    /// Set once a translation has arrived for the open bottle, so later toggles reuse
    /// messageTranslateStringList instead of requesting it again. Reset each time a bottle is
    /// opened.
    /// </summary>
    bool translatedBool;
    /// <summary>
    /// Last composer text that fit the height limit. OnValueChange puts it back when an edit makes
    /// the text too tall.
    /// </summary>
    string oldSendTextString = string.Empty;

    public GameObject presentWindowPanel;
    /// <summary>
    /// Delete mode. deleteButtonCallback sets it and cancelButtonCallback clears it. It decides
    /// what thumbnailButtonCallback and the shared yes/no callbacks do.
    /// </summary>
    private bool deleteBool;

    void Awake()
    {
        // In open mode the camera's audio listener is switched off and no banner is shown. In both
        // modes a "Scene" analytics event records which mode the scene started in.
        if (Singleton.openBottleBool)
        {
            cameraAudioListener.enabled = false;
            Analytics.CustomEvent("Scene", new Dictionary<string, object>
        {
                {"scene", "UI_bottle"},
                {"mode", "open"}
            });
        }
        else
        {
            AdmobManager.Instance.BannerShow(false);
            Analytics.CustomEvent("Scene", new Dictionary<string, object>
        {
                {"scene", "UI_bottle"},
                {"mode", "normal"}
            });
        }
    }

    /// <summary>
    /// Hides the banner whenever this object is destroyed, whether the scene is replaced or
    /// unloaded.
    /// </summary>
    void OnDestroy()
    {
        AdmobManager.Instance.BannerHide();
    }


    /// <summary>
    /// Reads the bottle JSON for a key as UTF-8. It returns one of three things: the file text, the
    /// literal "ERROR" when reading throws, or the JSON of a default BottleClass when no file
    /// exists. A missing file therefore parses as an empty bottle. Only translateButtonCallback
    /// checks for "ERROR"; the other callers pass the result straight to JsonUtility.FromJson.
    /// </summary>
    string loadFileFunction(string fileName = "")
    {
        Debug.Log(fileName);
        string json;

        string filePath = Application.persistentDataPath + "/bottle/" + fileName + ".json";


        if (File.Exists(filePath))
        {
            FileInfo info = new FileInfo(filePath);

            try
            {
                using (StreamReader sr = new StreamReader(info.OpenRead(), System.Text.Encoding.UTF8))
                {
                    json = sr.ReadToEnd();
                }

                return json;
            }
            catch (System.Exception)
            {
                return "ERROR";
            }
        }
        else
        {
            // With no file on disk, callers get a default-constructed BottleClass as JSON, so
            // FromJson still yields an object.
            return JsonUtility.ToJson(new Singleton.BottleClass());
        }
    }

    /// <summary>
    /// Removes the key from Singleton.bottleList and saves the list whether or not the file
    /// existed. The return value only says whether a file was actually deleted.
    /// </summary>
    bool deleteFileFunction(string fileName = "")
    {
        string filePath = Application.persistentDataPath + "/bottle/" + fileName + ".json";

        // A missing file still drops its key, so the list cannot keep pointing at a file that no
        // longer exists.
        if (!File.Exists(filePath))
        {
            Debug.Log("file not found");
            Singleton.bottleList.Remove(fileName);
            Singleton.saveBottleFunction();
            return false;
        }

        File.Delete(filePath);

        Singleton.bottleList.Remove(fileName);
        Singleton.saveBottleFunction();

        return true;
    }

    void Start()
    {
        initButtonFunction();

    }

    /// <summary>
    /// Coroutine that uploads the composed message, with the player's language, name and chosen
    /// present, as BottleClass JSON in a form with mode "save" and key "bottle". It succeeds only
    /// when there is no transport error and the body is exactly "OK". Any other outcome goes to
    /// setBottleError, which keeps the draft and charges nothing. On success it deducts the cost
    /// and the present, clears the draft, counts the bottle, sets Singleton.sendBottleBool and
    /// fades to IndexScene.
    /// </summary>
    IEnumerator setBottleRequest()
    {
        Singleton.BottleClass newFile = new Singleton.BottleClass();
        newFile.language = LocalizationManager.CurrentLanguageCode;
        newFile.name = Singleton.playerNameString;
        // The present key is the selected picker thumbnail's name, which
        // addPresentThumbnailFunction sets to the inventory key. It is "fish" unless the player
        // picked something else.
        newFile.fish = selectPresentThumbnailGameObject.name;
        newFile.text = returnMessageString();

        string url = "https://api.bottle-game.example/api/soc/index.php";

        WWWForm form = new WWWForm();
        form.AddField("mode", "save");
        form.AddField("key", "bottle");
        form.AddField("json", JsonUtility.ToJson(newFile));

        using (WWW www = new WWW(url, form))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                setBottleError(www.error);
                yield break;
            }

            // Any body other than "OK", such as a server message, counts as a failure and is shown
            // to the player as the error text.
            if (www.text != "OK")
            {
                setBottleError(www.text);
                yield break;
            }

            loadingPanelGameObject.SetActive(false);

            // Charged only after the server confirmed. presentPostButtonCallback already checked
            // the balance, so with a cost of 30 a balance of 100 becomes 70.
            Singleton.haveFishDictionary["fish"] -= needPostMoneyInt;

            // "fish" is the currency entry itself. Picking it as the present costs only the
            // posting fee, while any other item also loses one from its count.
            if (selectPresentThumbnailGameObject.name != "fish")
            {
                Singleton.haveFishDictionary[selectPresentThumbnailGameObject.name] -= 1;
            }
            Singleton.saveHaveFishFunction();

            // The draft is cleared because it was sent. The error path instead stores it, so a
            // retry starts from the same text.
            ObscuredPrefs.SetString("draftMessageString", string.Empty);
            ObscuredPrefs.Save();

            // Running count of bottles sent, read and incremented in ObscuredPrefs.
            ObscuredPrefs.SetInt("makeBottleInt", ObscuredPrefs.GetInt("makeBottleInt") + 1);
            ObscuredPrefs.Save();

            Singleton.sendBottleBool = true;

            contentsLoadPanelGameObject.SetActive(true);
            FadeManager.Instance.LoadAsyncLevel("IndexScene");
            contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeInFunction();
        }
    }

    /// <summary>
    /// Fills the localized share template with the present name currently shown in the reveal
    /// window, the hashtag string and the share URL string, then opens the native share sheet.
    /// </summary>
    public void getPresentShareButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1",false);

        string str = string.Format(ScriptLocalization.Get("ui/bottle/present_share"),
            presentWindowPanel.transform.Find("window").Find("subText").GetComponent<Text>().text,
            ScriptLocalization.Get("ui/common/hashtag"),
            ScriptLocalization.Get("info/share_url"));

        SocialConnector.SocialConnector.Share(str);
    }

    /// <summary>
    /// Leaves the present reveal by unloading the UI_bottle scene itself instead of loading
    /// IndexScene, then shows an interstitial ad.
    /// </summary>
    public void getPresentOkButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false); SceneManager.UnloadScene("UI_bottle");

        AdmobManager.Instance.InterstitialShow();
    }


    /// <summary>
    /// Stores returnMessageString() as the draft before showing anything, then shows the shared
    /// window in its single-OK layout. "not found", or any text containing "404 Not Found", selects
    /// the maintenance message; any other error uses the generic one. The raw error is appended in
    /// brackets. It also hides the loading panel that the caller showed.
    /// </summary>
    void setBottleError(string error = "")
    {
        ObscuredPrefs.SetString("draftMessageString", returnMessageString());
        ObscuredPrefs.Save();

        windowPanelGameObject.transform.Find("window").Find("buttonPanel").gameObject.SetActive(false);
        windowPanelGameObject.transform.Find("window").Find("okButton").gameObject.SetActive(true);
        windowPanelGameObject.SetActive(true);

        // Example: "HTTP/1.1 404 Not Found" matches through IndexOf and shows the maintenance text
        // followed by "[HTTP/1.1 404 Not Found]".
        if(error== "not found" || error.IndexOf("404 Not Found") > -1)
        {
            windowPanelGameObject.transform.Find("window").Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/error/make_mente")+"\n["+error+"]";
        }
        else
        {
            windowPanelGameObject.transform.Find("window").Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/error/make") + "\n[" + error + "]";
        }

        loadingPanelGameObject.SetActive(false);

        Singleton.openWindowAnimationFunction(windowPanelGameObject.transform.Find("window").gameObject);
    }

    public void setBottleErrorCloseButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false); windowPanelGameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the shared window in its two-button layout. Its yes and no buttons call
    /// sendPrevSaveYesButtonCallback and sendPrevSaveNoButtonCallback, which use deleteBool to tell
    /// a delete confirmation from a save-draft question.
    /// </summary>
    void openWindow(string str = "")
    {
        windowPanelGameObject.transform.Find("window").Find("buttonPanel").gameObject.SetActive(true);
        windowPanelGameObject.transform.Find("window").Find("okButton").gameObject.SetActive(false);
        windowPanelGameObject.SetActive(true);

        windowPanelGameObject.transform.Find("window").Find("Text").GetComponent<Text>().text = str;

        Singleton.openWindowAnimationFunction(windowPanelGameObject.transform.Find("window").gameObject);
    }

    void Update()
    {
    }

    /// <summary>
    /// Back action with three outcomes. While a bottle is open in open mode it slides the paper
    /// away and reveals the bottle's present. While a bottle is open in normal mode it returns to
    /// the list. On the list it fades back to IndexScene. nextTextButtonCallback also calls it
    /// after the last page.
    /// </summary>
    public void prevButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        if (infoPanelGameObject.activeSelf)
        {
            if (Singleton.openBottleBool)
            {
                // y 280 is the same off-screen position that changeMessageFunction slides the
                // paper to between pages.
                iTween.MoveTo(infoPanelGameObject.transform.Find("infoPanel").gameObject, iTween.Hash(
                            "y", 280,
                           "easeType", "easeInQuad",
                           "delay", 0f,
                           "time", 0.3f,
                           "isLocal", true
                       ));

                Debug.Log(selectThumbnailGameObject.name);

                string json = loadFileFunction(selectThumbnailGameObject.name);
                Singleton.BottleClass bottleClass = JsonUtility.FromJson<Singleton.BottleClass>(json);
                string fishKeyString = bottleClass.fish;

                presentWindowPanel.SetActive(true);
                // Only the present's name and image are shown in this reveal; the icon and the
                // count stay hidden.
                presentWindowPanel.transform.Find("window").Find("fishIconImage").gameObject.SetActive(false);
                presentWindowPanel.transform.Find("window").Find("numberTextMesh").gameObject.SetActive(false);
                presentWindowPanel.transform.Find("window").Find("subText").GetComponent<Text>().text = ScriptLocalization.Get("fish/name/" + fishKeyString);
                presentWindowPanel.transform.Find("window").Find("Image").GetComponent<SVGImage>().vectorGraphics = (SVGAsset)Resources.Load("SVG/fish/" + fishKeyString);
                Singleton.openWindowAnimationFunction(presentWindowPanel.transform.Find("window").gameObject);

                // iTween RotateBy counts in full turns, so z -1 over 10 seconds with a loop spins
                // the rays one turn every 10 seconds without end.
                iTween.RotateBy(presentWindowPanel.transform.Find("window").Find("housyaImage").gameObject, iTween.Hash(
                            "z", -1f,
                           "easeType", "linear",
                           "delay", 0f,
                           "time", 10f,
                           "isLocal", true,
                        "loopType","loop"
                       ));

                AudioManager
        .Instance.PlaySE("levelup", false);
            }
            else
            {
                // Restores everything thumbnailButtonCallback hid when it opened the bottle.
                scrollViewGameObject.SetActive(true);
                infoPanelGameObject.SetActive(false);
                headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/bottle/title_bottle");
                sendButtonGameObject.SetActive(true);
                headerSetGameObject.SetActive(true);
                backgroundImageGameObject.SetActive(true);
            }
        }
        else
        {
            // The banner is hidden first because the scene is being replaced.
            AdmobManager.Instance.BannerHide();
            contentsLoadPanelGameObject.SetActive(true);
            FadeManager.Instance.LoadAsyncLevel("IndexScene");
            contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeInFunction();
        }
    }

    /// <summary>
    /// Switches the open bottle between original and translated text. The first switch for a bottle
    /// requests a translation from the bottle's language to the current one and waits for
    /// OnTranslationReady. Later switches reuse the cached pages. Either way the reader restarts at
    /// page 0.
    /// </summary>
    public void translateButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        if (textModeString == "default")
        {
            string json = loadFileFunction(selectThumbnailGameObject.name);

            if (json == "ERROR")
            {
                setBottleError("ERROR_LoadFile");
                return;
            }

            Singleton.BottleClass bottleClass = JsonUtility.FromJson<Singleton.BottleClass>(json);

            // A cached translation is shown directly, so the service is called at most once per
            // opened bottle.
            if (translatedBool)
            {
                textModeString = "translate";
                messageIdInt = 0;
                changeMessageFunction();
            }
            else
            {
                loadingPanelGameObject.SetActive(true);
                // "[page]" becomes eight newlines so the page breaks survive translation as plain
                // text. OnTranslationReady splits on the same run. textModeString changes only
                // when the result arrives.
                string outputStr = bottleClass.text.Replace("[page]", "\n\n\n\n\n\n\n\n");
                GoogleTranslation.Translate(outputStr, bottleClass.language, LocalizationManager.CurrentLanguageCode, OnTranslationReady);
            }

            // The button label names the language the next tap switches to. While the translation
            // is shown, that is the bottle's own language.
            infoPanelGameObject.transform.Find("translateButton").Find("TextMesh").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetLanguageFromCode(bottleClass.language, true);
        }
        else
        {
            // Going back to the original needs no loading. The label switches back to the current
            // language.
            textModeString = "default";
            messageIdInt = 0;
            changeMessageFunction();

            infoPanelGameObject.transform.Find("translateButton").Find("TextMesh").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetLanguageFromCode(LocalizationManager.CurrentLanguageCode, true);
        }
    }

    /// <summary>
    /// Enters delete mode. The header shows a delete title, prev and delete are swapped for cancel,
    /// send is hidden, and the header turns red-orange (252, 81, 29). Thumbnail taps then ask for
    /// confirmation instead of opening the bottle.
    /// </summary>
    public void deleteButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/bottle/title_delete");
        headerSetGameObject.transform.Find("prevButton").gameObject.SetActive(false);
        headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(false);
        headerSetGameObject.transform.Find("cancelButton").gameObject.SetActive(true);
        sendButtonGameObject.SetActive(false);
        headerSetGameObject.transform.GetComponent<Image>().color = new Color(252f / 255f, 81f / 255f, 29f / 255f, 255f / 255f);

        deleteBool = true;
    }

    /// <summary>
    /// Leaves delete mode, closes the shared window and restores the normal header in blue (104,
    /// 166, 188). sendPrevSaveYesButtonCallback also calls it after the last bottle is deleted.
    /// </summary>
    public void cancelButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        windowPanelGameObject.SetActive(false);
        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/bottle/title_bottle");
        headerSetGameObject.transform.Find("prevButton").gameObject.SetActive(true);
        headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(true);
        headerSetGameObject.transform.Find("cancelButton").gameObject.SetActive(false);
        sendButtonGameObject.SetActive(true);
        headerSetGameObject.transform.GetComponent<Image>().color = new Color(104f / 255f, 166f / 255f, 188f / 255f, 255f / 255f);

        deleteBool = false;
    }

    /// <summary>
    /// Empties the clipboard through both Unity's systemCopyBuffer and UniClipboard, both when the
    /// app pauses and when it resumes.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {//ポーズされた
            GUIUtility.systemCopyBuffer = string.Empty;
            UniClipboard.SetText(string.Empty);
        }
        else
        {//ポーズから戻った時の処理

            GUIUtility.systemCopyBuffer = string.Empty;
            UniClipboard.SetText(string.Empty);
        }
    }

    /// <summary>
    /// Opens the composer in place of the list and hides the banner. The draft from ObscuredPrefs
    /// is split on "[page]" into pages; an empty draft gives one empty page with Next disabled. For
    /// example, "Hi[page]Bye" restores as ["Hi", "Bye"] with "1/20" shown.
    /// </summary>
    public void sendButtonCallback()
    {
        AdmobManager.Instance.BannerHide();


        AudioManager
        .Instance.PlaySE("click_1", false);

        sendPanelGameObject.SetActive(true);
        scrollViewGameObject.SetActive(false);
        sendButtonGameObject.SetActive(false);
        headerSetGameObject.SetActive(false);

        // The composer always reopens on the first page.
        draftIdInt = 0;

        draftStringList = new List<string>();

        // Saved drafts come from returnMessageString, so they hold no empty pages and restore
        // without gaps.
        string messageStr = ObscuredPrefs.GetString("draftMessageString");
        if (messageStr == string.Empty)
        {
            draftStringList.Add(string.Empty);
            sendPanelNextButton.interactable = false;

        }
        else
        {
            draftStringList.AddRange(messageStr.Split(new string[] { "[page]" }, System.StringSplitOptions.None));
            sendPanelNextButton.interactable = true;
        }

        sendChangePostMessageFunction();

        textFocusFunction();

        // Each end of editing runs textFocusFunction again. sendNextButtonCallback and
        // sendPrevButtonCallback remove these listeners when the composer is left.
        keyboardInputField.onEndEdit.AddListener((text) =>
        {
            textFocusFunction();
        }
        );


        keyboardInputField.ActivateInputField();
    }

    /// <summary>
    /// Starts a one-frame delay that then moves the caret to the end of the input field, and
    /// empties the clipboard through both APIs.
    /// </summary>
    void textFocusFunction()
    {
        StartCoroutine(DelayMethod(1, () =>
        {
            Debug.Log("Delay call");
        }));

        GUIUtility.systemCopyBuffer = string.Empty;
        UniClipboard.SetText(string.Empty);
    }

    /// <summary>
    /// Waits delayFrameCount frames by yielding null once per frame, then moves the input caret to
    /// the end of the text.
    /// </summary>
    IEnumerator DelayMethod(int delayFrameCount, Action action)
    {
        for (int i = 0; i < delayFrameCount; i++)
        {
            yield return null;   // 1フレーム、処理を止める
        }

        keyboardInputField.MoveTextEnd(false); // shift選択による選択状態の時は
                                               // true を渡す
    }

    /// <summary>
    /// Copies the text into a hidden dummy Text so its rendered height can be measured. It then
    /// keeps the page within the height limit, writes the current page into draftStringList and
    /// enables Next when any page has text.
    /// </summary>
    public void OnValueChange(string txt)
    {

        keyboardDummyText.text = txt;

        // Above 110 units of preferred height the edit is rejected and the last text that fit is
        // restored. Otherwise the new text becomes that fallback.
        if (keyboardDummyText.preferredHeight > 110)
        {

            keyboardInputField.text = oldSendTextString;
        }
        else
        {
            oldSendTextString = txt;
        }

        // Stores the field's text after any revert, so the stored page never exceeds the limit.
        draftStringList[draftIdInt] = keyboardInputField.text;

        string draftStr = string.Empty;
        for (int i = 0; i < draftStringList.Count; i++)
        {
            if (draftStringList[i] != string.Empty)
            {
                draftStr += draftStringList[i];
            }
        }

        // Example: pages ["", "abc"] while page 0 is empty give draftStr "abc", so Next stays
        // enabled. Only when every page is empty is it disabled.
        if (txt != string.Empty || draftStr != string.Empty)
        {
            sendPanelNextButton.interactable = true;
        }
        else
        {
            sendPanelNextButton.interactable = false;
        }
    }

    /// <summary>
    /// An empty page cannot be left forward. The player hears the bad sound and the arrow image
    /// shakes. Otherwise the page is committed and the index moves up, capped at draftMaxPageInt.
    /// </summary>
    public void sendNextPageButtonCallback()
    {
        if (keyboardInputField.text == string.Empty)
        {
            AudioManager
        .Instance.PlaySE("bad", false);

            GameObject banGameObject = sendPanelGameObject.transform.Find("messagePanel").Find("nextPageButton").Find("Image").gameObject;

            // Four chained tweens starting at 0, 0.1, 0.2 and 0.3 seconds widen the image to 1.2
            // and back twice.
            iTween.ScaleTo(banGameObject, iTween.Hash(
               "x", 1.2f,
               "easeType", "easeOutQuad",
               "delay", 0.0f,
               "time", 0.1f,
               "isLocal", true
           ));

            iTween.ScaleTo(banGameObject, iTween.Hash(
                       "x", 1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.1f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            iTween.ScaleTo(banGameObject, iTween.Hash(
                       "x", 1.2f,
                       "easeType", "easeOutQuad",
                       "delay", 0.2f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            iTween.ScaleTo(banGameObject, iTween.Hash(
                       "x", 1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.3f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            return;
        }


        AudioManager
.Instance.PlaySE("click_1", false);

        // Commits the edited text before the index changes, otherwise it would be lost when
        // sendChangePostMessageFunction loads the next page.
        draftStringList[draftIdInt] = keyboardInputField.text;

        draftIdInt++;
        // Cap at the last page: from index 19 the increment gives 20, which is set back to 19.
        if (draftMaxPageInt <= draftIdInt)
        {
            draftIdInt = draftMaxPageInt;
        }

        sendChangePostMessageFunction();

    }

    /// <summary>
    /// Commits the current page and steps back one page, stopping at 0.
    /// </summary>
    public void sendPrevPageButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        draftStringList[draftIdInt] = keyboardInputField.text;

        draftIdInt--;
        if (draftIdInt < 0)
        {
            draftIdInt = 0;
        }

        sendChangePostMessageFunction();
    }

    /// <summary>
    /// Makes sure draftStringList has an entry at draftIdInt, loads that page into the field,
    /// updates the "n/20" counter and hides prev on the first page and next on the last.
    /// </summary>
    void sendChangePostMessageFunction()
    {
        // The index moves by one per call, so appending a single empty page is enough. Example:
        // with 2 pages and draftIdInt 2, 1 < 2 appends a third page.
        if (draftStringList.Count - 1 < draftIdInt)
        {
            draftStringList.Add(string.Empty);
        }

        keyboardInputField.text = draftStringList[draftIdInt];
        // Shown one-based: index 0 of max index 19 reads "1/20".
        sendPanelGameObject.transform.Find("messagePanel").Find("pageNumberTextMesh").GetComponent<TextMeshProUGUI>().text = (draftIdInt + 1) + "/" + (draftMaxPageInt + 1);

        if (draftIdInt == 0)
        {
            sendPanelGameObject.transform.Find("messagePanel").Find("prevPageButton").gameObject.SetActive(false);
        }
        else
        {
            sendPanelGameObject.transform.Find("messagePanel").Find("prevPageButton").gameObject.SetActive(true);
        }


        if (draftIdInt == draftMaxPageInt)
        {
            sendPanelGameObject.transform.Find("messagePanel").Find("nextPageButton").gameObject.SetActive(false);
        }
        else
        {
            sendPanelGameObject.transform.Find("messagePanel").Find("nextPageButton").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Commits the current page, detaches the editing listeners and deactivates the keyboard, then
    /// switches to the present picker with the posting price on its button. The picker is rebuilt
    /// each time, so its selection goes back to the "fish" default.
    /// </summary>
    public void sendNextButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        draftStringList[draftIdInt] = keyboardInputField.text;

        // Removes the onEndEdit listeners added in sendButtonCallback or
        // presentPrevButtonCallback, so ending edits no longer refocuses the field.
        keyboardInputField.onEndEdit.RemoveAllListeners();
        keyboardInputField.DeactivateInputField();

        sendPanelGameObject.SetActive(false);
        presentHeaderSetGameObject.SetActive(true);
        presentMoneySetGameObject.SetActive(true);
        presentPostButtonGameObject.SetActive(true);
        presentScrollViewGameObject.SetActive(true);

        presentPostButtonGameObject.transform.Find("priceTextMesh").GetComponent<TextMeshProUGUI>().text = needPostMoneyInt.ToString();


        presentInitPageFunction();
    }

    /// <summary>
    /// Joins the non-empty pages with "[page]". Any "[page]" or "[id]" typed by the player is
    /// stripped first so it cannot create extra page breaks. Empty pages are left out of the output
    /// only, so draftStringList still matches draftIdInt when the player returns to the composer.
    /// </summary>
    string returnMessageString()
    {
        string outputString = string.Empty;

        List<string> pageStringList = draftStringList.FindAll((s) => s != string.Empty);

        for (int i = 0; i < pageStringList.Count; i++)
        {
            outputString += pageStringList[i].Replace("[page]", string.Empty).Replace("[id]", string.Empty);

            // Separators go only between the kept pages: ["a", "", "b"] filters to ["a", "b"] and
            // gives "a[page]b". An all-empty draft gives an empty string.
            if (i != (pageStringList.Count) - 1 && pageStringList.Count != 0)
            {
                outputString += "[page]";
            }
        }

        return outputString;
    }

    /// <summary>
    /// Leaves the composer toward the list. It commits the page and detaches the listeners first,
    /// then asks whether to keep a non-empty draft, or closes at once when there is nothing to
    /// keep.
    /// </summary>
    public void sendPrevButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        draftStringList[draftIdInt] = keyboardInputField.text;

        keyboardInputField.onEndEdit.RemoveAllListeners();
        keyboardInputField.DeactivateInputField();

        // The yes/no answer goes to sendPrevSaveYesButtonCallback or sendPrevSaveNoButtonCallback.
        // deleteBool is false here, so those callbacks treat it as the draft question.
        if (returnMessageString() != string.Empty)
        {
            openWindow(ScriptLocalization.Get("ui/bottle/info_draft"));

        }
        else
        {
            sendPrevSaveCloseButtonCallback();
        }
    }

    /// <summary>
    /// Shared yes button. In delete mode it deletes the selected bottle's file and list entry,
    /// removes its thumbnail and resizes the grid. Otherwise it saves the draft and closes the
    /// composer.
    /// </summary>
    public void sendPrevSaveYesButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        if (deleteBool)
        {
            deleteFileFunction(selectThumbnailGameObject.name);

            Destroy(selectThumbnailGameObject);

            // Grid height is 10 plus 108 per row of four, taken from bottleList because Destroy
            // only takes effect at the end of the frame. Five bottles give ceil(1.25) = 2 rows,
            // which is 226.
            contentsGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(408, 10 + (108 * Mathf.CeilToInt((Singleton.bottleList.Count / 4f))));

            windowPanelGameObject.SetActive(false);

            if (Singleton.bottleList.Count > 0)
            {
                scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(false);
            }
            else
            {
                // With nothing left, delete mode ends. The delete button that cancelButtonCallback
                // just re-enabled is hidden again because there is nothing to delete.
                cancelButtonCallback();

                headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(false);
                scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(true);
            }
        }
        else
        {
            ObscuredPrefs.SetString("draftMessageString", returnMessageString());
            ObscuredPrefs.Save();

            sendPrevSaveCloseButtonCallback();
        }

    }

    /// <summary>
    /// Shared no button. In delete mode it only closes the window and stays in delete mode.
    /// Otherwise it discards the draft by saving an empty string and closes the composer.
    /// </summary>
    public void sendPrevSaveNoButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        if (deleteBool)
        {
            windowPanelGameObject.SetActive(false);
        }
        else
        {
            ObscuredPrefs.SetString("draftMessageString", string.Empty);
            ObscuredPrefs.Save();

            sendPrevSaveCloseButtonCallback();
        }
    }

    /// <summary>
    /// Returns from the composer to the list, closing the shared window too.
    /// </summary>
    public void sendPrevSaveCloseButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        // Brings back the banner that sendButtonCallback hid.
        AdmobManager.Instance.BannerShow(false); 

        windowPanelGameObject.SetActive(false);
        sendPanelGameObject.SetActive(false);
        scrollViewGameObject.SetActive(true);
        sendButtonGameObject.SetActive(true);
        headerSetGameObject.SetActive(true);
    }


    /// <summary>
    /// Rebuilds the present picker. It takes every owned item (count above 0) plus the "fish" entry
    /// at any count, leaves out items whose parameters mark them notForSale, and adds thumbnails
    /// grouped by type in a fixed order. Parameters are read by parsing the localization term
    /// "fish/param/&lt;key&gt;" as FishClass JSON. Content height follows the number of thumbnails
    /// added.
    /// </summary>
    void presentInitPageFunction()
    {

        foreach (Transform n in contentsPresentGameObject.transform) //子要素をすべて取得
        {
            GameObject.Destroy(n.gameObject);
        }

        Dictionary<string, int> presentFishDictionary = new Dictionary<string, int>();

        foreach (KeyValuePair<string, ObscuredLong> pair in Singleton.haveFishDictionary)
        {
            Singleton.FishClass fishClass = JsonUtility.FromJson<Singleton.FishClass>(ScriptLocalization.Get("fish/param/" + pair.Key));
            // "fish" is taken even at a count of zero, so it can remain a choice when nothing else
            // is owned.
            if (pair.Value > 0 || pair.Key == "fish")
            {
                // notForSale equal to 1 keeps an item out of the picker.
                if (fishClass.notForSale != 1)
                {
                    presentFishDictionary.Add(pair.Key, fishClass.rare);
                }
            }

        }

        foreach (KeyValuePair<string, int> pair in presentFishDictionary)
        {
            System.Console.WriteLine(pair);
        }

        // Thumbnails are added type by type in this order. Within one type they follow the
        // dictionary's enumeration order. An item whose type is not listed here gets no thumbnail.
        List<string> orderList = new List<string>();
        orderList.Add("coin");
        orderList.Add("himono");
        orderList.Add("normal");
        orderList.Add("deep");
        orderList.Add("big");
        orderList.Add("fantasy");
        orderList.Add("shell");
        orderList.Add("other");

        int presentCountInt = 0;
        for (int o = 0; o < orderList.Count; o++)
        {
            foreach (KeyValuePair<string, int> pair in presentFishDictionary)
            {

                Singleton.FishClass fishClass = JsonUtility.FromJson<Singleton.FishClass>(ScriptLocalization.Get("fish/param/" + pair.Key));

                if (orderList[o] == fishClass.type)
                {

                    // Items without a localized name are skipped and not counted, so the height
                    // matches the thumbnails actually added.
                    if ((ScriptLocalization.Get("fish/name/" + pair.Key)) != string.Empty)
                    {
                        addPresentThumbnailFunction(pair.Key);
                        presentCountInt++;
                    }
                }
            }
        }

        // Same four-column grid formula: 9 presents give ceil(2.25) = 3 rows, which is 334.
        contentsPresentGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(408, 10 + (108 * Mathf.CeilToInt((presentCountInt / 4f))));

        presentHeaderSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/bottle/title_present");
    }

    /// <summary>
    /// Moves the check mark from the previous choice to the tapped thumbnail. The new choice
    /// becomes the present that setBottleRequest sends and deducts.
    /// </summary>
    public void presentThumbnailSelectButtonCallback(GameObject go)
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        selectPresentThumbnailGameObject.transform.Find("checkImage").gameObject.SetActive(false);
        go.transform.Find("checkImage").gameObject.SetActive(true);
        selectPresentThumbnailGameObject = go;
    }

    /// <summary>
    /// Goes back from the picker to the composer. draftStringList and draftIdInt are kept, so the
    /// player returns to the same page.
    /// </summary>
    public void presentPrevButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        sendPanelGameObject.SetActive(true);
        presentHeaderSetGameObject.SetActive(false);
        presentMoneySetGameObject.SetActive(false);
        presentPostButtonGameObject.SetActive(false);
        presentScrollViewGameObject.SetActive(false);

        textFocusFunction();

        // Re-adds the end-of-edit listener that sendNextButtonCallback removed.
        keyboardInputField.onEndEdit.AddListener((text) =>
        {
            textFocusFunction();
        }
        );
    }

    /// <summary>
    /// Checks the "fish" balance against the posting cost. When it is short, the post button and
    /// the money display shake by widening to 1.1 twice and nothing is sent. Otherwise the loading
    /// panel appears and setBottleRequest runs, and that coroutine hides the panel on success or
    /// error.
    /// </summary>
    public void presentPostButtonCallback()
    {
        AudioManager
        .Instance.PlaySE("click_1", false);

        // Example with a cost of 30: a balance of 29 shakes, and a balance of 30 is allowed and
        // drops to 0 after a confirmed send.
        if (Singleton.haveFishDictionary["fish"] < needPostMoneyInt)
        {
            iTween.ScaleTo(presentPostButtonGameObject, iTween.Hash(
                   "x", 1.1f,
                   "easeType", "easeOutQuad",
                   "delay", 0.0f,
                   "time", 0.1f,
                   "isLocal", true
               ));

            iTween.ScaleTo(presentPostButtonGameObject, iTween.Hash(
                       "x", 1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.1f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            iTween.ScaleTo(presentPostButtonGameObject, iTween.Hash(
                       "x", 1.1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.2f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            iTween.ScaleTo(presentPostButtonGameObject, iTween.Hash(
                       "x", 1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.3f,
                       "time", 0.1f,
                       "isLocal", true,
                       "oncompletetarget", gameObject,
                       "oncomplete", "errorShakeEndFunction"
                   ));

            iTween.ScaleTo(presentMoneySetGameObject, iTween.Hash(
               "x", 1.1f,
               "easeType", "easeOutQuad",
               "delay", 0.0f,
               "time", 0.1f,
               "isLocal", true
           ));

            iTween.ScaleTo(presentMoneySetGameObject, iTween.Hash(
                       "x", 1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.1f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            iTween.ScaleTo(presentMoneySetGameObject, iTween.Hash(
                       "x", 1.1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.2f,
                       "time", 0.1f,
                       "isLocal", true
                   ));

            iTween.ScaleTo(presentMoneySetGameObject, iTween.Hash(
                       "x", 1f,
                       "easeType", "easeOutQuad",
                       "delay", 0.3f,
                       "time", 0.1f,
                       "isLocal", true
                   ));
        }
        else
        {
            loadingPanelGameObject.SetActive(true);

            StartCoroutine(setBottleRequest());
        }
    }

    /// <summary>
    /// Moves to the next page of the open bottle. Past the last page the index is clamped and
    /// prevButtonCallback runs, which leads to the present reveal in open mode or back to the list
    /// otherwise.
    /// </summary>
    public void nextTextButtonCallback()
    {
        messageIdInt++;
        // Example: with 3 pages on index 2 the increment gives 3, and 3 >= 3 clamps to 2 and
        // leaves the bottle.
        if (messageStringList.Count <= messageIdInt)
        {
            messageIdInt = messageStringList.Count - 1;
            prevButtonCallback();
        }
        else
        {
            changeMessageFunction();
        }
    }

    /// <summary>
    /// Going below the first page only clamps the index, without redrawing.
    /// </summary>
    public void prevTextButtonCallback()
    {
        messageIdInt--;
        if (messageIdInt < 0)
        {
            messageIdInt = 0;
        }
        else
        {
            changeMessageFunction();
        }
    }


    /// <summary>
    /// Updates the page arrows from messageStringList bounds, then shows the page. Page 0 appears
    /// at once, while other pages wait for the current paper to slide off to y 280; iTween then
    /// calls changeMessageTextFunction by name.
    /// </summary>
    void changeMessageFunction()
    {


        if (messageIdInt == 0)
        {
            infoPanelGameObject.transform.Find("prevTextButton").gameObject.SetActive(false);
        }
        else
        {
            infoPanelGameObject.transform.Find("prevTextButton").gameObject.SetActive(true);
        }

        if (messageStringList.Count - 1 == messageIdInt)
        {
            infoPanelGameObject.transform.Find("nextTextButton").gameObject.SetActive(false);
        }
        else
        {
            infoPanelGameObject.transform.Find("nextTextButton").gameObject.SetActive(true);
        }


        // Opening a bottle and switching languages both reset to page 0, so they use the direct
        // path.
        if (messageIdInt == 0)
        {
            changeMessageTextFunction();
        }
        else
        {
            iTween.MoveTo(infoPanelGameObject.transform.Find("infoPanel").gameObject, iTween.Hash(
              "y", 280,
             "easeType", "easeInQuad",
             "delay", 0f,
             "time", 0.3f,
             "isLocal", true,
             "oncompletetarget", gameObject,
             "oncomplete", "changeMessageTextFunction"
           ));


        }
    }

    /// <summary>
    /// Drops the paper in from below with the paper sound and sets the text for messageIdInt from
    /// the list that textModeString selects.
    /// </summary>
    void changeMessageTextFunction()
    {

        AudioManager
        .Instance.PlaySE("paper", false);

        infoPanelGameObject.transform.Find("infoPanel").transform.localPosition = new Vector3(0f, -280f, 0f);
        // The int overload of Random.Range excludes its maximum, so each page gets a tilt of -5 to
        // 4 degrees.
        infoPanelGameObject.transform.Find("infoPanel").transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-5, 5));

        iTween.MoveTo(infoPanelGameObject.transform.Find("infoPanel").gameObject, iTween.Hash(
              "y", 0,
             "easeType", "easeOutQuad",
             "delay", 0f,
             "time", 0.3f,
             "isLocal", true
           ));

        if (textModeString == "default")
        {
            infoPanelGameObject.transform.Find("infoPanel").Find("infoText").GetComponent<Text>().text = messageStringList[messageIdInt];
        }
        else
        {
            // Translated pages are indexed by messageIdInt, while the next/prev bounds use
            // messageStringList. The two lists can differ in length (an error page, or the service
            // changing the newline runs), so pages past the translation show its last page.
            infoPanelGameObject.transform.Find("infoPanel").Find("infoText").GetComponent<Text>().text = messageTranslateStringList[Mathf.Min(messageIdInt, messageTranslateStringList.Count - 1)];
        }
    }


    /// <summary>
    /// Rebuilds the list of bottle thumbnails from Singleton.bottleList in list order and sizes the
    /// grid. In open mode it immediately opens the first bottle; otherwise it fades out the loading
    /// panel. It also sets up the empty-list state.
    /// </summary>
    public void initButtonFunction()
    {
        foreach (Transform n in contentsGameObject.transform) //子要素をすべて取得
        {
            GameObject.Destroy(n.gameObject);
        }

        for (int i = 0; i < Singleton.bottleList.Count; i++)
        {
            addThumbnailFunction(Singleton.bottleList[i]);
        }

        // Grid height: 10 plus 108 per row of four. Eight bottles give 2 rows, which is 226.
        contentsGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(408, 10 + (108 * Mathf.CeilToInt((Singleton.bottleList.Count / 4f))));

        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("ui/bottle/title_bottle");

        // In open mode the bottle is shown at once without the list background.
        if (Singleton.openBottleBool)
        {
            backgroundImageGameObject.SetActive(false);
            // Finding the thumbnail by child name works because addThumbnailFunction names each
            // thumbnail after its key. Index 0 is the bottle this mode opens.
            thumbnailButtonCallback(contentsGameObject.transform.Find(Singleton.bottleList[0]).gameObject);
        }
        else
        {
            contentsLoadPanelGameObject.SetActive(true);
            contentsLoadPanelGameObject.GetComponent<AwaBackground>().fadeOutFunction();
        }

        if (Singleton.bottleList.Count > 0)
        {
            scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(false);
        }
        else
        {
            headerSetGameObject.transform.Find("deleteButton").gameObject.SetActive(false);
            scrollViewGameObject.transform.Find("emptyText").gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Receives the translated text and shows it in translate mode from page 0. The result is
    /// cached by setting translatedBool, so translateButtonCallback will not request it again for
    /// this bottle.
    /// </summary>
    public void OnTranslationReady(string result)
    {
        loadingPanelGameObject.SetActive(false);
        Debug.Log(result);
        translatedBool = true;

        textModeString = "translate";

        messageIdInt = 0;

        messageTranslateStringList = new List<string>();

        // A result containing "<!DOCTYPE" is treated as an HTML error page and replaced by one
        // localized error page.
        if (result.IndexOf("<!DOCTYPE") > -1)
        {
            messageTranslateStringList.Add(ScriptLocalization.Get("ui/error/translate"));
        }
        else
        {
            // Splits on the marker that translateButtonCallback inserted: "Hello" plus eight
            // newlines plus "Bye" gives ["Hello", "Bye"].
            messageTranslateStringList.AddRange(result.Split(new string[] { "\n\n\n\n\n\n\n\n" }, System.StringSplitOptions.None));
        }

        changeMessageFunction();
    }



    /// <summary>
    /// Handles a tap on a list thumbnail. In delete mode it only asks for confirmation. Otherwise
    /// it loads the bottle, resets the translation state, splits the text into at most 20 pages,
    /// shows the first one, and hides the list, header and send button.
    /// </summary>
    void thumbnailButtonCallback(GameObject go)
    {

        selectThumbnailGameObject = go;

        // The tapped bottle is already recorded above, so sendPrevSaveYesButtonCallback knows
        // which one to delete.
        if (deleteBool)
        {
            AudioManager
        .Instance.PlaySE("click_1", false);

            openWindow(ScriptLocalization.Get("ui/bottle/info_delete"));
            return;
        }

        scrollViewGameObject.SetActive(false);
        infoPanelGameObject.SetActive(true);

        string json = loadFileFunction(go.name);
        Singleton.BottleClass bottleClass = JsonUtility.FromJson<Singleton.BottleClass>(json);

        translatedBool = false;
        textModeString = "default";

        messageIdInt = 0;

        messageStringList = new List<string>();
        messageStringList.AddRange(bottleClass.text.Split(new string[] { "[page]" }, System.StringSplitOptions.None));

        // Cuts the page list to draftMaxPageInt + 1 pages: 25 pages give RemoveRange(20, 5),
        // leaving 20.
        if (messageStringList.Count > draftMaxPageInt + 1)
        {
            messageStringList.RemoveRange(draftMaxPageInt + 1, messageStringList.Count - (draftMaxPageInt + 1));
        }

        changeMessageFunction();

        // The header uses the key's part before the first '_' split on '-', joining its first two
        // fields with "/". A key "a-b-c_x" shows "a/b".
        string[] dateStrArray = go.name.Split('_')[0].Split('-');

        headerSetGameObject.transform.Find("Text").GetComponent<Text>().text = dateStrArray[0] + "/" + dateStrArray[1];

        sendButtonGameObject.SetActive(false);
        headerSetGameObject.SetActive(false);

        // Translation is offered only when the bottle's language differs from the current one. The
        // label starts with the current language, the one the first tap switches to.
        if (bottleClass.language == LocalizationManager.CurrentLanguageCode)
        {
            infoPanelGameObject.transform.Find("translateButton").gameObject.SetActive(false);
        }
        else
        {
            infoPanelGameObject.transform.Find("translateButton").gameObject.SetActive(true);
            infoPanelGameObject.transform.Find("translateButton").Find("TextMesh").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetLanguageFromCode(LocalizationManager.CurrentLanguageCode, true);
        }
    }

    /// <summary>
    /// Creates one list thumbnail for a bottle key. It shows a label built from the key's
    /// dash-separated fields, the first page as a preview and the bottle's language, plus the
    /// present image when that present has a localized name. The tap listener captures this
    /// thumbnail, so thumbnailButtonCallback receives it.
    /// </summary>
    void addThumbnailFunction(string key)
    {

        Singleton.BottleClass bottleClass = JsonUtility.FromJson<Singleton.BottleClass>(loadFileFunction(key));

        GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/thumbnailBottleButton")) as GameObject;
        prefab.name = key;
        prefab.transform.parent = contentsGameObject.transform;
        // Assigning transform.parent keeps the world transform, so scale and position are reset to
        // sit correctly in the grid.
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.transform.localPosition = new Vector3(0, 0, 0);

        string[] dateStrArray = key.Split('_')[0].Split('-');

        // For "ja" the three fields are shown in the order [2]/[0]/[1]; every other language uses
        // [0]/[1]/[2].
        if (LocalizationManager.CurrentLanguageCode == "ja")
        {
            prefab.transform.Find("nameText").GetComponent<Text>().text = dateStrArray[2] + "/" + dateStrArray[0] + "/" + dateStrArray[1];
        }
        else
        {
            prefab.transform.Find("nameText").GetComponent<Text>().text = dateStrArray[0] + "/" + dateStrArray[1] + "/" + dateStrArray[2];
        }


        // The preview is only the text before the first "[page]".
        prefab.transform.Find("bacgroundImage").Find("Text").GetComponent<Text>().text = bottleClass.text.Split(new string[] { "[page]" }, System.StringSplitOptions.None)[0];
   
        prefab.transform.Find("numText").GetComponent<Text>().text = LocalizationManager.GetLanguageFromCode(bottleClass.language, true);


        prefab.GetComponent<Button>().onClick.AddListener(() => thumbnailButtonCallback(prefab));


        // A present without a localized name hides the whole image mask.
        if (ScriptLocalization.Get("fish/name/" + bottleClass.fish) != string.Empty)
        {
            prefab.transform.Find("maskImage").Find("Image").GetComponent<SVGImage>().vectorGraphics = (SVGAsset)Resources.Load("SVG/fish/" + bottleClass.fish);
        }
        else
        {
            prefab.transform.Find("maskImage").gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// Creates one present thumbnail named after its inventory key, the name setBottleRequest later
    /// sends as the present. It shows the item's image, name and count, and adds a tap listener
    /// that selects it.
    /// </summary>
    void addPresentThumbnailFunction(string key)
    {

        GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/thumbnailButton")) as GameObject;
        prefab.name = key;
        prefab.transform.parent = contentsPresentGameObject.transform;
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.transform.localPosition = new Vector3(0, 0, 0);

        prefab.transform.Find("Image").GetComponent<SVGImage>().vectorGraphics = (SVGAsset)Resources.Load("SVG/fish/" + key);

        prefab.transform.Find("nameText").GetComponent<Text>().text = ScriptLocalization.Get("fish/name/" + key);

        // The count label is hidden just below for "fish", since that entry is the posting
        // currency.
        prefab.transform.Find("numText").GetComponent<Text>().text = Singleton.haveFishDictionary[key].ToString();

        if (key == "fish")
        {
            prefab.transform.Find("numText").gameObject.SetActive(false);
        }

        prefab.GetComponent<Button>().onClick.AddListener(() => presentThumbnailSelectButtonCallback(prefab));

        Singleton.FishClass fishClass = JsonUtility.FromJson<Singleton.FishClass>(ScriptLocalization.Get("fish/param/" + key));
        // Image scale never exceeds 1: a scale of 0.6 shrinks the image, while 1.5 is shown at 1.
        if (fishClass.scale < 1f)
        {
            prefab.transform.Find("Image").localScale = new Vector3(fishClass.scale, fishClass.scale, fishClass.scale);
        }
        else
        {
            prefab.transform.Find("Image").localScale = new Vector3(1, 1, 1);
        }


        // "fish" starts checked and becomes the default present. A rebuild makes it the selection
        // again whenever it passes the picker's filters.
        if (key == "fish")
        {
            prefab.transform.Find("checkImage").gameObject.SetActive(true);
            selectPresentThumbnailGameObject = prefab;
        }
    }



}
