using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The load panel: it fades out once the screen is built, and in again before the next scene.
/// </summary>
public class AwaBackground : MonoBehaviour
{
    public void fadeOutFunction()
    {
        StartCoroutine(fadeFunction(1f, 0f));
    }

    public void fadeInFunction()
    {
        gameObject.SetActive(true);
        StartCoroutine(fadeFunction(0f, 1f));
    }

    IEnumerator fadeFunction(float fromAlpha, float toAlpha)
    {
        Image image = GetComponent<Image>();

        for (int i = 0; i <= 10; i++)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, fromAlpha + (toAlpha - fromAlpha) * i / 10f);
            yield return null;
        }

        // A faded-out panel no longer blocks taps.
        if (toAlpha == 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
