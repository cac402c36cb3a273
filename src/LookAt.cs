/*
 * Turns to face a point that eases from the initial forward toward the player, at a rate set by
 * speed.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    private Transform thisTrans;
    [SerializeField]
    private Transform player;
    [SerializeField] 
    private float speed;
    private Vector3 cPos;
    void Start()
    {
        thisTrans = transform;
        cPos = thisTrans.position + thisTrans.forward;
    }

    // Update is called once per frame
    void Update()
    {
        cPos = Vector3.Lerp(cPos, player.position, Time.deltaTime * speed);
        thisTrans.LookAt(cPos);
    }
}
