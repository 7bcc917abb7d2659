// The start: does Unity's part. It builds the scene and its prefabs in code, runs the frames, feeds the
// touches read from standard input and prints what the scene shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// Rebuilds the whole scene from nothing. Objects made with new GameObject are live, so
    /// AddComponent sends their Awake at once. Prefabs from Engine.Prefab stay outside the scene
    /// until Instantiate copies them.
    /// </summary>
    public static void BuildScene()
    {
        // Clears the objects, touches, resources and matches left by an earlier build, so calling
        // this twice does not double the scene.
        Engine.NewScene();
        // Set before any touch is turned into world units, because the camera divides by
        // Screen.height to convert pixels.
        Screen.SetResolution(1920, 1080, true);
        // With size 25 and a height of 1080, one pixel is 50/1080 ≈ 0.046 units. Pixel (960, 540)
        // lands on the camera at the origin, and pixel x 1920 lands at x ≈ 44.4.
        new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = 25;
        new GameObject("PauseGame").AddComponent<PauseGame>();
        new GameObject("Multi_Score_Conroller").AddComponent<Multi_Score_Conroller>();
        new GameObject("Multi_Touch_System_K").AddComponent<Multi_Touch_System_K>();

        var spawn = new GameObject("Multi_Spawn_Controller").AddComponent<Multi_Spawn_Controller>();
        // Player prefabs are not in the scene, so their Awake has not run.
        // AimingVikingsPlayerOne.Instance and AimingVikingsPlayerTwo.Instance stay null until a
        // copy is instantiated.
        spawn.Player_One = Player<AimingVikingsPlayerOne>("Player_One");
        spawn.Player_Two = Player<AimingVikingsPlayerTwo>("Player_Two");
        spawn.blocks = new[] { Engine.Prefab("Block_Stone"), Engine.Prefab("Block_Wood") };

        var moveX = new GameObject("Platform_Moving_X").AddComponent<Platform_Moving_X_Controller_K>();
        // The controller's fields are set after AddComponent, so its Awake already ran with the
        // defaults. Only Start, sent in the first Engine.Step, and later code see these values.
        moveX.Platform = Platform("Platform_X", 0, 12);
        moveX.time = 2;
        moveX.positionX = 10;
        moveX.easyMethodTween = Ease.Linear;
        var moveY = new GameObject("Platform_Moving_Y").AddComponent<Platform_Moving_Y_Controller_K>();
        moveY.Platform = Platform("Platform_Y", -25, 0);
        moveY.time = 2;
        moveY.positionY = 8;
        moveY.easyMethodTween = Ease.InOutSine;
        var rotate = new GameObject("Platform_Rotate").AddComponent<Platform_Rotate_Controller_K>();
        rotate.Platform = Platform("Platform_R", 25, 0);
        rotate.time = 4;
        rotate.isRotate = true;
        rotate.RightRotate = true;
        rotate.easyMethodTween = Ease.Linear;

        new GameObject("Multiplayer_Spawner").AddComponent<Multiplayer_Spawner>();
        new GameObject("NetworkManager").AddComponent<Play>();
        // Keys are the exact paths Resources.Load receives; Load gives null for any other path or
        // for an object of the wrong type.
        Engine.resources["Player/Player_One_Net"] = Engine.Prefab("Player_One_Net");
        var two = Engine.Prefab("Player_Two_Net");
        two.AddComponent<AimingVikingsPlayerOne_Net>();
        Engine.resources["Player/Player_Two_Net"] = two;
        // Four axe prefabs, axe_0 to axe_3. An axe id outside 0 to 3 has no resource at its path.
        for (int i = 0; i < 4; i++) Engine.resources["Prefabs/Axe/NET/axe_" + i] = Engine.Prefab("axe_" + i);
    }

    /// <summary>
    /// The spear is a hidden child of the player prefab, so Instantiate's field remapping points
    /// each copy's spear at its own child. spear_bullet lies outside the hierarchy, so all copies
    /// share that one prefab.
    /// </summary>
    static GameObject Player<T>(string name) where T : AimingVikingsPlayer, new()
    {
        var player = Engine.Prefab(name);
        var aiming = player.AddComponent<T>();
        aiming.spear = Engine.Prefab("spear");
        aiming.spear.transform.SetParent(player.transform);
        aiming.spear.SetActive(false);
        aiming.spear_bullet = Engine.Prefab("spear_bullet");
        // LaunchSpear sets the velocity on this component of each thrown copy. Rigidbody2D's
        // Update then moves the copy, and Print lists it as a flying spear.
        aiming.spear_bullet.AddComponent<Rigidbody2D>();
        return player;
    }

    /// <summary>
    /// A plain live object placed at (x, y); Print reports its position or angle.
    /// </summary>
    static GameObject Platform(string name, float x, float y)
    {
        var platform = new GameObject(name);
        platform.transform.position = new Vector3(x, y, 0);
        return platform;
    }

    /// <summary>
    /// Reads one command per line until end of input. Each command acts at once; wait runs frames
    /// and prints, and play steps a single frame of its own.
    /// </summary>
    static void Main()
    {
        BuildScene();
        int phones = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            switch (w[0])
            {
                // For example, "touch 0 began 960 540" queues finger 0 beginning at the screen
                // centre; the phase name is case-insensitive. The touch lasts only through the
                // next frame, since Engine.Step clears touches when each frame ends.
                case "touch" when w.Length == 5 && int.TryParse(w[1], out int finger) && Enum.TryParse(w[2], true, out TouchPhase phase) && float.TryParse(w[3], out float x) && float.TryParse(w[4], out float y):
                    Engine.touches.Add(new Touch { fingerId = finger, phase = phase, position = new Vector2(x, y) });
                    break;
                case "wait" when w.Length == 2 && float.TryParse(w[1], out float seconds):
                    // Runs the wait as frames of 1/60 second, at least one. wait 0.5 gives 30
                    // frames, and wait 0.001 rounds to 0 but still gives 1.
                    for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++) Engine.Step(1 / 60f);
                    Print();
                    break;
                // The when clause covers both words, so "pause now" falls through to the default
                // case.
                case "pause" or "resume" when w.Length == 1:
                    PauseGame.instance.isPaused = w[0] == "pause";
                    break;
                case "axe" when w.Length == 2 && int.TryParse(w[1], out int id):
                    PlayerInventory.current_axe_id = id;
                    break;
                case "play" when w.Length == 1:
                    // The first phone is the scene's own network manager; each later one is a new object.
                    var phone = phones++ == 0 ? Object.FindObjectOfType<Play>() : new GameObject("Phone " + phones).AddComponent<Play>();
                    // Steps one frame first so that a new Play gets Start before play() runs;
                    // components only receive Start inside Engine.Step.
                    Engine.Step(1 / 60f);
                    Console.WriteLine($"{phone.gameObject.name} presses Play");
                    phone.play();
                    break;
                default:
                    // Unknown words are echoed rather than acted on, and so are commands with the
                    // wrong word count or numbers that do not parse, such as a touch with four
                    // words.
                    Console.WriteLine("skipped: " + line);
                    break;
            }
        }
    }

    /// <summary>
    /// Prints the time and then what the scene holds; it runs after every wait.
    /// </summary>
    static void Print()
    {
        Console.WriteLine($"t={Time.time:0.00}");
        Side("one", AimingVikingsPlayerOne.Instance);
        Side("two", AimingVikingsPlayerTwo.Instance);
        // Prefabs are not in the scene list, so only instantiated blocks such as
        // "Block_Stone(Clone)" match. Only the first one found is shown.
        var block = Engine.scene.FirstOrDefault(g => g.name.StartsWith("Block"));
        Console.WriteLine("  block: " + (block == null ? "none" : block.name + " " + block.transform.position));
        // Lists live Rigidbody2D components, which are the thrown spear copies; the bullet prefab
        // itself is never live.
        foreach (var spear in Object.FindObjectsOfType<Rigidbody2D>())
            Console.WriteLine($"  flying spear at {spear.transform.position}, velocity {spear.velocity}");
        foreach (var p in Object.FindObjectsOfType<Platform_Moving_X_Controller_K>().Select(c => c.Platform).Concat(Object.FindObjectsOfType<Platform_Moving_Y_Controller_K>().Select(c => c.Platform)))
            Console.WriteLine($"  {p.name} at {p.transform.position}");
        foreach (var r in Object.FindObjectsOfType<Platform_Rotate_Controller_K>())
            Console.WriteLine($"  {r.Platform.name} angle {r.Platform.transform.rotation.eulerAngles.z:0.0}");
        // Only managers that have connected, as host or as client, list the players their
        // connection was given.
        foreach (var m in Object.FindObjectsOfType<NetworkManager>().Where(m => m.connection != null))
            Console.WriteLine($"  {m.gameObject.name} got: " + string.Join(", ", m.connection.players.Select(p => p.name + " " + p.GetComponent<AimingVikingsPlayerOne_Net>()?.spear_bullet?.name)));
    }

    /// <summary>
    /// A side's Instance stays null until a copy of its prefab has woken, and Side prints that as
    /// none.
    /// </summary>
    static void Side(string side, AimingVikingsPlayer p)
    {
        if (p == null) Console.WriteLine($"  player {side}: none");
        else Console.WriteLine($"  player {side} at {p.transform.position}, isAiming {p.isAiming}, spear {(p.spear.activeSelf ? "shown" : "hidden")} angle {p.spear.transform.rotation.eulerAngles.z:0.0}, IsBlockLevel {p.IsBlockLevel}");
    }
}
