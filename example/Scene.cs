// The start: it does the engine's part for the scripts in src/. It builds one scene from the real
// classes, with the serialized values a scene file would set, runs frames from typed lines and
// prints what the scripts change. A line is a frame count, then what is held through those frames:
// Mouse0, Mouse1, a key's name (E, Escape) or Axis=value, with _ for a space (Vertical=1, Mouse_X=2).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public static Transform player, head, cam, watcher;
    public static AudioSource foot, breath, voice, radio, pop;
    public static Light flashlight;
    public static Image hand, flashIcon;
    public static DoorController door1, door2;
    public static TextMeshProUGUI text, photoList;
    public static GameObject lamp, note, candle, ghost, volume1, volume2;
    public static ImportantObject doll, mirror;
    public static ParticleSystem particles;
    public static Animator animator;
    public static CameraController cameraController;
    public static Material grass;
    /// <summary>
    /// The End object's AnimQuit, which Run calls itself once the ending's two seconds are up.
    /// </summary>
    private static AnimQuit animQuit;
    /// <summary>
    /// -1 until the End trigger is seen, then the Time.time at which to quit, then float.MaxValue
    /// after Quit, so each step of the ending runs once per Build.
    /// </summary>
    private static float endAt;

    /// <summary>
    /// Build runs once; each line is run, then echoed with the state after it, even the line on
    /// which the game quits, and reading stops there or at end of input.
    /// </summary>
    public static void Main()
    {
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            bool playing = Run(line);
            Console.WriteLine("> " + line + "\n" + State());
            if (!playing)
            {
                break;
            }
        }
    }

    /// <summary>
    /// localPosition is set after the parent, so x, y, z are relative to it, or world coordinates
    /// when there is none.
    /// </summary>
    private static GameObject Make(string name, float x, float y, float z, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    // Adds a component and sets its fields by name, as a scene file would.
    private static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        // fields holds name-value pairs, as in "speed", 4f, "lookSpeed", 3f.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // An odd count, a misspelt name or a private field declared in a base class throws
            // here; the value has to fit the field's type.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        }
        return c;
    }

    private static AudioSource Sound(GameObject g, string clip, float length) => Add<AudioSource>(g, "clip", new AudioClip(clip, length));

    private static GameObject Box(string name, Vector3 position, Vector3 scale, bool trigger)
    {
        GameObject g = Make(name, position.x, position.y, position.z);
        g.transform.localScale = scale;
        Add<BoxCollider>(g, "isTrigger", trigger);
        return g;
    }

    private static AudioFoot Steps(string tag) => new AudioFoot { tag = tag, clips = new[] { new AudioClip(tag + " 1", 0.3f), new AudioClip(tag + " 2", 0.3f) } };

    private static DoorController Door(string name, float z)
    {
        // The door sits at its hinge's origin, the hinge half a unit left of x 0 at the given z,
        // so DoorAngle can compare the door's forward with the hinge's.
        GameObject d = Make(name, 0, 0, 0, Make(name + " hinge", -0.5f, 0, z).transform);
        // The collider is offset half a unit along x, so it spans x 0 to 1 from the hinge, 0 to 2
        // high and 0.1 thick.
        Add<BoxCollider>(d, "center", new Vector3(0.5f, 1, 0), "size", new Vector3(1, 2, 0.1f));
        Sound(d, "creak", 1.5f);
        return Add<DoorController>(d, "minRot", 0f, "maxRot", -90f, "power", 1f, "speed", 5f, "offset", new Vector3(0.9f, 1, 0), "line", Add<LineRenderer>(d));
    }

    private static ImportantObject Target(string name, Vector3 position, GameObject linked, bool state)
    {
        GameObject g = Box(name, position, Vector3.one * 0.5f, false);
        // eventName and photoName are both the name, the strings the PhotoToTake entries and the
        // Mirror spook match; triggerObjects pairs one object with a state.
        return Add<ImportantObject>(g, "eventName", name, "photoName", name, "triggerObjects", new[] { new objectState { gameObject = linked, state = state } });
    }

    private static GameObject Volume(string name, float z, params object[] fields)
    {
        // A 4 by 2 by 2 trigger at height 1, so Volume 1 at z 6 spans z 5 to 7 and x -2 to 2
        // across the player's path.
        GameObject g = Box(name, new Vector3(0, 1, z), new Vector3(4, 2, 2), true);
        Add<EventTrigger>(g, fields);
        return g;
    }

    public static void Build()
    {
        // Reset empties the world, zeroes time and reseeds Random, so a later Build starts as the
        // first did; endAt -1 re-arms the ending.
        Engine.Reset();
        endAt = -1;
        // Both floors have their tops at y 0: wood spans z -5 to 15 and concrete z 15 to 40, so
        // the floor tag under the player changes at z 15.
        Box("Wood floor", new Vector3(0, -0.5f, 5), new Vector3(20, 1, 20), false).tag = "Wood";
        Box("Concrete floor", new Vector3(0, -0.5f, 27.5f), new Vector3(20, 1, 25), false).tag = "Concrete";

        GameObject p = Make("Player", 0, 1, 0);
        p.tag = "Player";
        player = p.transform;
        // The non-trigger body the volumes, the radiation zone and End detect; the floors only
        // touch the volumes' bottoms at y 0, which Overlap's strict comparisons don't count.
        Add<SphereCollider>(p);
        // The head sits 0.6 above the player's y 1, at 1.6, the height the camera, torch and flash
        // start at.
        head = Make("Head", 0, 0.6f, 0, player).transform;
        FirstPersonDrifter drifter = Add<FirstPersonDrifter>(p, "speed", 4f, "lookSpeed", 3f, "head", head);
        foot = Add<AudioSource>(p);
        breath = Add<AudioSource>(p, "volume", 0.5f);
        Add<Footstep>(p, "foot", foot, "breath", breath, "tick", 0.5f, "bTick", 3f, "pan", 0.3f, "cam", head, "y", 0.05f,
            "curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)),
            "breathing", new[] { new AudioClip("breath 1", 1), new AudioClip("breath 2", 1) },
            "footsteps", new[] { Steps("Wood"), Steps("Concrete") });

        GameObject endView = Make("Ending view", 0, 5, 36);
        endView.transform.localRotation = Quaternion.Euler(30, 180, 0);
        GameObject c = Make("Main Camera", 0, 1.6f, 0);
        c.tag = "MainCamera";
        cam = c.transform;
        Add<Camera>(c);
        // head is the first reference and the ending view the second; Run sets mode to 1 when the
        // ending starts.
        cameraController = Add<CameraController>(c, "refrenceObjects", new[] { head, endView.transform });
        GameObject torch = Make("Flashlight", 0, 1.6f, 0);
        flashlight = Add<Light>(torch);
        Flashlight flashlightControl = Add<Flashlight>(c, "lightTrans", torch.transform, "speed", 5f, "tick", 1f, "canChange", true);
        GameObject canvas = Make("Camera canvas", 0, 0, 0);
        hand = Add<Image>(Make("Hand", 0, 0, 0, canvas.transform));
        flashIcon = Add<Image>(Make("Flash icon", 0, 0, 0, canvas.transform));
        Image shutter = Add<Image>(Make("Shutter", 0, 0, 0), "enabled", false);
        Light flash = Add<Light>(Make("Flash", 0, 1.6f, 0), "enabled", false);
        Add<Interaction>(c, "hand", hand, "flashImage", flashIcon, "photoBlack", shutter, "cameraSound", Sound(c, "shutter", 0.3f),
            "open", new Sprite { name = "open" }, "closed", new Sprite { name = "closed" }, "lockedSprite", new Sprite { name = "locked" },
            "flash", flash, "drifter", drifter, "cameraCanvas", canvas, "flashLight", flashlightControl);
        Add<ScreenGlitch>(c);

        GameObject v = Make("Voice", 0, 0, 0);
        voice = Add<AudioSource>(v);
        // TalkingController and TextDisplay fetch their components in Start, on the first Step;
        // until then their statics are null, or still a previous Build's.
        Add<TalkingController>(v);
        GameObject t = Make("Text", 0, 0, 0);
        text = Add<TextMeshProUGUI>(t);
        Add<TextDisplay>(t);
        ghost = Make("Ghost", 0, 1, 14);
        ghost.SetActive(false);
        // The ghost starts inactive and this spook needs currentTriggerCount to reach 2, the
        // number of volumes set with spook true.
        Add<SpookController>(Make("SpookController", 0, 0, 0), "spooks", new[] { new Spook { eventName = "Mirror", triggerCount = 2, objects = new[] { new objectState { gameObject = ghost, state = true } } } });

        door1 = Door("Door 1", 3);
        door2 = Door("Door 2", 9);
        note = Make("Note", 2, 1, 8);
        note.SetActive(false);
        candle = Make("Candle", 3, 1, 14);
        // The doll is linked to the inactive note with state true, the mirror to the active candle
        // with state false.
        doll = Target("Doll", new Vector3(2, 1, 7.5f), note, true);
        mirror = Target("Mirror", new Vector3(3, 1.5f, 15), candle, false);
        GameObject list = Make("Photo list", 0, 0, 0);
        photoList = Add<TextMeshProUGUI>(list);
        Add<PhotoTracker>(list, "photoText", photoList, "objects", new[] { doll, mirror },
            "photos", new[] { new PhotoToTake { photoEvent = "Doll" }, new PhotoToTake { photoEvent = "Mirror" } });

        lamp = Make("Lamp", -2, 2, 6);
        Make("Bulb", 0, -0.3f, 0, lamp.transform);
        radio = Sound(Make("Radio", 2, 1, 6), "static", 1);
        volume1 = Volume("Volume 1", 6, "displayText", "Find the doll.", "clip", new AudioClip("line 1", 2), "objects", new[] { lamp },
            "doors", new[] { new DoorObj { door = door2, open = true, locked = true } }, "audio", new[] { new AudioClipObj { audioSource = radio, wait = 1 } },
            "important", new[] { doll }, "spook", true);
        volume2 = Volume("Volume 2", 12, "clip", new AudioClip("line 2", 2), "spook", true);

        GameObject zone = Make("Radiation", 0, 1.5f, 18);
        Add<SphereCollider>(zone, "radius", 1.5f, "isTrigger", true);
        // The particles share the trigger's object, so while they play each frame sends it
        // OnParticleCollision for each collider inside.
        particles = Add<ParticleSystem>(zone);
        pop = Sound(zone, "pop", 0.1f);
        Add<Radiation>(zone, "power", 0.5f, "pop", pop);

        GameObject end = Box("End", new Vector3(0, 1, 30), new Vector3(4, 2, 2), true);
        animator = Add<Animator>(end);
        Add<Ending>(end, "mainAnimator", animator);
        animQuit = Add<AnimQuit>(end);

        watcher = Make("Watcher", 4, 1.5f, 10).transform;
        Add<LookAt>(watcher.gameObject, "player", player, "speed", 2f);
        Add<BarrelController>(Make("Barrel", -4, 0.5f, 10), "rate", 2f, "amount", 50f);
        GameObject g = Make("Grass", 0, 0, -2);
        grass = new Material();
        Add<MeshFilter>(g, "sharedMesh", new Mesh());
        Add<Renderer>(g);
        Add<GrassInstancing>(g, "mat", grass, "count", 5, "stepDistance", 0.02f, "maxDist", 10f);
    }

    // Runs one typed line; false once the game has quit.
    public static bool Run(string line)
    {
        // The first word is the frame count and the rest are held, e.g. "10 Vertical=1 E" walks
        // forward ten frames holding E.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Nothing carries over from the previous line, so a held key is typed on each line; E
        // typed on two lines in a row is still one press, as the last frame's keys are remembered.
        Input.held.Clear();
        Input.axes.Clear();
        for (int i = 1; i < words.Length; i++)
        {
            string[] axis = words[i].Split('=');
            if (axis.Length == 2)
            {
                Input.axes[axis[0].Replace('_', ' ')] = float.Parse(axis[1]);
            }
            else
            {
                Input.held.Add(words[i]);
            }
        }
        // An empty line runs no frames and just prints the state; the count stops early on the
        // frame the game quits.
        for (int i = words.Length == 0 ? 0 : int.Parse(words[0]); i > 0 && !Application.quitting; i--)
        {
            Engine.Step();
            // The End clip's part: the ending view at once, and two seconds later the clip's event.
            if (endAt < 0 && animator.triggers.Contains("End"))
            {
                cameraController.mode = 1;
                endAt = Time.time + 2;
            }
            if (endAt >= 0 && Time.time >= endAt)
            {
                endAt = float.MaxValue;
                animQuit.Quit();
            }
        }
        return !Application.quitting;
    }

    private static string On(bool on) => on ? "on" : "off";

    /// <summary>
    /// Signed degrees about up, positive turning right: from forward to right gives 90.
    /// </summary>
    private static float Yaw(Vector3 from, Vector3 to) => Vector3.SignedAngle(from, to, Vector3.up);

    // A door's swing from its hinge's forward, in degrees.
    public static float DoorAngle(DoorController door) => Yaw(door.transform.parent.forward, door.transform.forward);

    public static string State()
    {
        // Photos are counted as the files in PhotoAlbum under the working directory, 0 while it
        // doesn't exist.
        string album = Directory.GetCurrentDirectory() + "/PhotoAlbum";
        List<string> objects = new List<string>();
        foreach (GameObject g in new[] { lamp, note, candle, ghost, volume1, volume2 })
        {
            objects.Add(g.name + " " + On(g.activeSelf));
        }
        // A hand with alpha 0 shows as no cursor, and each gizmo line is stored as two points,
        // hence the halving.
        return string.Join("\n",
            $"time: {Time.time:0.00}",
            $"player: {player.position} turn {Yaw(Vector3.forward, player.forward):0}",
            $"walking: {Footstep.walking}; step: {foot.clip?.name ?? "none"} pan {foot.panStereo:0.0}; breaths: {breath.plays}",
            $"flashlight: {On(flashlight.enabled)}; flash image: {On(flashIcon.enabled)}; _On: {Shader.GetGlobalFloat("_On"):0.000}",
            $"cursor: {(hand.color.a == 0 ? "none" : hand.sprite.name)}",
            $"door 1: {DoorAngle(door1):0} degrees, locked {door1.locked}",
            $"door 2: {DoorAngle(door2):0} degrees, locked {door2.locked}",
            $"text: {text.text}",
            $"photo list ({(photoList.gameObject.activeSelf ? "shown" : "hidden")}): {photoList.text.Replace("\n", " ")}",
            $"album: {(Directory.Exists(album) ? Directory.GetFiles(album).Length : 0)} photos",
            $"spook count: {SpookController.currentTriggerCount}",
            $"objects: {string.Join(", ", objects)}",
            $"voice: {(voice.isPlaying ? voice.clip.name : "silent")}; radio plays: {radio.plays}",
            $"particles: {On(particles.isPlaying)}; pops: {pop.plays}; _Glitch: {Shader.GetGlobalFloat("_Glitch"):0.000}",
            $"animator: {string.Join(" ", animator.triggers)}; camera mode {cameraController.mode} at {cam.position}",
            $"watcher facing: {watcher.forward}",
            $"_Rate: {Shader.GetGlobalFloat("_Rate")}; _Amount: {Shader.GetGlobalFloat("_Amount")}",
            $"grass shells: {Graphics.drawn.Count}; gizmo lines: {Gizmos.lines.Count / 2}",
            $"quit: {Application.quitting}");
    }
}
