using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example's level, built in code as a scene would hold it: plain boxes, no art. The player
/// starts facing +Z; on the way lie the gun pickup, checkpoint 1 and the code-lock door. The enemy
/// stands to the left of the pickup, the upForce and Win zones to the right.
/// </summary>
public class Level
{
    public const int DoorLayer = 8, PlayerLayer = 9;

    public static Level Current;

    public SC_FPSController player;
    public InventoryWeppon inventory;
    public WeaponShooting gun;
    public Text ammoText;
    public GameManager gameManager;
    public CheckPoint[] checkPoints;
    public GameObject pickup;
    public CodeLock codeLock;
    public EnemyAI enemy;
    public GameObject upForce;
    public GameObject win;

    /// <summary>Gives the scenes of the build, "Level" (0) and "Titri" (1, the credits), and loads the level; its scripts have started.</summary>
    public static Level Load()
    {
        Host.SetScenes(("Level", () => Current = Build()), ("Titri", () => { }));
        SceneManager.LoadScene(0);
        Host.Step();
        Host.Step();
        return Current;
    }

    public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null, bool trigger = false, string tag = "Untagged")
    {
        var go = Make(name, parent, position);
        go.tag = tag;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static Button MakeButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var button = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Level Build()
    {
        Host.NameLayer(DoorLayer, "Door");
        Host.NameLayer(PlayerLayer, "Player");
        var level = new Level();
        Box("Floor", new Vector3(0, -0.5f, 50), new Vector3(60, 1, 120));
        var canvas = Make("Canvas").transform;

        // The player, its camera, camera holder and gun.
        var body = Make("Player", null, new Vector3(0, 1.1f, 0));
        body.tag = "Player";
        body.layer = PlayerLayer;
        body.AddComponent<AudioSource>();
        var player = level.player = body.AddComponent<SC_FPSController>();
        var camera = Make("Camera", body.transform, new Vector3(0, 0.6f, 0));
        camera.tag = "MainCamera";
        player.playerCamera = camera.AddComponent<Camera>();
        var holder = Make("CameraHolder", camera.transform);
        var gunObject = Make("Gun", holder.transform, new Vector3(0.3f, -0.3f, 0.5f));
        var gun = level.gun = gunObject.AddComponent<WeaponShooting>();
        gun.wepponAnimator = gunObject.AddComponent<Animator>();
        var weaponUI = Make("WeaponUI", canvas);
        level.ammoText = Make("Ammo", weaponUI.transform).AddComponent<Text>();
        Inspector.Set(gun, "ammoText", level.ammoText);
        Inspector.Set(gun, "playerCamera", player.playerCamera);
        Inspector.Set(gun, "cameraHolder", holder.transform);
        Inspector.Set(gun, "sc_FPSController", player);
        Inspector.Set(gun, "maxSpread", 0.03f);
        Inspector.Set(gun, "horizontalRecoilCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.3f)));
        Inspector.Set(gun, "verticalRecoilCurve", new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(1, 1)));
        var inventory = level.inventory = body.AddComponent<InventoryWeppon>();
        inventory.weppons = new[] { gunObject };
        inventory.weponsHave = new bool[1];
        inventory.gameUI = weaponUI;
        player.inventoryWeppon = inventory;
        player.doorLayer = 1 << DoorLayer;
        player.parachuteObj = Make("Parachute", body.transform, new Vector3(0, 2, 0));
        player.parachuteObj.AddComponent<Animator>();

        // The player's UI.
        player.healthSlider = Make("HealthSlider", canvas).AddComponent<Slider>();
        player.healthSlider.maxValue = 100;
        player.healthText = Make("HealthText", canvas).AddComponent<Text>();
        player.bloodUI = Make("Blood", canvas);
        player.bloodUI.AddComponent<Animator>();
        player.aimHeadShootMarck = Make("HeadshotMarker", canvas).AddComponent<Animator>();
        player.checkPointEffect = Make("CheckPointEffect", canvas);
        player.checkPointEffect.SetActive(false);

        // The game manager, its checkpoints and the dead panel's buttons.
        var manager = level.gameManager = player.gameManager = Make("GameManager").AddComponent<GameManager>();
        manager.player = body;
        level.checkPoints = new[] { CheckPointAt(0, 0), CheckPointAt(1, 10) };
        manager.checkPoints = new[] { level.checkPoints[0].gameObject, level.checkPoints[1].gameObject };
        player.an = new[] { level.checkPoints[0].GetComponent<Animator>(), level.checkPoints[1].GetComponent<Animator>() };
        player.deadPanel = Make("DeadPanel", canvas);
        MakeButton("Continue", player.deadPanel.transform, player.ContinueGame);
        MakeButton("Restart", player.deadPanel.transform, manager.Restart);

        // The gun pickup on the way.
        level.pickup = Box("GunPickup", new Vector3(0, 1, 5), new Vector3(1, 1, 1), tag: "picUp");
        level.pickup.AddComponent<ItemID>().id = 0;

        // The code-lock door and its panel.
        var door = Box("Door", new Vector3(0, 2, 15), new Vector3(4, 4, 0.5f));
        door.layer = DoorLayer;
        var codeLock = level.codeLock = door.AddComponent<CodeLock>();
        codeLock.animator = door.AddComponent<Animator>();
        codeLock.audioSource = door.AddComponent<AudioSource>();
        codeLock.audioClip = new AudioClip();
        codeLock.sC_FPSController = player;
        codeLock.vent1 = Vent("Vent1", -3);
        codeLock.vent2 = Vent("Vent2", 3);
        codeLock.air1 = Make("Air1", null, new Vector3(-3, 3, 14));
        codeLock.air2 = Make("Air2", null, new Vector3(3, 3, 14));
        codeLock.vfx1 = Make("Vfx1", null, new Vector3(-3, 3, 14));
        codeLock.vfx2 = Make("Vfx2", null, new Vector3(3, 3, 14));
        codeLock.puzzleUI = Make("CodePanel", canvas);
        codeLock.inputField = Make("Code", codeLock.puzzleUI.transform).AddComponent<TMP_InputField>();
        codeLock.inputField.placeholder = Make("Placeholder", codeLock.inputField.transform).AddComponent<TextMeshProUGUI>();
        MakeButton("Confirm", codeLock.puzzleUI.transform, codeLock.ConfirmCode);
        MakeButton("Close", codeLock.puzzleUI.transform, codeLock.ClosePuzzle);
        codeLock.puzzleUI.SetActive(false);

        // The enemy, with a head of its own.
        var enemyBody = Box("Enemy", new Vector3(-12, 1, 4.5f), new Vector3(1, 2, 2));
        var enemy = level.enemy = enemyBody.AddComponent<EnemyAI>();
        enemy.audioSource = enemyBody.AddComponent<AudioSource>();
        var head = Box("Head", new Vector3(0, 1.25f, 0), new Vector3(0.5f, 0.5f, 0.5f), enemyBody.transform);
        head.AddComponent<HeadAI>().enemyAI = enemy;

        // The zones to the right.
        level.upForce = Box("UpForce", new Vector3(8, 5, 5), new Vector3(3, 10, 3), trigger: true, tag: "upForce");
        level.win = Box("Win", new Vector3(8, 1, 15), new Vector3(3, 2, 3), trigger: true, tag: "Win");
        return level;
    }

    static CheckPoint CheckPointAt(int part, float z)
    {
        var go = Box("CheckPoint" + part, new Vector3(0, 1, z), new Vector3(6, 4, 2), trigger: true, tag: "CheckPoint");
        go.AddComponent<Animator>();
        var checkPoint = go.AddComponent<CheckPoint>();
        checkPoint.lvPart = part;
        checkPoint.spawnPoint = Make("SpawnPoint", go.transform, new Vector3(0, 0.1f, 0)).transform;
        return checkPoint;
    }

    static GameObject Vent(string name, float x)
    {
        var vent = Make(name, null, new Vector3(x, 3, 14.5f));
        vent.AddComponent<Animator>();
        vent.AddComponent<AudioSource>();
        return vent;
    }
}
