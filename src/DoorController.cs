/*
 * Lets the player swing a door by holding the left mouse button on it within 4 units and then
 * turning or moving the camera. OnMouseOver starts a drag and records the camera's forward and
 * position. Update adds to cRot, an angle offset from minRot that is clamped to the span between
 * minRot and maxRot, and eases the local rotation toward it. During the drag a line renderer joins
 * the handle point and the view, and a sound plays once per drag while the door lags behind its
 * target.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class DoorController : MonoBehaviour
{
    private Transform thisTrans;

    [SerializeField]
    private float minRot;
    [SerializeField]
    private float maxRot;
    [SerializeField]
    private float power;
    [SerializeField]
    private float speed;
    [SerializeField]
    private bool invert;
    public bool locked;
    private Quaternion startRot;
    private Transform mainCam;

    private AudioSource thisAudio;
    private bool over;
    [SerializeField]
    private LineRenderer line;
    [SerializeField]
    private Vector3 offset;
    private Vector3 startPos;
    [SerializeField]
    private float cRot;
    private float oRot;
    private bool played;
    private Vector3 sPos;
    private Vector3 cForward;
    private bool click;
    void Start()
    {
        thisTrans = transform;
        startRot = thisTrans.localRotation;
        mainCam = Camera.main.transform;
        thisAudio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        //clamp rotation
        cRot = Mathf.Clamp(cRot, Mathf.Min(maxRot-minRot, 0), Mathf.Max(maxRot-minRot, 0));

        thisTrans.localRotation = Quaternion.Lerp(thisTrans.localRotation, startRot * Quaternion.Euler(0, minRot + cRot, 0), speed * Time.deltaTime);
        if (Input.GetMouseButton(0) && over)
        {
            // Two terms add up. The first is the camera's yaw away from the drag's reference
            // forward, signed by which way the camera faces the parent. The second is how much
            // closer the camera now is to the handle point than at the start of the drag, scaled
            // by 0.4.
            cRot += Vector3.SignedAngle(cForward, mainCam.forward, Vector3.up) * Time.deltaTime * power * 2f * -Mathf.Sign(Vector3.Dot(thisTrans.parent.forward, mainCam.forward)) * (invert ? -1 : 1) + (Vector3.Distance(sPos, thisTrans.TransformPoint(offset)) - Vector3.Distance(mainCam.position, thisTrans.TransformPoint(offset))) * 0.4f * (minRot > maxRot ? -1 : 1) * Mathf.Sign(-Vector3.Dot(thisTrans.forward, mainCam.forward));


            // The reference forward slowly follows the camera, so a steady gaze lets the turning
            // term fade out.
            cForward = Vector3.Lerp(cForward, mainCam.forward, Time.deltaTime);

            line.SetPosition(0, thisTrans.TransformPoint(offset));
            line.SetPosition(1, mainCam.position + mainCam.forward);
        }
        // Releasing the button ends the drag and hides the line by collapsing both of its points
        // to the origin.
        if (!Input.GetMouseButton(0) && over)
        {
            over = false;
            line.SetPosition(0, Vector3.zero);
            line.SetPosition(1, Vector3.zero);
        }

        if (thisAudio != null)
        {
            if (Quaternion.Angle(thisTrans.localRotation, startRot * Quaternion.Euler(0, minRot + cRot, 0)) > 0.6 && !thisAudio.isPlaying && !played)
            {
                thisAudio.Play();
                played = true;
            }
            else if (Quaternion.Angle(thisTrans.localRotation, startRot * Quaternion.Euler(0, minRot + cRot, 0)) < 0.6 && thisAudio.isPlaying)
            {
                thisAudio.Stop();
                // played resets only once the button is released, so a single drag plays the sound
                // at most once.
                played = played && Input.GetMouseButton(0);
            }

            // The factor passed to Lerp is the lag times 0.1 minus 0.4. Volume stays 0 up to 4
            // degrees of lag and reaches 0.4 at 14 degrees.
            thisAudio.volume = Mathf.Lerp(0.0f, 0.4f, Quaternion.Angle(thisTrans.localRotation, startRot * Quaternion.Euler(0, minRot + cRot, 0)) * 0.1f - 0.4f);
        }
    }

    public void Close()
    {
        cRot = 0;
        thisTrans.localRotation = startRot * Quaternion.Euler(0, minRot + cRot, 0);
    }
    public void Open()
    {
        // Works as a toggle. A closed door opens to a random angle between maxRot/4 and maxRot,
        // and an opened one closes. Either way the door is unlocked.
        if (cRot == 0)
        {
            cRot = Random.Range(maxRot / 4f, maxRot);
        }
        else
        {
            cRot = 0;
        }
        thisTrans.localRotation = startRot * Quaternion.Euler(0, minRot + cRot, 0);
        locked = false;
    }
    private void OnMouseOver()
    {
        // click lasts only while the button is held, so cForward and sPos are captured once per
        // press.
        click = click && Input.GetMouseButton(0);
        if (Vector3.Distance(mainCam.position, thisTrans.position) < 4) {
            if (!locked) {
                if (Input.GetMouseButtonDown(0))
                {
                    if (!click)
                    {
                        cForward = mainCam.forward;
                        sPos = mainCam.position;
                        click = true;
                    }
                    
                    over = true;
                }
                // Interaction reads these statics to draw the hand icon and resets them in its
                // LateUpdate.
                Interaction.grab = true;
                Interaction.doorPos = thisTrans.TransformPoint(offset);
            } else
            {
                Interaction.locked = true;
            }
        }
    }
}
