using UnityEngine;

/// <summary>
/// On the main camera. Radiation eases power; the screen's glitch shader reads it as _Glitch.
/// </summary>
public class ScreenGlitch : MonoBehaviour
{
    public static float power;
    // Update is called once per frame
    void Update()
    {
        Shader.SetGlobalFloat("_Glitch", power);
    }
}
