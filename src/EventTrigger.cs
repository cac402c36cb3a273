/*
 * A story trigger that acts the first time the player stays inside its collider. It toggles
 * objects, disables others, enables photo targets, drives doors, and starts a voice clip and
 * queued audio, then turns its collider off. Entering also shows optional text. With turnOff set,
 * the object deactivates once every queued clip has finished. DoorObj and AudioClipObj are the
 * inspector records for the door and audio steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    [SerializeField]
    private bool turnOff = true;
    [SerializeField]
    private GameObject[] objects;
    [SerializeField]
    private GameObject[] offObjects;
    [SerializeField]
    private DoorObj[] doors;
    [SerializeField]
    private AudioClipObj[] audio;
    [SerializeField]
    private bool destory;
    [SerializeField]
    private string displayText;
    [SerializeField]
    private AudioClip clip;
    public bool activated;
    public bool spook;
    public Color color = new Color(1, 1, 1);
    private bool started;
    [SerializeField]
    private ImportantObject[] important;
    public void Start()
    {
        // started makes the initial flip happen once, since Start is public. The objects are flipped
        // here and flipped back on activation, so they begin opposite to their edited state.
        // Important objects stay disabled until activation.
        if (!started) {
            foreach (GameObject i in objects) {
                i.SetActive(!i.activeSelf);
            }
                foreach (ImportantObject i in important)
            {
                i.enabled = false;
            }
        }
        started = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Deactivating the object stops its running AudioClipObj coroutines, so it waits until
        // every entry reports played.
        if (turnOff && activated) {
            bool waiting = false;
            foreach (AudioClipObj i in audio)
            {
                if (!i.played) {
                    waiting = true;
                }
            }
            if (!waiting) {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (displayText != "")
            {
                TextDisplay.SetText(displayText);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && !activated)
        {
            foreach (ImportantObject i in important)
            {
                i.enabled = true;
            }
            foreach (GameObject i in offObjects) {
                if (i != null) { 
                    i.SetActive(false);
                }
            }
            activated = true;
            if (clip != null)
            {
                // The voice clip is skipped, not queued, if the shared talking source is already
                // playing.
                if (!TalkingController.talkingSource.isPlaying)
                {
                    TalkingController.talkingSource.clip = clip;
                    TalkingController.talkingSource.Play();
                }
            }
            // Doors are driven only when objects is non-empty.
            if (objects.Length != 0)
            {
                foreach (GameObject i in objects)
                {
                    i.SetActive(!i.activeSelf);
                }
                foreach (DoorObj i in doors)
                {
                    if (i.open)
                    {
                        i.door.Open();
                    }
                    else
                    {
                        i.door.Close();
                    }
                    // locked takes precedence over open: the door ends closed and locked.
                    if (i.locked)
                    {
                        i.door.Close();
                        i.door.locked = true;
                    }
                }
            }
            // Spook triggers add to SpookController's static count.
            if (spook)
            {
                SpookController.currentTriggerCount++;
            }
            foreach (AudioClipObj i in audio)
            {
                StartCoroutine(i.play());
            }
            // With the collider off, the trigger fires only once; Update handles deactivating the
            // object.
            GetComponent<Collider>().enabled = false;
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = color;
        Gizmos.DrawWireCube(transform.position, transform.rotation * transform.localScale);
        // Editor lines point to each object's first child when it has one.
        foreach (GameObject i in objects)
        {
            if (i.transform.childCount > 0)
            {
                Gizmos.DrawLine(transform.position, i.transform.GetChild(0).position);
            } else
            {
                Gizmos.DrawLine(transform.position, i.transform.position);
            }
        }
        foreach (AudioClipObj i in audio)
        {
            Gizmos.DrawLine(transform.position, i.audioSource.transform.position);
        }
    }
}

/// <summary>
/// open calls the door's Open, which toggles it, so an already opened door closes; otherwise Close
/// is called.
/// </summary>
[System.Serializable]
public class DoorObj
{
    public DoorController door;
    public bool open;
    public bool locked;
}

[System.Serializable]
class AudioClipObj
{
    public AudioSource audioSource;
    public float wait;
    public bool played;
    /// <summary>
    /// Waits wait seconds, plays the source, then sets played once it stops; EventTrigger.Update
    /// polls this flag.
    /// </summary>
    public IEnumerator play()
    {
        yield return new WaitForSeconds(wait);
        audioSource.Play();
        yield return new WaitUntil(() => !audioSource.isPlaying);
        played = true;
    }
}
