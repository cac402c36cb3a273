/*
 * Each frame, copies position and rotation from the reference transform at index mode; mode must
 * be a valid index into refrenceObjects.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private Transform[] refrenceObjects;
    private Transform thisTrans;
    public int mode;
    void Start()
    {
        thisTrans = transform;
    }

    // Update is called once per frame
    void Update()
    {
        thisTrans.position = refrenceObjects[mode].position;
        thisTrans.rotation = refrenceObjects[mode].rotation;
    }
}
