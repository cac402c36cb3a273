/*
 * Marks a photo target. Start registers its GameObject in a static list that Interaction's screen
 * raycasts check. When a photo catches it, trigger sets each listed object's active state and
 * reports the event to SpookController and PhotoTracker. It then marks itself taken, clears the
 * text at the end of the frame and disables itself, so it fires once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImportantObject : MonoBehaviour
{
    public static List<GameObject> importantObjectsList = new List<GameObject>();
    [SerializeField]
    private string eventName;
    [SerializeField]
    private objectState[] triggerObjects;
    private SpookController controller;
    public string photoName;
    public bool taken;

    // Start is called before the first frame update
    void Start()
    {
        importantObjectsList.Add(gameObject);
        controller = GameObject.Find("SpookController").GetComponent<SpookController>();
    }

    public void trigger()
    {
        foreach (objectState i in triggerObjects) {
            i.gameObject.SetActive(i.state);
        }
        controller.photoCheck(eventName);
        taken = true;
        PhotoTracker.up(eventName);
        StartCoroutine(clear());
        enabled = false;
    }

    IEnumerator clear() {
        yield return new WaitForEndOfFrame();
        TextDisplay.ClearText();
    }
}
[System.Serializable]
class objectState
{
    public bool state;
    public GameObject gameObject;
}
