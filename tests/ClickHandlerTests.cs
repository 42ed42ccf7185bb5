using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ClickHandlerTests : TestBase
{
    [Fact]
    public void aPointerClickReachesEachListenerWithTheClickedObject()
    {
        GameObject button = new GameObject("fishButton");
        ClickHandler clickHandler = button.AddComponent<ClickHandler>();
        List<GameObject> clickedList = new List<GameObject>();
        clickHandler.AddClickHandler(clickedList.Add);
        // The same listener added twice is called twice, so duplicates are kept.
        clickHandler.AddClickHandler(clickedList.Add);

        ScreenHost.commandFunction("click fishButton");

        Assert.Equal(new[] { button, button }, clickedList);
    }
}
