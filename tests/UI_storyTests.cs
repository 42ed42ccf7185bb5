/*
 * Tests the story list screen by setting up state and driving it through ScreenHost. Each test
 * writes story JSON files and their keys into Singleton.userStoryList, builds the screen, sends
 * clicks or callback names, and then checks the UI objects, Singleton fields, the active scene,
 * files under dataPath and the entries in logList. The screen reads the list when it is built, so
 * after the list changes, a rebuild is needed before the change shows.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UI_storyTests : TestBase
{
    /// <summary>
    /// Reads the names three at a time, and each group of three becomes one talk with characters a,
    /// b and c. The key is also added to the user list.
    /// </summary>
    void addStoryFunction(string key, string file, string title, params string[] characterArray)
    {
        Singleton.StoryClass story = new Singleton.StoryClass { title = title, name = "Mio" };
        // The i + 2 bound drops any names left over at the end. Seven names give i = 0 and i = 3,
        // so two talks are made and the seventh name is ignored.
        for (int i = 0; i + 2 < characterArray.Length; i += 3)
        {
            Singleton.TalkClass talk = new Singleton.TalkClass();
            talk.character_a_setting.character = characterArray[i];
            talk.character_b_setting.character = characterArray[i + 1];
            talk.character_c_setting.character = characterArray[i + 2];
            story.talk_a.Add(talk);
        }
        // The file path is separate from the key. Key m12 is stored as master/12, and that prefix
        // decides the mode when the story is opened.
        writeFunction("story/" + file + ".json", JsonUtility.ToJson(story));
        Singleton.userStoryList.Add(key);
    }

    static UI_story buildFunction() { return (UI_story)ScreenHost.buildScreenFunction("UI_story"); }
    static bool activeFunction(string path) { return GameObject.Find(path) != null; }
    /// <summary>
    /// Returns the vector graphic name of the icon's Image child. GameObject.Find returns null for
    /// a missing or inactive object, so this throws on such a path.
    /// </summary>
    static string iconFunction(string path) { return GameObject.Find(path + "/Image").GetComponent<SVGImporter.SVGImage>().vectorGraphics.name; }

    [Fact]
    public void theListShowsEachStoryWithItsMostFrequentCharacters()
    {
        // Here tama appears twice and kuro once. "empty" also appears twice and the blank name
        // once, but neither gets an icon, so only cat_0 and cat_1 are active.
        addStoryFunction("abc", "user/abc", "Beach day", "kuro", "tama", "empty", "tama", "", "empty");
        // Counts are shiro 3, kuro 2, tama 1 and mike 1. The test expects tama, the one met first,
        // to fill cat_2 when tama and mike tie.
        addStoryFunction("m12", "master/12", "Four cats", "shiro", "kuro", "tama", "mike", "shiro", "kuro", "shiro", "empty", "");
        Singleton.userStoryList.Add("lost");
        UI_story story = buildFunction();

        // Rows follow the list order, and the row for a key with no file is still included.
        Assert.Equal(new[] { "abc", "m12", "lost" }, story.contentsGameObject.transform.Cast<Transform>().Select(t => t.gameObject.name));
        Assert.Equal("Beach day", textFunction("contentsGameObject/abc/titleText"));
        Assert.Equal("tama", iconFunction("contentsGameObject/abc/cat_0"));
        Assert.Equal("kuro", iconFunction("contentsGameObject/abc/cat_1"));
        Assert.False(activeFunction("contentsGameObject/abc/cat_2"));
        // Four characters: three icons, then cat_3 alone.
        Assert.Equal("shiro", iconFunction("contentsGameObject/m12/cat_0"));
        Assert.Equal("tama", iconFunction("contentsGameObject/m12/cat_2"));
        Assert.True(activeFunction("contentsGameObject/m12/cat_3"));
        Assert.False(activeFunction("contentsGameObject/m12/cat_3/Image"));
        // A key whose file is missing still shows, as a default story.
        Assert.Equal(string.Empty, textFunction("contentsGameObject/lost/titleText"));
        Assert.Equal(123f, story.contentsGameObject.GetComponent<RectTransform>().sizeDelta.y);
        Assert.False(activeFunction("scrollViewGameObject/emptyText"));

        // An empty list shows the empty text and hides the delete button.
        Singleton.userStoryList.Clear();
        buildFunction();
        Assert.True(activeFunction("scrollViewGameObject/emptyText"));
        Assert.False(activeFunction("headerSetGameObject/deleteButton"));
    }

    [Fact]
    public void aTapOpensAUserOrAMasterStory()
    {
        addStoryFunction("abc", "user/abc", "Beach day");
        addStoryFunction("m12", "master/12", "First catch");
        buildFunction();
        // The user prefix gives mode "user" and uses the key as the file name. Opening a story
        // loads the story scene and logs the banner being destroyed.
        ScreenHost.commandFunction("click contentsGameObject/abc");
        Assert.Equal("user", Singleton.storyModeString);
        Assert.Equal("abc", Singleton.storyFileNameString);
        Assert.Equal("StoryScene", SceneManager.GetActiveScene().name);
        Assert.Contains("BannerView.Destroy", logList);

        // The screen is built again because the first click has loaded another scene.
        buildFunction();
        ScreenHost.commandFunction("click contentsGameObject/m12");
        Assert.Equal("master", Singleton.storyModeString);
        Assert.Equal("12", Singleton.storyFileNameString);
    }

    [Fact]
    public void deleteAsksThenDeletesOnYesOnly()
    {
        addStoryFunction("m12", "master/12", "First catch");
        string file = Path.Combine(dataPath, "story/master/12.json");
        UI_story story = buildFunction();
        Image header = story.headerSetGameObject.GetComponent<Image>();

        // In delete mode the header text and colour change, and tapping a row asks for
        // confirmation instead of opening the story.
        ScreenHost.commandFunction("deleteButtonCallback");
        Assert.Equal("Delete", textFunction("headerSetGameObject/Text"));
        Assert.Equal(new Color(252f / 255f, 81f / 255f, 29f / 255f, 1f), header.color);
        ScreenHost.commandFunction("click contentsGameObject/m12");
        Assert.Equal("Delete this story?", story.windowPanelGameObject.transform.Find("window/Text").GetComponent<Text>().text);
        ScreenHost.commandFunction("deleteNoButtonCallback");
        Assert.True(File.Exists(file));

        // Cancel puts back the normal header title and colour.
        ScreenHost.commandFunction("cancelButtonCallback");
        Assert.Equal("Stories", textFunction("headerSetGameObject/Text"));
        Assert.Equal(new Color(170f / 255f, 116f / 255f, 34f / 255f, 1f), header.color);

        ScreenHost.commandFunction("deleteButtonCallback");
        ScreenHost.commandFunction("click contentsGameObject/m12");
        // Yes deletes the file and removes the key, which leaves the saved list string empty. With
        // no stories left, the screen shows the empty state.
        ScreenHost.commandFunction("deleteYesButtonCallback");
        Assert.False(File.Exists(file));
        Assert.Equal(string.Empty, ObscuredPrefs.GetString("userStoryList"));
        Assert.True(activeFunction("scrollViewGameObject/emptyText"));
        Assert.False(activeFunction("headerSetGameObject/deleteButton"));
    }

    [Fact]
    public void newStoryAndBackLoadTheirScenes()
    {
        buildFunction();
        ScreenHost.commandFunction("sendButtonCallback");
        Assert.Equal("MakeScene", SceneManager.GetActiveScene().name);

        buildFunction();
        ScreenHost.commandFunction("prevButtonCallback");
        Assert.Equal("IndexScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void shareSearchAndOfficialReachTheShareSheetAndTheBrowser()
    {
        addStoryFunction("abc", "user/abc", "Beach day");
        buildFunction();
        // The share text is built from the story's title, its name and its key, and it is checked
        // through logList.
        ScreenHost.commandFunction("click contentsGameObject/abc/shareButton");
        ScreenHost.commandFunction("searchButtonCallback");
        ScreenHost.commandFunction("officialButtonCallback");

        Assert.Contains("Share: Beach day by Mio #catstory http://app.story-share.example/cat/?abc", logList);
        Assert.Contains("OpenURL: https://twitter.com/search?src=typd&q=%23catstory", logList);
        Assert.Contains("OpenURL: https://social.example/official-account", logList);
    }
}
