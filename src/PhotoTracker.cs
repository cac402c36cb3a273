/*
 * Shows a checklist of photo events and strikes through each one reported through the static up.
 * Reported names are queued, applied on the next Update and then cleared, so a name matching no
 * entry is dropped. The tracker deactivates itself once every ImportantObject in objects is taken.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PhotoTracker : MonoBehaviour
{
    [SerializeField]
    private PhotoToTake[] photos;
    [SerializeField]
    private TextMeshProUGUI photoText;
    [SerializeField]
    private ImportantObject[] objects;
    /// <summary>
    /// Static, so ImportantObject can report through up without a reference. Every event before
    /// the next Update is kept.
    /// </summary>
    private static bool update;
    private string displayText;
    static List<string> eventNames = new List<string>();
    // Start is called before the first frame update
    void Start()
    {
        foreach (PhotoToTake i in photos) {
            // One unstruck "- name" line per entry.
            displayText += "- " + i.photoEvent + "\n";
        }
        photoText.text = displayText;
        
    }

    // Update is called once per frame
    void Update()
    {
        if (update) {
            update = false;
            displayText = "";
            foreach (PhotoToTake i in photos)
            {
                if (eventNames.Contains(i.photoEvent)) {
                    // taken stays true, so earlier strikes remain after the queue is cleared.
                    i.taken = true;
                }
                if (i.taken)
                {
                    displayText += "- <s>" + i.photoEvent + "</s>\n";
                }
                else
                {
                    displayText += "- " + i.photoEvent + "\n";
                }
            }
            eventNames.Clear();
        }
        photoText.text = displayText;
        
        // An empty objects array counts as all taken and deactivates the tracker on its first
        // Update.
        bool untaken = false;
        foreach (ImportantObject i in objects) {
            if (!i.taken) {
                untaken = true;
                break;
            }
        }
        if (!untaken)
        {
            gameObject.SetActive(false);
        }
    }
    public static void up(string e) {
        update = true;
        eventNames.Add(e);
    }
}
[System.Serializable]
class PhotoToTake {
    public string photoEvent;
    public bool taken;
}
