// Stand-in for SocialConnector: the device's share sheet, which here logs the text.
namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text) { UnityEngine.Debug.Log("Share: " + text); }
    }
}
