using UnityEngine;

/// <summary>
/// Empty component. VisObject only holds a visibility flag.
/// </summary>
public class ObjectTracker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
public class VisObject {
    public bool isVisible;
}
