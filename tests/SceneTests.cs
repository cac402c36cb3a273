/*
 * Builds the game's scene in the test process and drives it by handing text lines to Scene.Run.
 * Each line seems to hold a count followed by the keys and axis values to apply. The tests then
 * check the scene's objects, the shader globals, the gizmo and draw records, and the files
 * written. Trigger counts, glitch power, shader globals and the object lists are static and shared
 * across tests, so the assembly attribute below runs tests one at a time. One test instead starts
 * the built game as its own dotnet process and checks what it prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using BigGustave;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the start's scene and types lines into it, as a player would.
public class SceneTests
{
    /// <summary>
    /// Zeroes the static trigger count and glitch power before rebuilding, so each test starts from
    /// zero whatever ran before it; calling Play a second time in one test starts a fresh scene the
    /// same way.
    /// </summary>
    private static void Play(params string[] lines)
    {
        SpookController.currentTriggerCount = 0;
        ScreenGlitch.power = 0;
        Scene.Build();
        Run(lines);
    }

    /// <summary>
    /// Resets nothing, so each call carries on from the state the earlier lines left.
    /// </summary>
    private static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Scene.Run(line);
        }
    }

    [Fact]
    public void WalkingAndTurningMoveAndTurnThePlayerAndTiltTheHead()
    {
        Play("10 Vertical=1", "10 Mouse_X=3", "5 Vertical=-1 Mouse_Y=20");
        // Compared through ToString, so the check is made on the rounded text and small float
        // error does not fail it.
        Assert.Equal(new Vector3(-1, 1, 2).ToString(), Scene.player.position.ToString());
        Assert.Equal(90, Vector3.SignedAngle(Vector3.forward, Scene.player.forward, Vector3.up), 1.0);
        Assert.Equal(80, Vector3.Angle(Scene.player.forward, Scene.head.forward), 1.0);
        Assert.True(Scene.head.forward.y > 0);
    }

    [Fact]
    public void StepsPlayTheFloorsClipsPannedToAlternateSidesAndBreathingPlays()
    {
        Play("1 Vertical=1");
        // [..4] keeps the first four characters, so any clip whose name starts with Wood passes;
        // the first step pans to 0.3 and a later one to -0.3.
        Assert.Equal(("Wood", 0.3f), (Scene.foot.clip.name[..4], Scene.foot.panStereo));
        Run("8 Vertical=1");
        Assert.Equal(-0.3f, Scene.foot.panStereo);
        Run("70 Vertical=1");
        Assert.StartsWith("Concrete", Scene.foot.clip.name);
        Assert.True(Scene.breath.plays > 0);
    }

    [Fact]
    public void ETogglesTheFlashlightOnceWhileHeldAndMouse1TogglesItToo()
    {
        // E held for ten lines toggles only once, so the light ends off; the bare "1" line holds
        // no key, which lets Mouse1 count as a fresh press that turns the light back on.
        Play("10 E");
        Assert.False(Scene.flashlight.enabled);
        Run("1", "10 Mouse1");
        Assert.True(Scene.flashlight.enabled);
    }

    [Fact]
    public void EscapeHeldTwoSecondsQuitsAndAShortPressDoesNot()
    {
        Play("10 Escape", "1");
        Assert.False(Application.quitting);
        // A ten-line press followed by a release did not quit; 45 lines held, about the two
        // seconds named by the test, does.
        Run("45 Escape");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void ADoorShowsTheHandsAndSwingsWhenDraggedAndTheLockedDoorStaysShut()
    {
        Play("1");
        Assert.Contains("cursor: open", Scene.State());
        Run("5 Mouse0", "10 Mouse0 Mouse_X=2");
        Assert.Contains("cursor: closed", Scene.State());
        Run("20");
        // After a drag with Mouse_X=2 and 20 idle lines to settle, door 1 rests somewhere between
        // -90 and -10 degrees.
        Assert.InRange(Scene.DoorAngle(Scene.door1), -90, -10);
        Run("20 Mouse_X=-1", "35 Vertical=1");
        Assert.Contains("cursor: locked", Scene.State());
        Run("5 Mouse0", "10 Mouse0 Mouse_X=2", "20");
        Assert.Equal(0, Scene.DoorAngle(Scene.door2), 1.0);
    }

    [Fact]
    public void AClickWithNoDoorUnderTheCursorSavesAPhotoAtTwiceTheScreensSize()
    {
        // Removes any album left by an earlier run, so Assert.Single sees only the photo taken
        // here.
        string album = Directory.GetCurrentDirectory() + "/PhotoAlbum";
        if (Directory.Exists(album))
        {
            Directory.Delete(album, true);
        }
        Play("4 Mouse_X=1", "1 Mouse0", "10");
        Png png = Png.Open(File.ReadAllBytes(Assert.Single(Directory.GetFiles(album, "DCIM-*.png"))));
        Assert.Equal((640, 360), (png.Width, png.Height));
    }

    [Fact]
    public void ATargetInReachFiresOnceAndOneOutOfReachDoesNot()
    {
        Play("4 Mouse_X=1", "1 Mouse0", "10");
        // The first photo is taken with no target in reach, so no list entry is struck through.
        Assert.DoesNotContain("<s>", Scene.photoList.text);
        Run("4 Mouse_X=-1", "25 Vertical=1", "1 Mouse0", "10");
        Assert.True(Scene.note.activeSelf);
        Assert.Equal("- <s>Doll</s>\n- Mirror\n", Scene.photoList.text);
        Assert.Equal("", Scene.text.text);
        // The note is hidden by hand, so a new photo can only show it again if a taken target
        // fires twice, which it must not.
        Scene.note.SetActive(false);
        Run("1", "1 Mouse0", "10");
        Assert.False(Scene.note.activeSelf);
    }

    [Fact]
    public void TheListHidesOnceBothTargetsAreTaken()
    {
        Play("30 Vertical=1", "1");
        Assert.True(Scene.photoList.gameObject.activeSelf);
        Run("5 Mouse_X=3", "1 Mouse0", "10");
        Assert.False(Scene.photoList.gameObject.activeSelf);
    }

    [Fact]
    public void TheFirstVolumeRunsItsEventsOnceAndTheEmptyTextVolumeKeepsTheText()
    {
        Play("1 Vertical=1");
        // Door 2 rests 10 degrees off its hinge; closed, it must come back there.
        typeof(DoorController).GetField("minRot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Scene.door2, -10f);
        Run("24 Vertical=1");
        Assert.Equal("Find the doll.", Scene.text.text);
        Assert.Equal("line 1", Scene.voice.clip.name);
        Assert.True(Scene.voice.isPlaying && Scene.lamp.activeSelf && Scene.doll.enabled && Scene.door2.locked);
        // The first volume has raised the count to 1, and the radio has not played yet; 30 more
        // lines later it has played once.
        Assert.Equal((1, 0), (SpookController.currentTriggerCount, Scene.radio.plays));
        Run("30");
        Assert.Equal(1, Scene.radio.plays);
        Assert.Equal(-10, Scene.DoorAngle(Scene.door2), 1.0);
        Run("20");
        Assert.False(Scene.volume1.activeSelf);
        Run("30 Vertical=1");
        // The second volume, whose text is empty, keeps the first volume's text and raises the
        // count to 2.
        Assert.Equal(("Find the doll.", 2), (Scene.text.text, SpookController.currentTriggerCount));
    }

    [Fact]
    public void TheSpooksEventSetsItsObjectsOnlyAfterEnoughSpookVolumes()
    {
        Play("35 Vertical=1", "5 Mouse_X=3", "1 Mouse0", "10");
        Assert.True(Scene.mirror.taken);
        Assert.False(Scene.ghost.activeSelf);
        // Play rebuilds the scene, and this walk is longer than the 35 lines above before the
        // mirror is taken, so now the ghost shows.
        Play("55 Vertical=1", "5 Mouse_X=3", "1 Mouse0", "10");
        Assert.True(Scene.ghost.activeSelf);
    }

    [Fact]
    public void TheRadiationZonePlaysParticlesAndGlitchesMoreNearItsCentre()
    {
        Play("84 Vertical=1", "40");
        float edge = Shader.GetGlobalFloat("_Glitch");
        Assert.True(Scene.particles.isPlaying && edge > 0);
        // Six more lines of walking go deeper into the zone, which must raise _Glitch by more than
        // 0.2 over the edge value.
        Run("6 Vertical=1", "40");
        Assert.True(Shader.GetGlobalFloat("_Glitch") > edge + 0.2f);
        Run("20 Vertical=1");
        float left = Shader.GetGlobalFloat("_Glitch");
        Assert.True(!Scene.particles.isPlaying && left >= 0);
        // Scaled three times, the zone reaches the player again, near its edge.
        Scene.particles.transform.localScale = Vector3.one * 3;
        Run("40");
        Assert.True(Shader.GetGlobalFloat("_Glitch") > left);
    }

    [Fact]
    public void TheEndVolumeShowsTheEndingViewListsTheAlbumAndQuits()
    {
        string dir = AppContext.BaseDirectory;
        // The test binary sits four folders below the project, so ../../../../stubs reaches the
        // stubs folder; putting it first on PATH, with the Unix ':' separator, makes programs the
        // game starts be found there first.
        string stubs = Path.GetFullPath(Path.Combine(dir, "../../../../stubs"));
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(dir, "example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = dir };
        start.Environment["PATH"] = stubs + ":" + start.Environment["PATH"];
        Process game = Process.Start(start);
        // All input is written and stdin closed before reading, so the game meets end of input
        // after the last line; reading output to the end before WaitForExit keeps a full pipe from
        // blocking the child.
        game.StandardInput.Write("4 Mouse_X=1\n1 Mouse0\n10\n4 Mouse_X=-1\n150 Vertical=1\n50\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        Assert.Contains("animator: End; camera mode 1 at (0.00, 5.00, 36.00)", output);
        // Explorer runs beside the quitting game, so its lines may come before or after the last state.
        Assert.Contains("explorer: " + dir + "PhotoAlbum/\n", output);
        Assert.Contains("\nDCIM-", output);
        Assert.Contains("quit: True", output);
    }

    [Fact]
    public void TheWatcherTurnsTowardThePlayer()
    {
        Play("40");
        // After 40 lines the watcher must face the player to within 5 degrees.
        Assert.True(Vector3.Angle(Scene.watcher.forward, Scene.player.position - Scene.watcher.position) < 5);
    }

    [Fact]
    public void TheBarrelsRateAndAmountReachTheShadersTheAmountInHundredths()
    {
        // The shader globals are static and outlive other tests, so zeroing them first proves that
        // 2 and 0.5 come from this scene; 0.5 is the amount divided by 100.
        Shader.SetGlobalFloat("_Rate", 0);
        Shader.SetGlobalFloat("_Amount", 0);
        Play("1");
        Assert.Equal((2f, 0.5f), (Shader.GetGlobalFloat("_Rate"), Shader.GetGlobalFloat("_Amount")));
    }

    [Fact]
    public void TheGrassDrawsCountShellsAtHeightsOfTheirShareOfCount()
    {
        Play("1");
        // With a count of 5, shell i sits at (i + 1) / 5, giving 0.2, 0.4, 0.6, 0.8 and 1.
        Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f }, Scene.grass.GetFloatArray("_Height"));
        Assert.Equal(5, Graphics.drawn.Count);
        // One matrix is recorded per shell; column3 holds a matrix's translation, so the fifth
        // shell is drawn at a height of 0.1.
        Assert.Equal(0.1f, Graphics.drawn[4].column3.y, 4);
    }

    [Fact]
    public void EachVolumeDrawsItsBoxAndItsLines()
    {
        Play("1");
        Assert.Equal(new[] { Scene.volume1.transform.position, Scene.volume2.transform.position }, Gizmos.cubes);
        // Lines are kept as start and end pairs: volume 1 to the lamp's first child, then volume 1
        // to the radio.
        Assert.Equal(new[] { Scene.volume1.transform.position, Scene.lamp.transform.GetChild(0).position, Scene.volume1.transform.position, Scene.radio.transform.position }, Gizmos.lines);
    }

    // The rules the scripts rest on.

    [Fact]
    public void ADoorStaysWithinItsLimitsWhicheverWayItIsDraggedAndItsCreakFollowsItsAngle()
    {
        // Dragging with Mouse_X=-2 pushes against the closed limit, so door 1 stays at 0 degrees.
        Play("5 Mouse0", "10 Mouse0 Mouse_X=-2", "20");
        Assert.Equal(0, Scene.DoorAngle(Scene.door1), 1.0);
        Run("20 Mouse_X=1", "5 Mouse0", "10 Mouse0 Mouse_X=2", "10 Mouse0 Mouse_X=1");
        AudioSource creak = Scene.door1.GetComponent<AudioSource>();
        Assert.True(creak.volume > 0);
        Run("30 Mouse0", "60");
        // A long drag stops at the -90 limit, and once the door is still, the creak volume falls
        // to 0.
        Assert.Equal(-90, Scene.DoorAngle(Scene.door1), 1.0);
        Assert.Equal(0, creak.volume);
    }

    [Fact]
    public void AClickHeldDownTakesNoSecondPhoto()
    {
        Play("4 Mouse_X=1", "30 Mouse0");
        AudioSource shutter = Scene.cam.GetComponent<AudioSource>();
        // Thirty lines of holding the button take only one photo; a release followed by a new
        // press takes the second.
        Assert.Equal(1, shutter.plays);
        Run("1", "1 Mouse0");
        Assert.Equal(2, shutter.plays);
    }

    [Fact]
    public void AVoiceLineAlreadyPlayingIsNotReplaced()
    {
        Play("60 Vertical=1");
        Assert.Equal(("line 1", 1), (Scene.voice.clip.name, Scene.voice.plays));
    }
}
