// The host's part: the Title and Game scenes, built in code as the scene files would hold them.
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Must run before Engine.Start, which looks scenes up by name in Engine.Scenes; a name that
    /// was never registered throws KeyNotFoundException.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["Title"] = Title;
        Engine.Scenes["Game"] = Game;
    }

    static void Title()
    {
        CameraAndConfiguration();
        // Components added while a scene is being built are not woken at once; Engine.Load calls
        // Awake and OnEnable for the active objects after this method returns.
        new GameObject("TitleScreen").AddComponent<TitleScreen>();
    }

    static void Game()
    {
        CameraAndConfiguration();
        // Scale 10 here gives the Circle child a world scale of 10, because Make applies a child's
        // scale on top of its parent's.
        GameObject arena = Make("GameManager", null, 10);
        GameManager gameManager = arena.AddComponent<GameManager>();
        Make("Circle", arena.transform).AddComponent<Circle>();
        // With an orthographicSize of 11 and the camera at y 0, the view spans y from -11 to 11,
        // so y 10.5 sits just inside the top edge.
        gameManager.timer = Text(Make("timer", null, 1, 0, 10.5f), "");
        gameManager.wonText = Text(Make("wonText", null, 1, 0, 1), "");
        gameManager.restartText = Text(Make("restartText", null, 1, 0, -1), "Return: again, Escape: title");
        // These are inactive when the scene loads, so they are not woken then and get no frame
        // messages until they are activated.
        gameManager.wonText.gameObject.SetActive(false);
        gameManager.restartText.gameObject.SetActive(false);
        gameManager.playerColor = new[]
        {
            new Color(1, 0, 0), new Color(1, 0.5f, 0.5f), new Color(0, 0, 1), new Color(0.5f, 0.5f, 1),
            new Color(0, 0.8f, 0), new Color(0.5f, 1, 0.5f), new Color(1, 0.8f, 0), new Color(1, 1, 0.5f),
        };
        gameManager.playerSpawnPosition = 5;
        gameManager.ballSpawnMinDistance = 1.5f;
        gameManager.spawnOffsetOuter = 0.5f;

        // With scale 0.3, the arrow's collider, a circle whose radius is half the larger world
        // scale, has a radius of 0.15.
        GameObject arrow = Prefab("backstabArrow", 0.3f);
        arrow.AddComponent<BackstabArrow>();
        arrow.AddComponent<MeshRenderer>();
        arrow.AddComponent<TrailRenderer>();
        // As a kinematic body, the physics step leaves the arrow's position alone; as a trigger,
        // it gets OnTrigger messages rather than OnCollisionEnter.
        arrow.AddComponent<Rigidbody>().isKinematic = true;
        arrow.AddComponent<Collider>().isTrigger = true;

        GameObject drain = Prefab("drain", 0.4f);
        BackstabDrain backstabDrain = drain.AddComponent<BackstabDrain>();
        drain.AddComponent<MeshRenderer>();
        drain.AddComponent<Rigidbody>();
        drain.AddComponent<Collider>().isTrigger = true;
        backstabDrain.scoreText = Text(Make("scoreText", drain.transform), "");

        GameObject player = Prefab("player", 1);
        Player p = player.AddComponent<Player>();
        player.AddComponent<MeshRenderer>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        p.antigravZone = Make("antigravZone", player.transform);
        p.antigravZone.AddComponent<MeshRenderer>();
        p.directionMarker = Make("directionMarker", player.transform, 0.2f, 0.8f);
        p.directionMarker.AddComponent<MeshRenderer>();
        p.scoreText = Text(Make("scoreText", player.transform), "");
        p.antigravSizePerScore = 0.2f;
        // The arrow and drain prefabs are not children of the player, so a copy of the player
        // still points at these inactive originals, while antigravZone, directionMarker and
        // scoreText are pointed at the copy's own children.
        p.backstabArrowPrefab = arrow;
        p.backstabArrowDrainPrefab = drain;
        gameManager.playerPrefab = player;

        gameManager.ballPrefab = Prefab("ball", 0.3f);
        gameManager.ballPrefab.AddComponent<Ball>();
        gameManager.ballPrefab.AddComponent<MeshRenderer>();
        // Without a Rigidbody, the ball is never moved by physics, but its collider is still
        // tested for overlaps.
        gameManager.ballPrefab.AddComponent<Collider>().isTrigger = true;

        gameManager.vanishingTextPrefab = Prefab("vanishingText", 1);
        Text(gameManager.vanishingTextPrefab, "");
        gameManager.vanishingTextPrefab.AddComponent<VanishingText>();
    }

    static void CameraAndConfiguration()
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        // On the 800 by 600 screen, an orthographicSize of 11 shows 22 units high and about 29.3
        // units wide.
        camera.AddComponent<Camera>().orthographicSize = 11;
        camera.AddComponent<AudioSource>();
        new GameObject("PersistentConfiguration").AddComponent<PersistentConfiguration>();
    }

    static GameObject Make(string name, Transform parent, float scale = 1, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // The parent is set before the scale and position, so both are local: Make("scoreText",
        // drain.transform) gives a world scale of 0.4 × 1 = 0.4.
        go.transform.parent = parent;
        go.transform.localScale = new Vector3(scale, scale, 1);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    // Prefabs are kept inactive: they don't wake, and each copy of them does.
    static GameObject Prefab(string name, float scale)
    {
        GameObject go = Make(name, null, scale);
        // Being inactive also keeps a prefab out of Engine.Objects and the physics step;
        // Instantiate makes each copy active.
        go.SetActive(false);
        return go;
    }

    static TextMesh Text(GameObject go, string text)
    {
        go.AddComponent<MeshRenderer>();
        TextMesh mesh = go.AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }
}
