using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenHostTests : TestBase
{
    string runFunction(string screenName, params string[] commandArray)
    {
        StringWriter writer = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured only for the run. The finally block restores it even when a
        // command throws.
        Console.SetOut(writer);
        try
        {
            ScreenHost.buildScreenFunction(screenName);
            foreach (string command in commandArray) ScreenHost.commandFunction(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return writer.ToString();
    }

    [Fact]
    public void dumpShowsTheActiveSceneAndTheShownObjects()
    {
        writeFunction("bottle/12-01-2026_ab.json", "{\"language\":\"en\",\"fish\":\"tuna\",\"text\":\"Hi\"}");
        Singleton.bottleList.Add("12-01-2026_ab");
        string output = runFunction("UI_bottle", "sendButtonCallback", "dump");

        // Text before "scene:" is skipped. The dump starts with the active scene, then the screen
        // tree with two spaces per level.
        Assert.StartsWith("scene: UI_bottle\nUI_bottle\n", output.Substring(output.IndexOf("scene:")));
        Assert.Contains("\n  12-01-2026_ab\n    nameText \"12/01/2026\"\n", output);
        Assert.Contains("\n    pageNumberTextMesh \"1/20\"\n", output);
        Assert.Contains("\nsendPanelNextButton [not interactable]\n", output);
        // The info panel is not shown on the list, so it must not appear in the dump.
        Assert.DoesNotContain("infoPanelGameObject", output);
    }

    [Fact]
    public void cameraListenAndClickAnswerAndUnknownsSaySo()
    {
        // Unknown commands and paths print a message and the run goes on. The last command's
        // output must still appear.
        string output = runFunction("UI_cat", "camera 0,0,10 2,1,12", "listen UI_cat", "click UI_cat", "noSuchCallback", "click no/such/path", "UI_cat.movieButtonCallback");

        Assert.Contains("camera at " + new CamAutoPos().getCamPos(new[] { new Vector3(0, 0, 10), new Vector3(2, 1, 12) }), output);
        Assert.Contains("clicked UI_cat", output);
        Assert.Contains("SendMessage noSuchCallback has no receiver!", output);
        Assert.Contains("error: unknown path: no/such/path", output);
        Assert.Contains("RewardBasedVideoAd.Show", output);
    }
}
