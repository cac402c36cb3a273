using UnityEngine;

/// <summary>
/// The player's controller. Moves along the player's own axes, turns it about the up axis and tilts
/// the head, and tells Footstep while the player walks.
/// </summary>
public class FirstPersonDrifter : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private float lookSpeed;
    [SerializeField]
    private Transform head;
    private float tilt;
    // Update is called once per frame
    void Update()
    {
        Vector3 move = (transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal")) * speed * Time.deltaTime;
        transform.position += move;
        transform.rotation = Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0) * transform.rotation;
        // Mouse Y up tilts the head up, at most 80 degrees either way.
        tilt = Mathf.Clamp(tilt - Input.GetAxis("Mouse Y") * lookSpeed, -80, 80);
        head.localRotation = Quaternion.Euler(tilt, 0, 0);
        Footstep.walking = move.magnitude > 0;
    }
}
