using UnityEngine;

/// <summary>
/// On the voice object. EventTrigger plays its voice lines through talkingSource.
/// </summary>
public class TalkingController : MonoBehaviour
{
    public static AudioSource talkingSource;
    void Start()
    {
        talkingSource = GetComponent<AudioSource>();
    }
}
