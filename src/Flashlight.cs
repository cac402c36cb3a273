/*
 * Toggles a light with the right mouse button or E, once per press and only while canChange is
 * set. The light follows this transform with an eased, randomly wobbling aim. Holding Escape for
 * holdTime seconds quits.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour
{
    [SerializeField]
    private Transform lightTrans;
    private Transform thisTrans;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float tick;
    public Light thisLight;
    private float nT;
    private Vector3 forward;
    private Vector3 cF;
    private bool click;
    [SerializeField]
    private float holdTime = 2;
    private float nTE;
    public bool canChange;
    void Start()
    {
        thisTrans = transform;
        thisLight = lightTrans.GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        click = (Input.GetMouseButton(1) || Input.GetKey(KeyCode.E)) && click;
        if (Input.GetMouseButton(1) || Input.GetKey(KeyCode.E))
        {
            if (!click && canChange)
            {
                thisLight.enabled = !thisLight.enabled;
                click = true;
            }
        }
        lightTrans.position = thisTrans.position;
        cF = Vector3.Lerp(cF, forward, Time.deltaTime);
        lightTrans.forward = Vector3.Lerp(lightTrans.forward, thisTrans.forward + cF, speed * Time.deltaTime);
        if (Time.time > nT) {
            nT = Time.time + tick;
            // Every tick seconds a new random sideways and vertical offset is picked and scaled by
            // forward input, so with no input the wobble is zero.
            forward = (thisTrans.right * Random.Range(-1f, 1f) + thisTrans.up * Random.Range(-1f, 1f)) * Input.GetAxis("Vertical") * 0.2f;
        }
        // Escape must be held continuously from a fresh press; each new press restarts the
        // countdown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            nTE = Time.time + holdTime;
        }
        if (Input.GetKey(KeyCode.Escape) && Time.time > nTE)
        {
            Application.Quit();
        }
    }
}
