/*
 * Fires the main animator's End trigger when any collider enters.
 */
using UnityEngine;

public class Ending : MonoBehaviour
{
    [SerializeField]
    private Animator mainAnimator;
    void Start()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        mainAnimator.SetTrigger("End");
    }
}
