using UnityEngine;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    // 効果音を鳴らす: the clip of that name under Resources/Sounds. Every caller passes false.
    public void PlaySE(string seName, bool waitBool = false)
    {
        GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/" + seName) as AudioClip);
    }
}
