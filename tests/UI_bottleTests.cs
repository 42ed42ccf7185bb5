using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UI_bottleTests : TestBase
{
    void addBottleFunction(string key, string language, string fish, string text)
    {
        // A letter is a JSON file under bottle/ named by its key. The same key is also listed in
        // bottleList.
        writeFunction("bottle/" + key + ".json", JsonUtility.ToJson(new Singleton.BottleClass { language = language, fish = fish, text = text, name = "Hana" }));
        Singleton.bottleList.Add(key);
    }

    /// <summary>
    /// With openBool true, the screen is built as a found bottle and opens the first letter at
    /// once.
    /// </summary>
    static UI_bottle buildFunction(bool openBool = false) { return (UI_bottle)ScreenHost.buildScreenFunction("UI_bottle", openBool); }
    static string infoTextFunction(UI_bottle bottle) { return bottle.infoPanelGameObject.transform.Find("infoPanel/infoText").GetComponent<Text>().text; }
    static string windowTextFunction(UI_bottle bottle) { return bottle.windowPanelGameObject.transform.Find("window/Text").GetComponent<Text>().text; }
    static string pageNumberFunction(UI_bottle bottle) { return bottle.sendPanelGameObject.transform.Find("messagePanel/pageNumberTextMesh").GetComponent<TextMeshProUGUI>().text; }

    /// <summary>
    /// Port 0 lets the system pick a free port. It is released at once so a server or a dead URL
    /// can use it.
    /// </summary>
    static int freePortFunction()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void theListShowsOneThumbnailPerLetter()
    {
        addBottleFunction("12-01-2026_ab", "ja", "tuna", "Hello[page]again");
        addBottleFunction("12-03-2026_cd", "en", "whale", "Second");
        UI_bottle bottle = buildFunction();

        Assert.Equal(new[] { "12-01-2026_ab", "12-03-2026_cd" }, bottle.contentsGameObject.transform.Cast<Transform>().Select(t => t.gameObject.name));
        // The key "12-01-2026_ab" shows as 12/01/2026 in English.
        Assert.Equal("12/01/2026", textFunction("contentsGameObject/12-01-2026_ab/nameText"));
        // The thumbnail shows only the first page, the text before [page].
        Assert.Equal("Hello", textFunction("contentsGameObject/12-01-2026_ab/bacgroundImage/Text"));
        Assert.Equal("Japanese", textFunction("contentsGameObject/12-01-2026_ab/numText"));
        Assert.NotNull(GameObject.Find("contentsGameObject/12-01-2026_ab/maskImage"));
        // A fish the terms don't know has no icon.
        Assert.Null(GameObject.Find("contentsGameObject/12-03-2026_cd/maskImage"));
        // Two letters give a content height of 118. Five give 226 in the next test.
        Assert.Equal(118f, bottle.contentsGameObject.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Null(GameObject.Find("scrollViewGameObject/emptyText"));
    }

    [Fact]
    public void theListRulesJapaneseDatesRowsAndTheEmptyState()
    {
        LocalizationManager.CurrentLanguageCode = "ja";
        for (int i = 1; i <= 5; i++) addBottleFunction("12-0" + i + "-2026_x", "ja", "tuna", "Hi");
        UI_bottle bottle = buildFunction();
        // In Japanese the same key reads year first: 2026/12/01.
        Assert.Equal("2026/12/01", textFunction("contentsGameObject/12-01-2026_x/nameText"));
        Assert.Equal(226f, bottle.contentsGameObject.GetComponent<RectTransform>().sizeDelta.y);

        Singleton.bottleList.Clear();
        bottle = buildFunction();
        Assert.NotNull(GameObject.Find("scrollViewGameObject/emptyText"));
        // With no letters the empty text shows and the delete button is gone.
        Assert.Null(GameObject.Find("headerSetGameObject/deleteButton"));
    }

    [Fact]
    public void aTapOpensTheLetterAndPagesGoByUntilItCloses()
    {
        addBottleFunction("12-01-2026_ab", "en", "tuna", "one[page]two");
        UI_bottle bottle = buildFunction();

        ScreenHost.commandFunction("click contentsGameObject/12-01-2026_ab");
        Assert.True(bottle.infoPanelGameObject.activeSelf);
        // The header shows the letter's date without the year.
        Assert.Equal("12/01", bottle.headerSetGameObject.transform.Find("Text").GetComponent<Text>().text);
        Assert.Equal("one", infoTextFunction(bottle));
        ScreenHost.commandFunction("nextTextButtonCallback");
        Assert.Equal("two", infoTextFunction(bottle));
        ScreenHost.commandFunction("prevTextButtonCallback");
        Assert.Equal("one", infoTextFunction(bottle));

        ScreenHost.commandFunction("nextTextButtonCallback");
        ScreenHost.commandFunction("nextTextButtonCallback");
        // Next on the last page closes the letter and returns to the list.
        Assert.False(bottle.infoPanelGameObject.activeSelf);
        Assert.True(bottle.scrollViewGameObject.activeSelf);

        ScreenHost.commandFunction("prevButtonCallback");
        Assert.Equal("IndexScene", SceneManager.GetActiveScene().name);
        // Back from the list goes to IndexScene and destroys the banner.
        Assert.Contains("BannerView.Destroy", logList);
    }

    [Fact]
    public void aLetterShowsAtMostTwentyPages()
    {
        // A letter of 25 pages shows only 20. On page 20 the next button is hidden.
        addBottleFunction("12-01-2026_ab", "en", "tuna", string.Join("[page]", Enumerable.Range(1, 25)));
        UI_bottle bottle = buildFunction();
        ScreenHost.commandFunction("click contentsGameObject/12-01-2026_ab");
        for (int i = 0; i < 19; i++) ScreenHost.commandFunction("nextTextButtonCallback");

        Assert.Equal("20", infoTextFunction(bottle));
        Assert.False(bottle.infoPanelGameObject.transform.Find("nextTextButton").gameObject.activeSelf);
    }

    [Fact]
    public void translateShowsTheTranslationThenTheOriginal()
    {
        addBottleFunction("12-01-2026_ab", "ja", "tuna", "こんにちは[page]元気");
        UI_bottle bottle = buildFunction();
        ScreenHost.commandFunction("click contentsGameObject/12-01-2026_ab");
        TextMeshProUGUI label = bottle.infoPanelGameObject.transform.Find("translateButton/TextMesh").GetComponent<TextMeshProUGUI>();
        Assert.Equal("English", label.text);

        ScreenHost.commandFunction("translateButtonCallback");
        // Each page's translation reads "[en] " plus the page. It stays on while paging, and the
        // button then offers the letter's own language.
        Assert.Equal("[en] こんにちは", infoTextFunction(bottle));
        Assert.Equal("Japanese", label.text);
        ScreenHost.commandFunction("nextTextButtonCallback");
        Assert.Equal("[en] 元気", infoTextFunction(bottle));

        ScreenHost.commandFunction("translateButtonCallback");
        Assert.Equal("こんにちは", infoTextFunction(bottle));
        Assert.Equal("English", label.text);
    }

    [Fact]
    public void translateRulesSameLanguageAndAnErrorPage()
    {
        addBottleFunction("12-01-2026_ab", "en", "tuna", "Hello");
        UI_bottle bottle = buildFunction();
        ScreenHost.commandFunction("click contentsGameObject/12-01-2026_ab");
        // A letter already in the app's language gets no translate button.
        Assert.False(bottle.infoPanelGameObject.transform.Find("translateButton").gameObject.activeSelf);

        // An HTML page in place of a translation shows the error text.
        ScreenHost.commandFunction("OnTranslationReady <!DOCTYPE html><html>");
        Assert.Equal("This letter could not be translated.", infoTextFunction(bottle));
    }

    [Fact]
    public void deleteAsksThenDeletesOnYesOnly()
    {
        addBottleFunction("12-01-2026_ab", "en", "tuna", "Hello");
        string file = Path.Combine(dataPath, "bottle/12-01-2026_ab.json");
        UI_bottle bottle = buildFunction();

        ScreenHost.commandFunction("deleteButtonCallback");
        Assert.Equal("Delete", textFunction("headerSetGameObject/Text"));
        // In delete mode a tap asks to confirm instead of opening the letter.
        ScreenHost.commandFunction("click contentsGameObject/12-01-2026_ab");
        Assert.Equal("Delete this letter?", windowTextFunction(bottle));
        // No keeps the file, and delete mode lasts until cancel.
        ScreenHost.commandFunction("sendPrevSaveNoButtonCallback");
        Assert.True(File.Exists(file));

        ScreenHost.commandFunction("cancelButtonCallback");
        Assert.Equal("Letters", textFunction("headerSetGameObject/Text"));
        Assert.NotNull(GameObject.Find("headerSetGameObject/prevButton"));

        ScreenHost.commandFunction("deleteButtonCallback");
        ScreenHost.commandFunction("click contentsGameObject/12-01-2026_ab");
        ScreenHost.commandFunction("sendPrevSaveYesButtonCallback");
        Assert.False(File.Exists(file));
        Assert.Empty(Singleton.bottleList);
        // Deleting the last letter removes its file and saves bottleList as an empty string.
        Assert.Equal(string.Empty, ObscuredPrefs.GetString("bottleList"));
        Assert.NotNull(GameObject.Find("scrollViewGameObject/emptyText"));
        Assert.Null(GameObject.Find("headerSetGameObject/deleteButton"));
    }

    [Fact]
    public void theComposerOpensOnTheDraftAndKeepsItOnYes()
    {
        // A draft's pages are joined with [page].
        ObscuredPrefs.SetString("draftMessageString", "first[page]second");
        UI_bottle bottle = buildFunction();

        ScreenHost.commandFunction("sendButtonCallback");
        Assert.Equal("first", bottle.keyboardInputField.text);
        Assert.True(bottle.sendPanelNextButton.interactable);
        ScreenHost.commandFunction("sendNextPageButtonCallback");
        Assert.Equal("second", bottle.keyboardInputField.text);
        Assert.Equal("2/20", pageNumberFunction(bottle));
        // "type" sets the whole field text, replacing the page.
        ScreenHost.commandFunction("type second, changed");

        ScreenHost.commandFunction("sendPrevButtonCallback");
        Assert.Equal("Keep this letter as a draft?", windowTextFunction(bottle));
        ScreenHost.commandFunction("sendPrevSaveYesButtonCallback");
        // Yes saves every page, the edited one included.
        Assert.Equal("first[page]second, changed", ObscuredPrefs.GetString("draftMessageString"));
        Assert.False(bottle.sendPanelGameObject.activeSelf);
    }

    [Fact]
    public void theComposerRulesLinesEmptyPagesAndTwentyPages()
    {
        UI_bottle bottle = buildFunction();
        ScreenHost.commandFunction("sendButtonCallback");
        Assert.False(bottle.sendPanelNextButton.interactable);

        // Next page on an empty page shakes the button and stays.
        ScreenHost.commandFunction("sendNextPageButtonCallback");
        Assert.Equal("1/20", pageNumberFunction(bottle));
        // Next page on an empty page plays the "bad" sound and stays on page 1.
        Assert.Contains("PlayOneShot: bad", logList);

        ScreenHost.commandFunction("type 1\\n2\\n3\\n4\\n5\\n6\\n7");
        ScreenHost.commandFunction("type 1\\n2\\n3\\n4\\n5\\n6\\n7\\n8");
        // A page holds at most seven lines. Text with an eighth is refused, and the seven-line
        // text stays.
        Assert.Equal("1\n2\n3\n4\n5\n6\n7", bottle.keyboardInputField.text);
        Assert.True(bottle.sendPanelNextButton.interactable);

        for (int i = 0; i < 25; i++)
        {
            ScreenHost.commandFunction("type page " + i);
            ScreenHost.commandFunction("sendNextPageButtonCallback");
        }
        // After 25 tries the composer stops at 20/20 and hides the next-page button.
        Assert.Equal("20/20", pageNumberFunction(bottle));
        Assert.False(bottle.sendPanelGameObject.transform.Find("messagePanel/nextPageButton").gameObject.activeSelf);
    }

    [Fact]
    public void leavingTheComposerDiscardsOnNoAndClosesAtOnceWhenEmpty()
    {
        ObscuredPrefs.SetString("draftMessageString", "old");
        UI_bottle bottle = buildFunction();
        ScreenHost.commandFunction("sendButtonCallback");
        ScreenHost.commandFunction("sendPrevButtonCallback");
        ScreenHost.commandFunction("sendPrevSaveNoButtonCallback");
        // No clears the saved draft. An empty composer closes without asking.
        Assert.Equal(string.Empty, ObscuredPrefs.GetString("draftMessageString"));
        Assert.False(bottle.sendPanelGameObject.activeSelf);

        ScreenHost.commandFunction("sendButtonCallback");
        ScreenHost.commandFunction("sendPrevButtonCallback");
        Assert.False(bottle.windowPanelGameObject.activeSelf);
        Assert.False(bottle.sendPanelGameObject.activeSelf);
    }

    UI_bottle composeFunction(long coins)
    {
        // A post costs 30 fish: 40 leaves 10, 29 is too few and 30 is enough.
        Singleton.haveFishDictionary["fish"] = coins;
        Singleton.haveFishDictionary["tuna"] = 2;
        Singleton.haveFishDictionary["scallop"] = 1;
        Singleton.haveFishDictionary["golden_key"] = 1;
        Singleton.haveFishDictionary["mackerel"] = 0;
        UI_bottle bottle = buildFunction();
        ScreenHost.commandFunction("sendButtonCallback");
        ScreenHost.commandFunction("type Hello");
        ScreenHost.commandFunction("sendNextButtonCallback");
        return bottle;
    }

    [Fact]
    public void theGiftGridListsTheOwnedFishInTypeOrder()
    {
        UI_bottle bottle = composeFunction(40);

        // golden_key is not for sale and no mackerel is owned.
        Assert.Equal(new[] { "fish", "tuna", "scallop" }, bottle.contentsPresentGameObject.transform.Cast<Transform>().Select(t => t.gameObject.name));
        // The coins entry starts checked. Tapping another entry moves the single check to it.
        Assert.NotNull(GameObject.Find("contentsPresentGameObject/fish/checkImage"));
        ScreenHost.commandFunction("click contentsPresentGameObject/tuna");
        Assert.NotNull(GameObject.Find("contentsPresentGameObject/tuna/checkImage"));
        Assert.Null(GameObject.Find("contentsPresentGameObject/fish/checkImage"));
    }

    [Fact]
    public void postSendsTheLetterAndPaysForIt()
    {
        int port = freePortFunction();
        string serverPath = Path.Combine(dataPath, "server");
        // The server runs on a background thread. The test waits up to 50 × 100 ms for its folder,
        // then 200 ms more.
        new Thread(() => GameServer.Main(new[] { port.ToString(), serverPath })) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:" + port);
        for (int i = 0; i < 50 && !Directory.Exists(serverPath); i++) Thread.Sleep(100);
        Thread.Sleep(200);

        UI_bottle bottle = composeFunction(40);
        ScreenHost.commandFunction("click contentsPresentGameObject/tuna");
        ScreenHost.commandFunction("presentPostButtonCallback");

        // The first letter the server stores is 1.json.
        Singleton.BottleClass sent = JsonUtility.FromJson<Singleton.BottleClass>(File.ReadAllText(Path.Combine(serverPath, "1.json")));
        Assert.Equal("Hello", sent.text);
        Assert.Equal("tuna", sent.fish);
        Assert.Equal(10L, (long)Singleton.haveFishDictionary["fish"]);
        // 40 − 30 = 10 fish are left, and the sent tuna drops from 2 to 1.
        Assert.Equal(1L, (long)Singleton.haveFishDictionary["tuna"]);
        Assert.Contains("tuna:1", ObscuredPrefs.GetString("haveFishString"));
        Assert.Equal(string.Empty, ObscuredPrefs.GetString("draftMessageString"));
        Assert.Equal(1, ObscuredPrefs.GetInt("makeBottleInt"));
        Assert.True(Singleton.sendBottleBool);
        Assert.Equal("IndexScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void postRulesShortCoinsServerDownAndMaintenance()
    {
        UI_bottle bottle = composeFunction(29);
        ScreenHost.commandFunction("presentPostButtonCallback");
        // Too few coins shows no loading panel and no dialog, and nothing is paid.
        Assert.False(bottle.loadingPanelGameObject.activeSelf);
        Assert.False(bottle.windowPanelGameObject.activeSelf);
        Assert.Equal(29L, (long)Singleton.haveFishDictionary["fish"]);

        // Posted from a new empty page: back in the composer, typing goes on that page.
        Singleton.haveFishDictionary["fish"] = 30;
        ScreenHost.commandFunction("presentPrevButtonCallback");
        ScreenHost.commandFunction("sendNextPageButtonCallback");
        ScreenHost.commandFunction("sendNextButtonCallback");
        // A free port with nothing listening makes the post fail to connect.
        Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:" + freePortFunction());
        ScreenHost.commandFunction("presentPostButtonCallback");
        Assert.StartsWith("The letter could not be sent.\n[", windowTextFunction(bottle));
        // A failed post keeps the letter as a draft and takes no fish. The empty second page is
        // not saved.
        Assert.Equal("Hello", ObscuredPrefs.GetString("draftMessageString"));
        Assert.Equal(30L, (long)Singleton.haveFishDictionary["fish"]);
        ScreenHost.commandFunction("setBottleErrorCloseButtonCallback");
        ScreenHost.commandFunction("presentPrevButtonCallback");
        ScreenHost.commandFunction("type World");
        ScreenHost.commandFunction("sendNextButtonCallback");

        // A server that answers 404 to everything.
        HttpListener listener = new HttpListener();
        int port = freePortFunction();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Only one request is answered, which is all a single post makes.
        listener.BeginGetContext(result => { HttpListenerContext context = listener.EndGetContext(result); context.Response.StatusCode = 404; context.Response.Close(); }, null);
        Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:" + port);
        ScreenHost.commandFunction("presentPostButtonCallback");
        listener.Close();
        // A 404 reads as maintenance, with the status in brackets.
        Assert.Equal("The server is under maintenance.\n[404 Not Found]", windowTextFunction(bottle));
        // "World" went on the second page, so the draft holds both pages.
        Assert.Equal("Hello[page]World", ObscuredPrefs.GetString("draftMessageString"));
    }

    [Fact]
    public void aFoundBottleOpensAtOnceAndShowsItsGift()
    {
        addBottleFunction("12-01-2026_ab", "en", "tuna", "Hello");
        UI_bottle bottle = buildFunction(true);
        Assert.True(bottle.infoPanelGameObject.activeSelf);
        Assert.Equal("Hello", infoTextFunction(bottle));
        // A found bottle turns the camera's audio listener off.
        Assert.False(bottle.cameraAudioListener.enabled);

        ScreenHost.commandFunction("prevButtonCallback");
        // Leaving a found letter shows its gift under the fish's term.
        Assert.True(bottle.presentWindowPanel.activeSelf);
        Assert.Equal("Tuna", bottle.presentWindowPanel.transform.Find("window/subText").GetComponent<Text>().text);
        ScreenHost.commandFunction("getPresentShareButtonCallback");
        Assert.Contains("Share: A bottle brought me Tuna! #bottleletters https://bottle-game.example/app", logList);

        ScreenHost.commandFunction("getPresentOkButtonCallback");
        // Unity's == is true for a destroyed object, so this checks that OK destroyed the screen.
        Assert.True(bottle == null);
        Assert.Equal("IndexScene", SceneManager.GetActiveScene().name);
        Assert.Contains("InterstitialAd.Show", logList);
    }

    [Fact]
    public void theClipboardIsEmptiedOnPauseResumeAndFocus()
    {
        buildFunction();
        foreach (string command in new[] { "pause", "resume", "sendButtonCallback" })
        {
            // Each of these steps must empty the clipboard.
            GUIUtility.systemCopyBuffer = "copied";
            ScreenHost.commandFunction(command);
            Assert.Equal(string.Empty, GUIUtility.systemCopyBuffer);
        }
    }
}
