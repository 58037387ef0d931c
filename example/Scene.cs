// The host's part: builds the game's scene as the Unity editor would have set it up, then loads it (its first frame).
using System.Reflection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds both players, the map boxes, the game manager and the room list, keeping the references
/// that Program reads and drives.
/// </summary>
public class Scene
{
    public PlayerMovement me, other;
    public _GameManager gameManager;
    public Launcher launcher;
    public GameObject gold1, gold2, nadePrefab;
    public Material blueMat = new Material { name = "blue" }, redMat = new Material { name = "red" }, goldMat = new Material { name = "gold" };
    public Material immoMatB = new Material { name = "immortal blue" }, immoMatR = new Material { name = "immortal red" };

    public Scene()
    {
        // Must come first: each new GameObject adds itself to the static scene list, and clearing
        // it drops objects left from an earlier Scene.
        PlayerLoop.Clear();
        gameManager = new GameObject("GameManager").AddComponent<_GameManager>();
        gameManager.lights = new GameObject("Lights");
        // Two seconds, which is 100 frames at the 0.02 s step.
        gameManager.lightsOffTime = 2;
        // Bspawn and killCount get no field; they stay in the scene list, where GameObject.Find
        // reaches them by name.
        new GameObject("Bspawn").transform.position = new Vector3(0, 1, 0);
        new GameObject("killCount").AddComponent<TMP_Text>();
        // Layer 8 matches the players' groundMask of 1 << 8; the box spans y -1 to 0, so the
        // ground's top is at y 0.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100)).layer = 8;
        // A trigger spanning x -2..2, y -1..3 and z 8..12; a player's controller moving into it
        // calls OnTriggerEnter on that player's scripts.
        Box("ShopZone", new Vector3(0, 1, 10), new Vector3(4, 4, 4), true).tag = "shop";
        gold1 = Gold("gold1", 2.5f);
        gold2 = Gold("gold2", 6);
        nadePrefab = new GameObject("nade");
        nadePrefab.AddComponent<nadeScript>().rb = nadePrefab.AddComponent<Rigidbody>();
        // Removed from the scene list so the prefab itself runs no frames; copies made by
        // Instantiate join the list.
        GameObject.scene.Remove(nadePrefab);
        // Only me is owned by this client; other stands at (5, 1, 0) as the remote player.
        me = Player("Player", true, new Vector3(3, 1, -3));
        other = Player("Other", false, new Vector3(5, 1, 0));
        launcher = new GameObject("Launcher").AddComponent<Launcher>();
        launcher.roomListContent = new GameObject("RoomListContent").transform;
        launcher.roomListItemPrefab = new GameObject("RoomListItem");
        TMP_Text text = launcher.roomListItemPrefab.AddComponent<TMP_Text>();
        // The item's text field is not public, so it is set by reflection; when Instantiate copies
        // the prefab, the field is remapped to the copy's own TMP_Text.
        typeof(RoomListItem).GetField("text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(launcher.roomListItemPrefab.AddComponent<RoomListItem>(), text);
        GameObject.scene.Remove(launcher.roomListItemPrefab);
        // The first frame: Awake, then Start, then Update for the enabled scripts on active
        // objects.
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// The collider is centred on at, so it spans at ± size / 2 on each axis.
    /// </summary>
    GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = false)
    {
        GameObject box = new GameObject(name);
        box.transform.position = at;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    GameObject Gold(string name, float z)
    {
        // Solid boxes spanning y 1.35 to 1.85, at x 0 between Bspawn (z 0) and the shop zone (z
        // 10).
        GameObject gold = Box(name, new Vector3(0, 1.6f, z), new Vector3(0.5f, 0.5f, 0.5f));
        gold.tag = "gold";
        gold.AddComponent<Rigidbody>();
        return gold;
    }

    GameObject Child(string name, GameObject parent, bool active = true, Vector3 at = default)
    {
        GameObject child = new GameObject(name);
        // Parenting comes before localPosition, so at is measured from the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = at;
        // An inactive child and everything under it are skipped by frames, Find and physics.
        child.SetActive(active);
        return child;
    }

    PlayerMovement Player(string name, bool mine, Vector3 at)
    {
        GameObject body = new GameObject(name);
        body.transform.position = at;
        body.AddComponent<PhotonView>().IsMine = mine;
        PlayerMovement p = body.AddComponent<PlayerMovement>();
        p.controller = body.AddComponent<CharacterController>();
        p.disableOnDeath = body.AddComponent<Collider>();
        p.anim = body.AddComponent<Animator>();
        p.footAudio = body.AddComponent<AudioSource>();
        p.footClip = new AudioClip { name = "footstep" };
        // The camera starts inactive, so its MouseLook gets no Update until something activates
        // it.
        p.cam = Child("Camera", body, false, new Vector3(0, 0.6f, 0));
        p.fpsCam = p.cam.transform;
        p.mouseLook = p.cam.AddComponent<MouseLook>();
        p.mouseLook.playerBody = body.transform;
        // One unit below the body: at spawn height 1 this is y 0, the ground's top.
        p.groundCheck = Child("GroundCheck", body, true, new Vector3(0, -1, 0)).transform;
        p.itemLocation = Child("ItemHand", p.cam, true, new Vector3(0.3f, -0.3f, 0.6f)).transform;
        p.nadePos = Child("NadeHand", p.cam, true, new Vector3(-0.3f, -0.3f, 0.6f)).transform;
        p.cameraDefaultPos = Child("CameraDefault", body, true, new Vector3(0, 0.6f, 0)).transform;
        p.cameraDeadPos = Child("CameraDead", body, true, new Vector3(0, 3, -3)).transform;
        p.cameraDeadPos.localRotation = Quaternion.Euler(45, 0, 0);
        p.canvas = Child("Menu", body).AddComponent<Canvas>();
        // The HUD starts inactive, which keeps all its children, the shop panel among them, out of
        // activeInHierarchy.
        p.HUD = Child("HUD", body, false).AddComponent<Canvas>();
        GameObject hud = p.HUD.gameObject;
        p.shop = Child("ShopPanel", hud, false);
        p.hpBar = Child("HPBar", hud).AddComponent<Slider>();
        p.immoBar = Child("ImmoBar", hud, false).AddComponent<Slider>();
        p.coinCount = Child("Coins", hud).AddComponent<TMP_Text>();
        p.nadeCounter = Child("Nades", hud).AddComponent<TMP_Text>();
        p.stimCountTxt = Child("Stims", hud).AddComponent<TMP_Text>();
        p.pickUpIndicator = Child("PickUpIndicator", hud, false);
        p.abilityIndicator = Child("AbilityIndicator", hud, false);
        p.pistol = Child("Pistol", p.cam);
        p.smg = Child("Smg", p.cam, false);
        p.ar = Child("Ar", p.cam, false);
        p.sniper = Child("Sniper", p.cam, false);
        p.flashLight = Child("Flashlight", p.cam, false);
        p.lightWithVol = Child("LightWithVolume", p.flashLight, false);
        p.lightNoVol = Child("LightNoVolume", p.flashLight, false);
        p.nametagObject = Child("Nametag", body, true, new Vector3(0, 1.3f, 0));
        p.nametag = p.nametagObject.AddComponent<TMP_Text>();
        p.playerModel = Child("Model", body);
        p.renderer = p.playerModel.AddComponent<SkinnedMeshRenderer>();
        p.camFollowObj = Child("CamFollow", body);
        p.nade = nadePrefab;
        p.blueMat = blueMat;
        p.redMat = redMat;
        p.goldMat = goldMat;
        p.immoMatB = immoMatB;
        p.immoMatR = immoMatR;
        p.groundMask = 1 << 8;
        p.HP = 100;
        p.maxNades = 3;
        p.maxStims = 3;
        p.stimTime = 1;
        p.stimAmount = 1;
        p.immoTime = 5;
        p.spawnProtection = 3;
        p.slideDelay = 1;
        p.coinGainCountdown = 1;
        // Each height with its center keeps the feet in place: a body at y 1 with height 2 has
        // feet at y 0, crouch gives 1 - 0.5 - 0.5 = 0, slide 1 - 0.75 - 0.25 = 0.
        p.normalControllerHeight = 2;
        p.controllerHeightCrouch = 1;
        p.controllerCenterCrouch = -0.5f;
        p.controllerHeightSlide = 0.5f;
        p.controllerCenterSlide = -0.75f;
        return p;
    }
}
