using TMPro;
using UnityEngine;

/// <summary>
/// On the on-screen text object. Volumes and photo targets reach its text through the static calls.
/// </summary>
public class TextDisplay : MonoBehaviour
{
    private static TextMeshProUGUI textMesh;
    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    public static void SetText(string text)
    {
        textMesh.text = text;
    }

    public static void ClearText()
    {
        textMesh.text = "";
    }
}
