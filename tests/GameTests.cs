/*
 * Drives the game's scene through a stepped clock and checks spawning, touch aiming, moving
 * platforms and online matchmaking. Each test rebuilds the scene with Example.BuildScene and then
 * advances time with Frames.Run, which steps Engine in fixed 1/60 s frames. Touch input is put
 * into Engine.touches before a zero-length run, so the next step handles it. The assembly
 * attribute turns off parallel runs because the tests share static state: the Instance singletons,
 * Engine's lists and the process-wide Console output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Frames
{
    public static void Run(float seconds)
    {
        // The frame count is seconds times 60, rounded, but never below one. Run(0) still steps
        // one frame, Run(1/30f) steps 2 and Run(0.6f) steps 36.
        for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++) Engine.Step(1 / 60f);
    }

    // One frame with these touches, as (finger, phase, x, y).
    public static void Touch(params (int, TouchPhase, float, float)[] touches)
    {
        // Each tuple becomes a Touch in Engine.touches, and the single frame from Run(0) processes
        // all of them together.
        foreach (var (finger, phase, x, y) in touches) Engine.touches.Add(new Touch { fingerId = finger, phase = phase, position = new Vector2(x, y) });
        Run(0);
    }

    public static StringWriter Log()
    {
        var log = new StringWriter();
        // SetOut replaces the output for the whole process, so every later Console write lands in
        // this writer until another call replaces it.
        Console.SetOut(log);
        return log;
    }

    /// <summary>
    /// Blocks are found only by the "Block" name prefix, among objects in Engine.scene.
    /// </summary>
    public static GameObject[] Blocks() => Engine.scene.Where(g => g.name.StartsWith("Block")).ToArray();
}

public class SpawnTests
{
    /// <summary>
    /// Checks that the value lies in the range and has no fraction: -15 passes, but -15.5 and -22
    /// fail.
    /// </summary>
    static void AssertWhole(float v, int min, int max)
    {
        Assert.InRange(v, min, max);
        Assert.Equal(MathF.Round(v), v);
    }

    [Fact]
    public void MatchStartPlacesBothPlayersLowThenRaisesThem()
    {
        Example.BuildScene();
        // Two frames in, player one still sits at the low starting height of -21. After 0.6 s
        // more, both players are on whole-number spots, one on each side.
        Frames.Run(1 / 30f);
        Assert.Equal(-21, AimingVikingsPlayerOne.Instance.transform.position.y);
        Frames.Run(0.6f);
        var one = AimingVikingsPlayerOne.Instance.transform.position;
        var two = AimingVikingsPlayerTwo.Instance.transform.position;
        AssertWhole(one.x, -21, -12);
        AssertWhole(two.x, 12, 21);
        AssertWhole(one.y, -13, 5);
        AssertWhole(two.y, -13, 5);
        Assert.Empty(Frames.Blocks());
    }

    [Fact]
    public void RespawnMakesANewPlayerOfThatSideAfterTheDelay()
    {
        Example.BuildScene();
        Frames.Run(0.6f);
        var old = AimingVikingsPlayerTwo.Instance;
        // The old player two survives 0.9 s after SpawnTwo and is replaced by 1.6 s. That places
        // the respawn delay between those two times.
        Multi_Spawn_Controller.Instance.SpawnTwo();
        Frames.Run(0.9f);
        Assert.Same(old, AimingVikingsPlayerTwo.Instance);
        Frames.Run(0.7f);
        Assert.NotSame(old, AimingVikingsPlayerTwo.Instance);
        Assert.InRange(AimingVikingsPlayerTwo.Instance.transform.position.y, -13, 5);
    }

    [Fact]
    public void BlocksComeFromTheFifthRespawnAndANormalRespawnRemovesThem()
    {
        // A fixed seed makes the Random sequence repeat, so the same respawn produces the block
        // level on every run.
        Random.InitState(7);
        Example.BuildScene();
        Frames.Run(0.6f);
        bool blocked = false;
        for (int respawn = 1; respawn <= 40; respawn++)
        {
            Multi_Spawn_Controller.Instance.SpawnOne(0f);
            Frames.Run(0.6f);
            var player = AimingVikingsPlayerOne.Instance;
            var blocks = Frames.Blocks();
            // A block level may only come from the fifth respawn on. It keeps the player at -21
            // and creates exactly one block at a fixed spot. The test passes at the first normal,
            // block-free respawn after a block level, and it fails if 40 respawns never show that
            // sequence.
            if (player.IsBlockLevel)
            {
                Assert.True(respawn >= 5);
                Assert.Equal(-21, player.transform.position.y);
                Assert.Single(blocks);
                Assert.Equal("(0.00, -17.35, 0.00)", blocks[0].transform.position.ToString());
                blocked = true;
            }
            else
            {
                Assert.Empty(blocks);
                if (blocked) return;
            }
        }
        Assert.Fail("no block level followed by a normal respawn");
    }

    [Fact]
    public void NoRespawnOnceTheGameIsOver()
    {
        Example.BuildScene();
        Frames.Run(0.6f);
        var old = AimingVikingsPlayerOne.Instance;
        Multi_Spawn_Controller.Instance.SpawnOne();
        // The game is flagged over while the respawn is still pending. 1.5 s later the old player
        // must still be the instance.
        Multi_Score_Conroller.Instance.over_Game = true;
        Frames.Run(1.5f);
        Assert.Same(old, AimingVikingsPlayerOne.Instance);
    }
}

public class TouchTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so every touch test starts from a freshly
    /// built scene raised for 0.6 s.
    /// </summary>
    public TouchTests()
    {
        Example.BuildScene();
        Frames.Run(0.6f);
    }

    [Fact]
    public void DragOnTheLeftAimsAndThrowsPlayerOnesSpear()
    {
        var one = AimingVikingsPlayerOne.Instance;
        // A touch starting at x 300 selects player one: it sets isAiming and shows the held spear.
        Frames.Touch((0, TouchPhase.Began, 300, 540));
        Assert.True(one.isAiming);
        Assert.True(one.spear.activeSelf);
        Frames.Touch((0, TouchPhase.Moved, 200, 500));
        // Dragging left and down from (300, 540) to (200, 500) must tilt the spear between 1 and
        // 89 degrees.
        Assert.InRange(one.spear.transform.rotation.eulerAngles.z, 1, 89);
        Frames.Touch((0, TouchPhase.Ended, 200, 500));
        Assert.False(one.isAiming);
        Assert.False(one.spear.activeSelf);
        // The released spear is the only Rigidbody2D in the scene at this point. It must move
        // right over the next 0.5 s.
        var spear = Object.FindObjectOfType<Rigidbody2D>();
        float x = spear.transform.position.x;
        Frames.Run(0.5f);
        Assert.True(spear.transform.position.x > x);
        Assert.False(AimingVikingsPlayerTwo.Instance.isAiming);
    }

    [Fact]
    public void TwoFingersDriveBothPlayersAtOnce()
    {
        // Finger 0 starts on the right (x 1700) and finger 1 on the left (x 200). The finger id
        // therefore does not decide the player; the start side does.
        Frames.Touch((0, TouchPhase.Began, 1700, 600), (1, TouchPhase.Began, 200, 600));
        Assert.True(AimingVikingsPlayerOne.Instance.isAiming && AimingVikingsPlayerTwo.Instance.isAiming);
        Frames.Touch((0, TouchPhase.Moved, 1800, 560), (1, TouchPhase.Moved, 100, 560));
        Frames.Touch((0, TouchPhase.Ended, 1800, 560), (1, TouchPhase.Ended, 100, 560));
        // Sorted velocity signs of -1 and 1 show that one spear flies each way.
        var speeds = Object.FindObjectsOfType<Rigidbody2D>().Select(s => Math.Sign(s.velocity.x)).OrderBy(s => s);
        Assert.Equal(new[] { -1, 1 }, speeds);
    }

    [Fact]
    public void AFingerDraggingTowardAnIdlePlayerLeavesTheOtherFingersThrow()
    {
        // Both fingers start on the left side. Finger 0 drags right and is still held, while
        // finger 1 drags left and lets go. The throw from finger 1 alone must produce exactly one
        // spear.
        Frames.Touch((0, TouchPhase.Began, 300, 540), (1, TouchPhase.Began, 200, 540));
        Frames.Touch((0, TouchPhase.Moved, 400, 540), (1, TouchPhase.Moved, 100, 560));
        Frames.Touch((0, TouchPhase.Moved, 450, 540), (1, TouchPhase.Ended, 100, 560));
        Assert.Single(Object.FindObjectsOfType<Rigidbody2D>());
    }

    [Fact]
    public void TouchesAreIgnoredWhilePausedAndForADeadPlayer()
    {
        // A touch that begins while paused must not start aiming.
        PauseGame.instance.isPaused = true;
        Frames.Touch((0, TouchPhase.Began, 300, 540));
        Assert.False(AimingVikingsPlayerOne.Instance.isAiming);
        PauseGame.instance.isPaused = false;
        // A dead player two ignores a right-side touch: it neither aims nor shows its spear.
        AimingVikingsPlayerTwo.Instance.is_Dead = true;
        Frames.Touch((0, TouchPhase.Began, 1700, 540));
        Assert.False(AimingVikingsPlayerTwo.Instance.isAiming);
        Assert.False(AimingVikingsPlayerTwo.Instance.spear.activeSelf);
    }

    [Fact]
    public void AReleaseWithNoDragThrowsNothing()
    {
        // Releasing at the start point, with no drag, must create no spear body.
        Frames.Touch((0, TouchPhase.Began, 300, 540));
        Frames.Touch((0, TouchPhase.Ended, 300, 540));
        Assert.Empty(Object.FindObjectsOfType<Rigidbody2D>());
    }
}

public class PlatformTests
{
    public PlatformTests()
    {
        Example.BuildScene();
    }

    [Fact]
    public void PlatformsSlideAndTurnWithTheirEase()
    {
        // After 1 s, the X platform has moved to 5, the Y platform to 4, and the rotating platform
        // has turned.
        Frames.Run(1);
        var rotate = Object.FindObjectOfType<Platform_Rotate_Controller_K>().Platform;
        Assert.Equal(5, Object.FindObjectOfType<Platform_Moving_X_Controller_K>().Platform.transform.position.x, 0.01);
        Assert.Equal(4, Object.FindObjectOfType<Platform_Moving_Y_Controller_K>().Platform.transform.position.y, 0.01);
        Assert.Equal(-90, rotate.transform.rotation.eulerAngles.z, 0.1);
    }

    [Fact]
    public void ALoopRestartsFromItsStartAndNoTurnUnlessIsRotate()
    {
        Object.FindObjectOfType<Platform_Rotate_Controller_K>().isRotate = false;
        // At 2.05 s the X platform is back within 0.5 of its start. With isRotate off, the angle
        // stays at 0.
        Frames.Run(2.05f);
        Assert.InRange(Object.FindObjectOfType<Platform_Moving_X_Controller_K>().Platform.transform.position.x, 0, 0.5f);
        Assert.Equal(0, Object.FindObjectOfType<Platform_Rotate_Controller_K>().Platform.transform.rotation.eulerAngles.z);
    }
}

public class OnlineTests
{
    /// <summary>
    /// Field initializers run before the constructor body, so the log also captures output from the
    /// scene build.
    /// </summary>
    readonly StringWriter log = Frames.Log();
    readonly Play host;

    public OnlineTests()
    {
        Example.BuildScene();
        Frames.Run(0);
        host = Object.FindObjectOfType<Play>();
    }

    /// <summary>
    /// Adds a fresh manager of type T on its own object and steps one frame before handing it back.
    /// </summary>
    static T Phone<T>() where T : NetworkManager, new()
    {
        var phone = new GameObject("Phone").AddComponent<T>();
        Frames.Run(0);
        return phone;
    }

    [Fact]
    public void PlayPairsTwoPhonesAndAThirdFindsTheMatchFull()
    {
        // With axe id 2, the second player's spear_bullet must be the loaded axe_2 NET prefab.
        PlayerInventory.current_axe_id = 2;
        host.play();
        host.OnMatchJoined();
        Assert.StartsWith("Player_One_Net", host.connection.players.Single().name);
        var second = Phone<Play>();
        second.play();
        second.OnMatchJoined();
        var two = second.connection.players.Single();
        Assert.StartsWith("Player_Two_Net", two.name);
        Assert.Same(Engine.resources["Prefabs/Axe/NET/axe_2"], two.GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet);
        var third = Phone<Play>();
        third.play();
        // The third phone fails to join, which the log records as "Match Join Failure", and ends
        // up with no connection.
        Assert.Null(third.connection);
        // Lines with OnServerAddPlayer are left out of the comparison. The final empty string
        // comes from splitting after the last newline.
        var lines = log.ToString().Split(Environment.NewLine).Where(l => !l.Contains("OnServerAddPlayer"));
        Assert.Equal(new[] { "No Matches Found", "Creating Match", "Match Created", "You are Server", "OnMatchJoined are Server",
            "Matches Found", "Match Joined", "You are Client", "OnMatchJoined are Client", "Matches Found", "ERROR: Match Join Failure", "" }, lines);
    }

    [Fact]
    public void JoinOrCreateHostsAMatchAfterFiveSeconds()
    {
        host.StartMatchMaker();
        host.StartCoroutine(host.joinOrCreate());
        // joinOrCreate waits about five seconds: there is no match at 4.9 s and a hosted match at
        // 5.1 s.
        Frames.Run(4.9f);
        Assert.Null(host.matchInfo);
        Frames.Run(0.2f);
        Assert.NotNull(host.matchInfo);
        Assert.StartsWith("Player_One_Net", host.connection.players.Single().name);
        Assert.Contains("You are Server", log.ToString());
    }

    [Fact]
    public void JoinOrCreateDoesNothingWhenAMatchIsSet()
    {
        host.StartMatchMaker();
        // A preset matchInfo makes the coroutine log "Done waiting" and skip "Join or create?". No
        // connection is ever made.
        host.matchInfo = new MatchInfo();
        host.StartCoroutine(host.joinOrCreate());
        Frames.Run(5.5f);
        Assert.Null(host.connection);
        Assert.Contains("Done waiting", log.ToString());
        Assert.DoesNotContain("Join or create?", log.ToString());
    }

    [Fact]
    public void NetManagerHandsOutPlayerOneTwoThenOneAgain()
    {
        PlayerInventory.current_axe_id = 1;
        var server = Phone<NetManager>();
        server.StartMatchMaker();
        // The callback starts hosting with the match it just created. The two clients then join
        // server.matchInfo.
        server.matchMaker.CreateMatch("m", 4, true, "", "", "", 0, 0, (ok, error, match) => server.StartHost(match));
        var second = Phone<NetManager>();
        second.StartClient(server.matchInfo);
        var third = Phone<NetManager>();
        third.StartClient(server.matchInfo);
        Assert.StartsWith("Player_One_Net", server.connection.players.Single().name);
        Assert.Equal("axe_1", second.connection.players.Single().GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet.name);
        // The third connection gets Player_One_Net again instead of a third player type.
        Assert.StartsWith("Player_One_Net", third.connection.players.Single().name);
    }
}
