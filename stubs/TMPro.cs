// Stand-in for TextMeshPro (TMPro): the text of a TextMeshProUGUI.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
    }
}
