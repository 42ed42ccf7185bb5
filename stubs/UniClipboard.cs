// Stand-in for UniClipboard: the device's clipboard is GUIUtility.systemCopyBuffer.
public static class UniClipboard
{
    public static void SetText(string str) { UnityEngine.GUIUtility.systemCopyBuffer = str; }
}
