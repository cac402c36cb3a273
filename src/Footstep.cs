/*
 * Plays footstep and breathing sounds and bobs the camera while the static walking flag is set.
 * Step clips are chosen by the tag of the collider straight below, looked up in a dictionary built
 * in Start from the AudioFoot entries. A duplicate tag makes Add throw, and a tag with no entry
 * makes the lookup throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class Footstep : MonoBehaviour
{
    [SerializeField]
    private AudioSource foot;
    [SerializeField]
    private AudioSource breath;
    [SerializeField]
    private AudioFoot[] footsteps;
    [SerializeField]
    private float tick;
    [SerializeField]
    private float bTick;
    [SerializeField]
    private float pan;
    private Dictionary<string, AudioClip[]> dictionary = new Dictionary<string, AudioClip[]>();
    private RaycastHit hit;
    [SerializeField]
    private AudioClip[] breathing;
    private float nT;
    private float nt2;
    private float side;
    public static bool walking;
    [SerializeField]
    private Transform cam;
    [SerializeField]
    private float x;
    [SerializeField]
    private float y;
    [SerializeField]
    private AnimationCurve curve;
    private Vector3 cStart;
    void Start()
    {
        foreach (AudioFoot i in footsteps) {
            dictionary.Add(i.tag, i.clips);
        }
        cStart = cam.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > nT && walking)
        {
            // Louder breathing shortens the step interval, by 0.3 seconds at full volume.
            nT = Time.time + tick - breath.volume * 0.3f;
            side = (side + 1) % 2;
            if (Physics.Raycast(transform.position, Vector3.down, out hit))
            {
                AudioClip[] clips = dictionary[hit.collider.tag];
                foot.clip = clips[Random.Range(0, clips.Length)];
                // side alternates 0 and 1, so the pan alternates between -pan and +pan.
                foot.panStereo = (side * 2 - 1) * pan;
                foot.Play();
                
            }
        }
        if (walking)
        {
            // (nT - Time.time)/tick runs from 1 down to 0 over each step and samples the curve for
            // the bob height.
            cam.localPosition = Vector3.Lerp(cam.localPosition, cStart + new Vector3(0, curve.Evaluate((nT-Time.time)/tick) * y, 0), Time.deltaTime * 6f);
        } else
        {
            cam.localPosition = Vector3.Lerp(cam.localPosition, cStart, Time.deltaTime * 6f);
        }
        if (Time.time > nt2 && walking) {
            nt2 = Time.time + bTick - breath.volume * 2f;
            breath.PlayOneShot(breathing[Random.Range(0, breathing.Length)]);
        }
    }
}
[System.Serializable]
class AudioFoot
{
    public AudioClip[] clips;
    public string tag;
}
