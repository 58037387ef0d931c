using Photon.Pun;
using UnityEngine;
using TMPro;
using Photon.Realtime;
using UnityEngine.UI;

/// <summary>
/// Per-player controller. Input is read only on the owning client (photonView.IsMine), and state
/// changes go out as RPCs to RpcTarget.All, so the sender runs them too.
/// </summary>
public class PlayerMovement : MonoBehaviourPun
{
    //spawn set
    public Transform mySpawn;

    //my controller
    public CharacterController controller;

    //bool
    public bool teamChosen;

    //team
    public string myTeam;

    //health
    public int HP;

    //raycasts
    public Transform groundCheck;

    //layermask
    public LayerMask groundMask;

    //camera
    public GameObject cam;

    //default movement settings
    public float speed =12f;
    public float gravity = -9.81f;
    /// <summary>
    /// Jump launch speed is sqrt(jumpHeight * -2 * gravity). With 3 and -9.81 that is sqrt(58.86),
    /// about 7.67 up.
    /// </summary>
    public float jumpHeight = 3f;
    public float groundDistance = 0.4f;
    Vector3 velocity;

    //boolean for ground check
    public bool isGrounded;

    //UI/menu
    public Canvas canvas;

    //hud
    public Canvas HUD;

    //object to pick up
    public GameObject gold;

    //object for camera axis
    public Transform fpsCam;

    //is something picked up?
    public bool pickedUp;

    //where is the item when picked up i'e character's hand
    public Transform itemLocation;

    //object that stays colored orange but is disabled to signify when the player will be able to place the item
    public GameObject placingIndicator;
    GameObject _placingIndicator;
    Vector3 pos;

    //object that indicates to the picking up player that they are holding the item and still have play actions left
    public GameObject pickUpIndicator;

    //slider for ui player hp
    public Slider hpBar;

    //all of the player's coins, allows upgrading
    public int coins;

    //how many coins gained
    public int coinsGain;
    public _GameManager gameManager;

    //coin counter txt
    public TMP_Text coinCount;

    //timer between coin gain, if more coins given to players, lower timer
    public float coinGainCountdown;

    //timer between coin gain, not visible to rest of program
    float _coinGainCountdown;

    //current weapon
    public GameObject currentWeapon;

    //shop
    public GameObject shop;

    //determines if player should see and fuction shop
    public bool inShop;

    //determines if the player is currently using the shop for the sec. of game cursor lock
    public bool shopIsActive;

    //animator
    public Animator anim;

    //gun objects
    public GameObject pistol;
    public GameObject smg;
    public GameObject ar;
    public GameObject sniper;

    //nade object
    public GameObject nade;

    //how many nades owned
    public int amountOfNadesOwned;

    //max nades allowed
    public int maxNades;
    GameObject currentNade;
    bool nadeActive;
    public Transform nadePos;

    //nade counter txt
    public TMP_Text nadeCounter;

    //player model obejct to change color etc...
    public GameObject playerModel;

    //team material models
    public Material blueMat;
    public Material redMat;

    //camera position for 5 seconds to see you've died and camera rotation torwards killed
    public Transform cameraDefaultPos;
    public Transform cameraDeadPos;

    //time dead and dead bool
    public float deadTime;
    public bool dead;

    //spawn protection time seconds
    public float spawnProtection;
    float _spawnProtection;

    //bool to determine if active
    public bool spawnProtActive;

    //reference for camera look to turn off wehn dead
    public MouseLook mouseLook;

    //killcount ui elem etc...
    public int kills;

    //object that shows if the player has an ability to use - violet
    public GameObject abilityIndicator;

    //bool to see if this player has an ability ready to use
    public bool ownsAbility;

    //bool to see if this player has an immortality ability ready to use
    public bool ownsImmo;

    //bool to see if immotaly is active
    public bool immortal;

    //length of immorality, per player variable
    public float immoTime;

    // time tracking of immo
    float _immoTime;

    //immo countdown bar
    public Slider immoBar;

    //maximum stims
    public int maxStims;

    //the current amount of stims a player has
    public int stimCount;

    //stim count ui
    public TMP_Text stimCountTxt;

    //if a player is using a stim, used for timing
    public bool stimming;

    //length if stimming, player variable
    public float stimTime;

    //timing variable for stim
    float _stimTime;

    //amount of hp per frame gained from stimming
    public int stimAmount;

    // owns lightsout ability use bool
    public bool ownsLightsOut;

    //nametagdisplay - WORLD SPACE
    public TMP_Text nametag;

    //footsteps
    public AudioSource footAudio;
    public AudioClip footClip;

    //flashlight reference
    public GameObject flashLight;

    //flashlight bool
    public bool flashEnabled;

    //timing variable for flashlight toggle
    float flashTime;

    //with vol light
    public GameObject lightWithVol;

    //no vol light
    public GameObject lightNoVol;

    //camnametag obj for fade when no light
    public GameObject nametagObject;

    //model renderer for materialswap - me
    public SkinnedMeshRenderer renderer;

    //gold mat for am
    public Material goldMat;

    //immo material red team
    public Material immoMatR;

    //immo material blue team
    public Material immoMatB;

    //cache mat for last mat change
    Material prevMat;

    //delay for slide usage
    public float slideDelay;

    //tracking time of cooldown between usages
    float _slideDelay;

    //am crouching and sliding or sliding status
    public bool sliding;
    public bool crouching;

    //checking for overall velocity reset
    float ogSpeed;

    //cam follow object for model rotation
    public GameObject camFollowObj;

    //values for controller crouch adjustment etc..
    public float controllerHeightCrouch;
    public float controllerCenterCrouch;

    public float controllerHeightSlide;
    public float controllerCenterSlide;

    public float normalControllerHeight;
    public float normaleControllerCenter;

    //colliders that I need to remove when I die
    public Collider disableOnDeath;

    //kill counter txt
    public TMP_Text killcounter;

    /// <summary>
    /// Only the owner's camera is switched on, so each client renders from its own player.
    /// </summary>
    public void Awake()
    {
        if (photonView.IsMine)
        {
            cam.SetActive(true);
        }
    }
    /// <summary>
    /// Each client that receives this adds one to its own ready count and then broadcasts setUp
    /// itself. So setUp arrives once for every client that handled ready.
    /// </summary>
    [PunRPC]
    public void ready(string playerName)
    {
        GameObject.Find("GameManager").GetComponent<_GameManager>().readyPlayers++;
        photonView.RPC("setUp", RpcTarget.All, playerName);
    }
    /// <summary>
    /// myTeam has to be set before this runs, or no team colour is applied. currentWeapon is set
    /// here because the grenade and weapon-buy RPCs deactivate it.
    /// </summary>
    [PunRPC]
    public void setUp(string playerName)
    {
        if (myTeam == "blue")
        {
            photonView.RPC("changeColorB", RpcTarget.All);
        }
        if (myTeam == "red")
        {
            photonView.RPC("changeColorR", RpcTarget.All);
        }
        currentWeapon = pistol;
        nametag.text = playerName;
    }
    [PunRPC]
    public void changeColorB()
    {
        // prevMat is read back from renderer so enablePrevMat can restore the team material after
        // the gold material is dropped.
        playerModel.gameObject.GetComponent<SkinnedMeshRenderer>().material = blueMat;
        prevMat = renderer.material;
    }
    [PunRPC]
    public void changeColorR()
    {
        playerModel.gameObject.GetComponent<SkinnedMeshRenderer>().material = redMat;
        prevMat = renderer.material;
    }
    /// <summary>
    /// These steps run in order on the owner only. gameManager is needed by Update, ogSpeed is
    /// captured before slide or crouch change speed, and mySpawn must exist before respawn reads
    /// its position.
    /// </summary>
    public void Start()
    {
        if (photonView.IsMine)
        {
            canvas.gameObject.SetActive(true);
            gameManager = GameObject.Find("GameManager").GetComponent<_GameManager>();
            _immoTime = immoTime;
            ogSpeed = speed;
            mySpawn = GameObject.Find("Bspawn").GetComponent<Transform>();
            myTeam = "blue";
            canvas.gameObject.SetActive(false);
            HUD.gameObject.SetActive(true);
            this.photonView.RPC("ready", RpcTarget.All, PlayerPrefs.GetString("name", PhotonNetwork.NickName));
            // Called directly rather than as an RPC, so only this client places the player.
            respawn();
            teamChosen = true;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
    /// <summary>
    /// The gold is looked up by name on every client, so each gold object needs a name unique in
    /// the scene. It is frozen, parented and hidden while carried, and the carrier turns
    /// gold-coloured.
    /// </summary>
    [PunRPC]
    public void goldPickUp(string goldID)
    {
        gold = GameObject.Find(goldID);
        pickedUp = true;
        gold.transform.position = itemLocation.position;
        gold.transform.rotation = itemLocation.rotation;
        gold.transform.parent = this.gameObject.transform;
        gold.GetComponent<Rigidbody>().useGravity = false;
        gold.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        gold.SetActive(false);
        renderer.material = goldMat;

    }


    /// <summary>
    /// It is reactivated, unparented and unfrozen before the impulses, because a body with
    /// FreezeAll would not move. The impulse is 3 along the camera's forward plus 3 along its up.
    /// </summary>
    [PunRPC]
    public void placeGold()
    {
        gold.SetActive(true);
        gold.GetComponent<Rigidbody>().useGravity = true;
        gold.transform.parent = null;
        gold.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        gold.GetComponent<Rigidbody>().AddForce(cam.transform.forward * 3f, ForceMode.Impulse);
        gold.GetComponent<Rigidbody>().AddForce(cam.transform.up * 3f, ForceMode.Impulse);
        pickedUp = false;
        // placeGold itself runs on every client, so each one broadcasts this restore.
        photonView.RPC("enablePrevMat", RpcTarget.All);
    }


    [PunRPC]
    public void enablePrevMat()
    {
        renderer.material = prevMat;
    }
    [PunRPC]
    public void enableImmo()
    {
        immortal = true;
        ownsImmo = false;
        // While gold is carried the immortality material is skipped, so the gold colour stays
        // visible.
        if (myTeam == "blue" && !pickedUp)
        {
            photonView.RPC("enableImmoMatB", RpcTarget.All);
        }

        if (myTeam == "red" && !pickedUp)
        {
            photonView.RPC("enableImmoMatR", RpcTarget.All);
        }
    }
    [PunRPC]
    public void enableImmoMatB()
    {
        playerModel.gameObject.GetComponent<SkinnedMeshRenderer>().material = immoMatB;
        prevMat = renderer.material;
    }
    [PunRPC]
    public void enableImmoMatR()
    {
        playerModel.gameObject.GetComponent<SkinnedMeshRenderer>().material = immoMatR;
        prevMat = renderer.material;
    }
    /// <summary>
    /// The team colour is restored through changeColor, which also refreshes prevMat.
    /// </summary>
    [PunRPC]
    public void disableImmo()
    {
        immortal = false;
        if (myTeam == "blue")
        {
            photonView.RPC("changeColorB", RpcTarget.All);
        }

        if (myTeam == "red")
        {
            photonView.RPC("changeColorR", RpcTarget.All);
        }
    }
    [PunRPC]
    public void enableFlashLight()
    {
        
        flashLight.SetActive(true);
        // The owner sees the flashlight without the volumetric effect, and other clients see the
        // volumetric version.
        lightNoVol.SetActive(photonView.IsMine);
        lightWithVol.SetActive(!photonView.IsMine);
    }
    [PunRPC]
    public void disableFlashLight()
    {

        flashLight.SetActive(false);
        lightNoVol.SetActive(false);
        lightWithVol.SetActive(false);
    }
    [PunRPC]
    public void GMlights()
    {
        nametagObject.SetActive(false);
        GameObject.Find("GameManager").GetComponent<_GameManager>().turnOffLights();
    }
    [PunRPC]
    public void activateNametag()
    {
        nametagObject.SetActive(true);
    }
    [PunRPC]
    public void disableNametag()
    {
        nametagObject.SetActive(false);
    }
    /// <summary>
    /// The grenade hangs from nadePos with gravity off until throwNade. The weapon is hidden
    /// meanwhile. throwNade relies on currentNade set here.
    /// </summary>
    [PunRPC]
    public void GetNade()
    {
        currentNade = Instantiate(nade, nadePos.position, nadePos.rotation);
        currentNade.GetComponent<nadeScript>().rb.useGravity = false;
        currentWeapon.SetActive(false);
        currentNade.transform.parent = nadePos.transform;
    }
    [PunRPC]
    public void throwNade()
    {
        currentNade.transform.parent = null;
        currentNade.GetComponent<nadeScript>().Throw();
        currentWeapon.SetActive(true);
    }
    [PunRPC]
    public void setAnimBool(string varName, bool tOrF)
    {
        anim.SetBool(varName, tOrF);
    }

    [PunRPC]
    public void Update()
    {
        // Cooldown clock for sliding. It always runs, and a slide may start once it reaches
        // slideDelay.
        _slideDelay += Time.deltaTime;
        abilityIndicator.SetActive(ownsAbility);
        // A slide triples speed and then drains 15 per second. From 12 that gives 36, which
        // reaches 0 after 2.4 s and ends the slide below.
        if (sliding)
        {
            speed -= Time.deltaTime * 15;
        }
        // Speed returns to the base value every frame unless sliding or crouching.
        if (!sliding && !crouching)
        {
            speed = ogSpeed;
        }
        if(speed < 0)
        {
            sliding = false;
            speed = ogSpeed;
            photonView.RPC("setAnimBool", RpcTarget.All, "sliding", false);
            controller.height = normalControllerHeight;
            controller.center = new Vector3(0f, normaleControllerCenter, 0f);
        }

        if (photonView.IsMine)
        {
            nadeCounter.text = amountOfNadesOwned.ToString() + "/" + maxNades.ToString();
            if (amountOfNadesOwned >= 1)
            {
                // F down takes a grenade out and F up throws it. A grenade is used up only on the
                // throw.
                if(Input.GetKeyDown(KeyCode.F) )
                { 
                    nadeActive = true;
                    photonView.RPC("GetNade", RpcTarget.All);
                }
                if (Input.GetKeyUp(KeyCode.F) & nadeActive)
                {
                    photonView.RPC("throwNade", RpcTarget.All);
                    amountOfNadesOwned--;
                }
            }
            if(gameManager.lightsOn)
            {
                photonView.RPC("activateNametag", RpcTarget.All);
            }
            if(gameManager.lightOff)
            {
                photonView.RPC("disableNametag", RpcTarget.All);
            }    
            // 0.1 s debounce. Resetting flashTime in the first branch also stops the second branch
            // from toggling straight back in the same frame.
            flashTime += Time.deltaTime;
            if(Input.GetKeyDown(KeyCode.T) && !flashEnabled && flashTime >= .1)
            {
                flashEnabled = true;
                photonView.RPC("enableFlashLight", RpcTarget.All);
                flashTime = 0f;
            }
            if (Input.GetKeyDown(KeyCode.T) && flashEnabled && flashTime >= .1)
            {
                flashEnabled = false;
                photonView.RPC("disableFlashLight", RpcTarget.All);
                flashTime = 0f;
            }

        }
        if (Input.GetKey(KeyCode.Alpha1))
        {
            if (ownsLightsOut)
            {
                // A one-time ability. Both flags are cleared so it fires once per purchase.
                photonView.RPC("GMlights", RpcTarget.All);
                ownsAbility = false;
                ownsLightsOut = false;
            }
        }
        //spawn protection
        _spawnProtection += Time.deltaTime;
        if (_spawnProtection >= spawnProtection)
        {
            spawnProtActive = false;
        }
        else { spawnProtActive = true; }
        if (Input.GetKey(KeyCode.G) && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.M) && Input.GetKey(KeyCode.E))
        {
            coins = 9999999;
        }
        if (photonView.IsMine)
        {

            // Needs a scene object named killCount.
            killcounter = GameObject.Find("killCount").GetComponent<TMP_Text>();
            killcounter.text = kills.ToString();
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "walking", true);
                // A slide can only start while a movement key is held.
                if (Input.GetKeyDown(KeyCode.C) && _slideDelay >= slideDelay)
                {
                    speed *= 3;
                    _slideDelay = 0;
                    photonView.RPC("setAnimBool", RpcTarget.All, "sliding", true);
                    sliding = true;
                    controller.height = controllerHeightSlide;
                    controller.center = new Vector3(0f, controllerCenterSlide, 0f);
                }
                if (Input.GetKeyUp(KeyCode.C))
                {
                    photonView.RPC("setAnimBool", RpcTarget.All, "sliding", false);
                    sliding = false;
                    controller.height = normalControllerHeight;
                    controller.center = new Vector3(0f, normaleControllerCenter, 0f);
                }

                if(Input.GetKey(KeyCode.LeftControl)) 
                {
                    photonView.RPC("setAnimBool", RpcTarget.All, "crouching", true);
                    crouching = true;
                    speed = ogSpeed / 2;
                    controller.height = controllerHeightCrouch;
                    controller.center = new Vector3(0f, controllerCenterCrouch, 0f);
                }
                if (Input.GetKeyUp(KeyCode.LeftControl))
                {
                    photonView.RPC("setAnimBool", RpcTarget.All, "crouching", false);
                    crouching = false;
                    controller.height = normalControllerHeight;
                    controller.center = new Vector3(0f, normaleControllerCenter, 0f);
                }
            }
            else
            {

                photonView.RPC("setAnimBool", RpcTarget.All, "walking", false);
            }

            // Crouch is handled again outside the movement check so it works while standing still.
            if (Input.GetKey(KeyCode.LeftControl))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "crouching", true);
                crouching = true;
                speed = ogSpeed / 2;
                controller.height = controllerHeightCrouch;
                controller.center = new Vector3(0f, controllerCenterCrouch, 0f);
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "crouching", false);
                crouching = false;
                controller.height = normalControllerHeight;
                controller.center = new Vector3(0f, normaleControllerCenter, 0f);
            }
            
            // Releasing C ends a slide even when no movement key is held.
            if (Input.GetKeyUp(KeyCode.C))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "sliding", false);
                sliding = false;
                controller.height = normalControllerHeight;
                controller.center = new Vector3(0f, normaleControllerCenter, 0f);
            }
        }
        //display pick up indicator when something is picked up
        pickUpIndicator.gameObject.SetActive(pickedUp);
        //hpbar
        hpBar.value = HP;
        //coin counting tick down
        if (_coinGainCountdown >= coinGainCountdown)
        {
            coins += coinsGain * 10;
            _coinGainCountdown = 0;
        }
        if (photonView.IsMine)
        {
            // While dead, the HUD, mouse look, controller and model are all off.
            HUD.enabled = !dead;
            mouseLook.enabled = !dead;
            controller.enabled = !dead;
            playerModel.SetActive(!dead);
            if (Input.GetKey(KeyCode.P))
            {
                HP--;
            }
            if (dead)
            {
                deadTime += Time.deltaTime;
                // A Lerp factor of 5 * deltaTime closes about 8% of the gap per frame at 60 fps,
                // an eased approach rather than a fixed-length move.
                cam.transform.position = Vector3.Lerp(cam.transform.position, cameraDeadPos.position, 5 * Time.deltaTime);
                cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, cameraDeadPos.rotation, 5 * Time.deltaTime);
            }

            // After 5 s dead the camera snaps back and respawn is broadcast.
            if (deadTime >= 5)
            {
                cam.transform.position = cameraDefaultPos.position;
                cam.transform.rotation = cameraDefaultPos.rotation;
                deadTime = 0;
                photonView.RPC("respawn", RpcTarget.All);
            }
            //stim logic
            stimCountTxt.text = stimCount.ToString() + "/" + maxStims.ToString();
            // Each Q press uses one stim and restarts its timer.
            if(Input.GetKeyDown(KeyCode.Q) && stimCount > 0) 
            {
                _stimTime = 0;
                stimming = true;
                stimCount--;
            }
            if(stimming)
            {
                _stimTime += Time.deltaTime;
                // Heals stimAmount every frame, not per second, so the total depends on frame
                // rate. With stimAmount 1 and stimTime 2 at 60 fps that is about 120 HP. HP is not
                // capped here.
                HP += stimAmount;
            }
            if(_stimTime >= stimTime)
            {
                stimming = false;
            }

            //immo logic
            if (Input.GetKeyDown(KeyCode.X) && ownsImmo)
            {
                photonView.RPC("enableImmo", RpcTarget.All);
                // Each activation starts the full duration.
                _immoTime = immoTime;
            }
            if (immortal)
            {
                _immoTime -= Time.deltaTime;
                immoBar.value = _immoTime;
            }
            // The timer only counts down while immortal and is refilled here, so this fires once
            // per expiry.
            if (_immoTime <= 0)
            {
                photonView.RPC("disableImmo", RpcTarget.All);
                immoBar.value = immoTime;
                immoBar.gameObject.SetActive(false);
                _immoTime = immoTime;
            }
            //shop
            if (Input.GetKeyDown(KeyCode.B) && inShop)
            {
                Cursor.lockState = CursorLockMode.None;
                shopIsActive = true;
            }
            if (Input.GetKeyUp(KeyCode.B) && inShop)
            {
                Cursor.lockState = CursorLockMode.Locked;
                shopIsActive = false;
            }
            shop.SetActive(shopIsActive);
            //coin reading
            coinCount.text = coins.ToString();
            // Coin income follows the current score of this player's team.
            if (teamChosen)
            {
                _coinGainCountdown += Time.deltaTime;
                if (myTeam == "blue")
                {
                    coinsGain = gameManager.blueScore;
                }
                if (myTeam == "red")
                {
                    coinsGain = gameManager.redScore;
                }
            }
            //raycasting for interactables
            if (Input.GetKeyDown(KeyCode.E) && !pickedUp)
            {
                // Pickup reaches 3 units. The object's name is sent as its ID for the lookup in
                // goldPickUp.
                if (Physics.Raycast(fpsCam.position, fpsCam.forward, out RaycastHit hit, 3))
                {
                    Debug.Log(hit.transform.name);
                    if (hit.transform.tag == "gold")
                    {
                        string goldID = hit.transform.gameObject.name;
                        photonView.RPC("goldPickUp", RpcTarget.All, goldID);
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.G) && pickedUp)
            {
                // Dropping only needs the ray to hit something, at any distance.
                if (Physics.Raycast(fpsCam.position, fpsCam.forward, out RaycastHit hit))
                {
                    
                        photonView.RPC("placeGold", RpcTarget.All);
                    
                }
            }
            // Sends Die every frame while HP stays at or below 0, until respawn sets it back to
            // 100.
            if (HP <= 0)
            {
                photonView.RPC("Die", RpcTarget.All);

            }
            //ground check
            isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
            //check for falling
            if (isGrounded && velocity.y < 0)
            {
                // -2 instead of 0 keeps the controller pressed onto the ground so the sphere check
                // stays true.
                velocity.y = -2f;

            }

            //math to just create new velocity out of input direction

            float x = Input.GetAxis("Horizontal");
            float z = Input.GetAxis("Vertical");

            Vector3 move = transform.right * x + transform.forward * z;

            // Horizontal movement and the gravity-driven vertical movement are applied as two
            // separate Move calls.
            controller.Move(move * speed * Time.deltaTime);
            //jumps!
            if (Input.GetButtonDown("Jump") && isGrounded)
            {
                velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);

            }
            //apply gravity
            velocity.y += gravity * Time.deltaTime;

            //apply vertical velocity
            controller.Move(velocity * Time.deltaTime);
        }
    }
    /// <summary>
    /// HP is reset on every client. The teleport runs only on the owner, with the
    /// CharacterController disabled, because an enabled controller overrides direct transform
    /// position changes.
    /// </summary>
    [PunRPC]
    public void respawn()
    {
        controller.enabled = true;
        disableOnDeath.enabled = true;
        HP = 100;
        if (photonView.IsMine)
        {
            //timing for spawn protection
            _spawnProtection = 0;
            dead = false;
            deadTime = 0;
            HP = 100;
            controller.enabled = false;
            transform.position = mySpawn.position;
            controller.enabled = true;
        }
        playerModel.SetActive(true);
        camFollowObj.SetActive(true);
    }
    /// <summary>
    /// attacker must be set before a hit drops HP to 0, because RPC_TakeDamage dereferences it.
    /// </summary>
    [PunRPC]
    public void setAttacker(GameObject _attacker)
    {
        attacker = _attacker;
    }
    /// <summary>
    /// Collider and controller are turned off on every client. Only the owner drops carried gold,
    /// so placeGold is broadcast once.
    /// </summary>
    [PunRPC]
    public void Die()
    {
        controller.enabled = false;
        disableOnDeath.enabled = false;
        if (photonView.IsMine)
        {
            dead = true;
            if(pickedUp)
            {
                photonView.RPC("placeGold", RpcTarget.All);
            }
        }
        playerModel.SetActive(false);
        camFollowObj.SetActive(false);
    }
    public GameObject attacker;
    [PunRPC]
    public void TakeDamage(int dmg)
    {
        // Relays the hit so every client applies it to its copy of this player.
        photonView.RPC("RPC_TakeDamage", RpcTarget.All, dmg);
    }
    /// <summary>
    /// Each client credits the kill and 10 coins to its own copy of the attacker.
    /// </summary>
    [PunRPC]
    public void RPC_TakeDamage(int dmg)
    {
        HP -= dmg;
        if (HP <= 0)
        {
            attacker.GetComponent<PlayerMovement>().kills++;
            attacker.GetComponent<PlayerMovement>().coins += 10;
        }
    }
    //shop
    //immo ability to purchase in shop
    public void buyImmo(int cost)
    {
        if(photonView.IsMine)
        {
            if (coins >= cost)
            {
                coins -= cost;
                photonView.RPC("RPC_buyImmo", RpcTarget.All, cost);
            }
        }
        
    }
   //for immo
    [PunRPC]
    public void RPC_buyImmo(int cost)
    {
        
            ownsImmo = true;
            immoBar.gameObject.SetActive(true);
    }
    //stim ability to purchase in shop
    public void buyStim(int cost)
    {
        if (photonView.IsMine)
        {
            // The stim cap is checked on the owner before buying.
            if (coins >= cost && stimCount < maxStims)
            {
                coins -= cost;
                photonView.RPC("RPC_buyStim", RpcTarget.All, cost);
            }
        }

    }
    //for stim
    [PunRPC]
    public void RPC_buyStim(int cost)
    {

        stimCount++;
    }
    //lights ability to purchase in shop
    public void buyLights(int cost)
    {
        if (photonView.IsMine)
        {
            if (coins >= cost && !ownsLightsOut)
            {
                // ownsAbility is set only locally. ownsLightsOut is replicated through the RPC.
                ownsAbility = true;
                coins -= cost;
                photonView.RPC("RPC_buyLights", RpcTarget.All, cost);
            }
        }

    }
    //for lights
    [PunRPC]
    public void RPC_buyLights(int cost)
    {

        ownsLightsOut = true;
    }
    //buy a nade
    public void buyNade(int cost)
    {
        // Purchase is limited to maxNades.
        if (photonView.IsMine && coins >= cost && amountOfNadesOwned < maxNades)
        {
            coins -= cost;
            photonView.RPC("RPC_buyNades", RpcTarget.All, cost);
        } 

    }
    //for nades
    [PunRPC]
    public void RPC_buyNades(int cost)
    {
        amountOfNadesOwned++;
    }
    //smg ability to purchase in shop
    public void buySmg(int cost)
    {
        if (photonView.IsMine)
        {
            if (coins >= cost)
            {
                coins -= cost;
                photonView.RPC("RPC_buySmg", RpcTarget.All, cost);
            }
        }

    }
    //for smg
    [PunRPC]
    public void RPC_buySmg(int cost)
    {
        // Hides the weapon in hand and equips this one. The same pattern is used for ar and
        // sniper.
        currentWeapon.SetActive(false);
        smg.SetActive(true);
        currentWeapon = smg;
    }
    //ar ability to purchase in shop
    [PunRPC]
    public void buyAr(int cost)
    {
        if (photonView.IsMine)
        {
            if (coins >= cost)
            {
                coins -= cost;
                photonView.RPC("RPC_buyAr", RpcTarget.All, cost);
            }
        }

    }
    //for ar
    [PunRPC]
    public void RPC_buyAr(int cost)
    {
        currentWeapon.SetActive(false);
        ar.SetActive(true);
        currentWeapon = ar;

    }
    //sniper ability to purchase in shop
    [PunRPC]
    public void buySniper(int cost)
    {
        if (photonView.IsMine)
        {
            if (coins >= cost)
            {
                coins -= cost;
                photonView.RPC("RPC_buySniper", RpcTarget.All, cost);
            }
        }

    }
    //for sniper
    [PunRPC]
    public void RPC_buySniper(int cost)
    {
        currentWeapon.SetActive(false);
        sniper.SetActive(true);
        currentWeapon = sniper;

    }

    //shop check in bool method
    public void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "shop")
        {
            inShop = true;
        }
    }
    /// <summary>
    /// Leaving the zone closes the shop and relocks the cursor, even if B is still held.
    /// </summary>
    public void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "shop")
        {
            Cursor.lockState = CursorLockMode.Locked;
            shopIsActive = false;
            inShop = false;
        }
    }

    /// <summary>
    /// Footsteps play only when grounded, and the sound is broadcast so every client hears it.
    /// </summary>
    public void PlayFootstep()
    {
        if (isGrounded)
            photonView.RPC("RPC_PlayFootstep", RpcTarget.All);
    }
    [PunRPC]
    public void RPC_PlayFootstep()
    {
        footAudio.PlayOneShot(footClip);
    }
}
