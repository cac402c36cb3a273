using UnityEngine;

public class BarrelController : MonoBehaviour
{
    public float rate;
    public float amount;
    // Update is called once per frame
    void Update()
    {
        Shader.SetGlobalFloat("_Rate", rate);
        // Amount is entered in hundredths, so 50 in the inspector reaches the shaders as 0.5.
        Shader.SetGlobalFloat("_Amount", amount * 0.01f);
    }
}
