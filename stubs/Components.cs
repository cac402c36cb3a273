// Stands in for the rest of Unity's API the scripts call (UnityEngine, UnityEngine.Rendering,
// UnityEngine.UI, TMPro): time, input, audio, lights, particles, shaders, drawing and UI. Nothing is
// rendered or heard: each keeps the state that the start and the tests read.
using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Each frame lasts exactly 0.05 s here; Unity's deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 0.05f;
    }

    public static class Screen
    {
        public static int width => 320;
        public static int height => 180;
    }

    public enum KeyCode { E, Escape }

    // held and axes are what the start types in; a press counts as down on its first frame.
    public static class Input
    {
        public static HashSet<string> held = new HashSet<string>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<string> before = new HashSet<string>();
        /// <summary>
        /// The pointer never moves from the centre of a fixed 320 by 180 screen, unlike Unity's,
        /// which follows the mouse.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !before.Contains("Mouse" + button);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !before.Contains(key.ToString());
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        internal static void EndFrame() { before = new HashSet<string>(held); }
    }

    public static class Application
    {
        public static string dataPath = Directory.GetCurrentDirectory() + "/Data";
        public static bool isPlaying => true;
        public static bool quitting;
        /// <summary>
        /// Quit only sets quitting, which the start checks; Unity's ends the built player and is
        /// ignored in the editor.
        /// </summary>
        public static void Quit() { quitting = true; }
    }

    // The renderer is not rebuilt: a capture is a blank PNG of the screen's size times superSize.
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
            File.WriteAllBytes(filename, PngBuilder.Create(Screen.width * superSize, Screen.height * superSize, false).Save());
        }
    }

    public class AudioClip
    {
        public string name;
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float panStereo;
        public int plays;
        private float end;
        public bool isPlaying => Time.time < end;

        public void Play()
        {
            if (clip != null)
            {
                end = Time.time + clip.length;
                plays++;
            }
        }

        public void Stop() { end = 0; }
        public void PlayOneShot(AudioClip clip) { plays++; }
    }

    public class Light : Behaviour { }

    public class Animator : Behaviour
    {
        public HashSet<string> triggers = new HashSet<string>();
        /// <summary>
        /// A trigger stays in the set for good; Unity clears one when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Component { }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public static class Shader
    {
        private static Dictionary<string, float> globals = new Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out float value) ? value : 0;
    }

    public class MaterialPropertyBlock
    {
        private Dictionary<string, float[]> arrays = new Dictionary<string, float[]>();
        public void SetFloatArray(string name, List<float> values) { arrays[name] = values.ToArray(); }
        public float[] GetFloatArray(string name) => arrays.TryGetValue(name, out float[] values) ? values : null;
    }

    // A material keeps its float arrays as a property block does.
    public class Material : MaterialPropertyBlock { }

    public class Mesh { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh => sharedMesh;
    }

    public static class Graphics
    {
        // The instances drawn this frame.
        public static List<Matrix4x4> drawn = new List<Matrix4x4>();

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows)
        {
            if (count > matrices.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
            drawn.AddRange(matrices[..count]);
        }
    }

    // What was drawn this frame: the wire cubes' centres, and each line's two ends in turn.
    public static class Gizmos
    {
        public static Color color;
        public static List<Vector3> cubes = new List<Vector3>();
        public static List<Vector3> lines = new List<Vector3>();
        public static void DrawWireCube(Vector3 center, Vector3 size) { cubes.Add(center); }
        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(from); lines.Add(to); }
    }

    public class Sprite
    {
        public string name;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
