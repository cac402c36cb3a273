using UnityEngine;

/// <summary>
/// On the scene object named SpookController. Spook volumes raise currentTriggerCount; a photo of a
/// spook's event sets its objects once the count has reached the spook's.
/// </summary>
public class SpookController : MonoBehaviour
{
    public static int currentTriggerCount;
    [SerializeField]
    private Spook[] spooks;

    public void photoCheck(string eventName)
    {
        foreach (Spook i in spooks)
        {
            if (i.eventName == eventName && currentTriggerCount >= i.triggerCount)
            {
                foreach (objectState j in i.objects)
                {
                    j.gameObject.SetActive(j.state);
                }
            }
        }
    }
}
[System.Serializable]
class Spook
{
    public string eventName;
    public int triggerCount;
    public objectState[] objects;
}
