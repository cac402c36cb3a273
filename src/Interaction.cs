/*
 * Drives the on-screen hand icon and the photo camera. DoorController sets the static grab, locked
 * and doorPos during mouse-over; Update draws the hand from them and LateUpdate clears them. When
 * neither is set, a left-click press takes a photo. The photo hides the camera UI, saves a
 * double-resolution screenshot to PhotoAlbum next to the data folder and flashes a black overlay.
 * Finally it triggers each enabled ImportantObject hit by a grid of screen rays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Interaction : MonoBehaviour
{
    [SerializeField]
    private Image hand;
    [SerializeField]
    private Image flashImage;
    [SerializeField]
    private Image photoBlack;
    [SerializeField]
    private AudioSource cameraSound;
    private Camera main;
    public static bool grab;
    public static bool locked;
    public static Vector3 doorPos;
    [SerializeField]
    private Sprite open;
    [SerializeField]
    private Sprite closed;
    [SerializeField]
    private Sprite lockedSprite;
    [SerializeField]
    private Light flash;
    [SerializeField]
    private FirstPersonDrifter drifter;
    [SerializeField]
    private GameObject cameraCanvas;
    [SerializeField]
    private Flashlight flashLight;
    private bool flashOn;
    private bool clickP;
    private bool clickF;
    public static bool canPhoto = true;
    private float powOn = 0;
    void Start()
    {
        main = Camera.main;
        flashImage.enabled = flashOn;
    }

    private void Update()
    {
        clickP = Input.GetMouseButton(0) && clickP;
        if (flashLight.thisLight != null)
        {
            // The flash is on when the flashlight is off. powOn then rises very slowly toward 1,
            // drops quickly to 0 otherwise, and reaches shaders as _On.
            flashOn = !flashLight.thisLight.enabled;
            flashImage.enabled = !flashLight.thisLight.enabled;
        }
        if (flashOn)
        {
            powOn = Mathf.Lerp(powOn, 1, Time.deltaTime * 0.02f);
        } else
        {
            powOn = Mathf.Lerp(powOn, 0, Time.deltaTime * 30);
        }
        Shader.SetGlobalFloat("_On", powOn);
        if (grab)
        {
            hand.color = Color.white;
            if (Input.GetMouseButton(0))
            {
                hand.sprite = closed;
            }
            else
            {
                hand.sprite = open;
            }
        }
        else if (locked)
        {
            hand.color = Color.white;
            hand.sprite = lockedSprite;
        }
        else
        {
            hand.color = Color.clear;
            if (Input.GetMouseButton(0) && !clickP && canPhoto)
            {
                StartCoroutine(takePhoto());
                clickP = true;
            }
        }
    }
    private void LateUpdate()
    {
        // grab survives while the hand sprite is closed, so a door drag keeps the hand shown even
        // if the cursor leaves the door.
        if (hand.sprite != closed)
        {
            grab = false;
        }
        locked = false;
    }
    /// <summary>
    /// Casts about a 100 by 100 grid of rays, each up to 10 units long, and returns every
    /// registered important object hit, without duplicates. On a 1920-pixel-wide screen the step x
    /// is 19.2.
    /// </summary>
    List<GameObject> collectCollisions() {
        List<GameObject> l = new List<GameObject>();
        float x = Screen.width / 100f;
        float y = Screen.height / 100f;
        RaycastHit r;
        for (float i = 0; i < Screen.width; i += x) {
            for (float j = 0; j < Screen.height; j += y) {
                if (Physics.Raycast(main.ScreenPointToRay(new Vector3(i, j, 0)), out r, 10))
                {
                    if (ImportantObject.importantObjectsList.Contains(r.collider.gameObject)) {
                        if (!l.Contains(r.collider.gameObject)) {
                            l.Add(r.collider.gameObject);
                        }
                    }
                }
            }
        }
        return l;
    }
    IEnumerator takePhoto()
    {
        cameraSound.Play();
        flash.enabled = flashOn;
        // The UI is hidden and several frames pass so that it is absent from the capture.
        cameraCanvas.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        string str = Application.dataPath;
        // Removes the last path segment, leaving the folder that holds the data folder.
        str = str.Remove(str.LastIndexOf('/'));
        str = str + "/PhotoAlbum";
        if (!Directory.Exists(str))
        {
            Directory.CreateDirectory(str);
        }

        // The capture is taken at twice the screen resolution and named from the local time to the
        // millisecond.
        ScreenCapture.CaptureScreenshot(str + "/DCIM-" + DateTime.Now.ToString("MMddyyyy-HHmmss-fff") + ".png", 2);
        yield return new WaitForSeconds(0.05f);
        yield return new WaitForEndOfFrame();
        photoBlack.enabled = true;
        yield return new WaitForEndOfFrame();
        cameraCanvas.SetActive(true);
        // Targets are checked only after the capture, and only those still enabled, so each fires
        // once.
        foreach (GameObject i in collectCollisions()) {
            if (i.GetComponent<ImportantObject>().enabled)
            {
                i.GetComponent<ImportantObject>().trigger();
            }
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.05f);
        photoBlack.enabled = false;
        yield return new WaitForSeconds(0.05f);
        flash.enabled = false;
    }
}
