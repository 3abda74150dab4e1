/*
 * Runs one networked match participant, either a hunter or the monster, on every client through
 * Photon RPCs. Start registers the instance with the shared GameController as monsterPlayer or in
 * hunterPlayers, and the owner sends its settings to all copies. Only the owning client aims,
 * tests for hits and sends damage; every copy applies the resulting damage, healing and ability
 * visuals. Update runs the timers, fog, ability charge, cage countdown and auto-aim, which sets
 * the animator's Shot flag. Timed abilities are coroutines that add a bonus and later subtract the
 * same amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SleekRender;
using UnityEngine;
using MoreMountains.NiceVibrations;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Photon;

public class PlayerController : Photon.MonoBehaviour
{
    //Components
    private GameController gameController;
    /// <summary>
    /// Cached in Start. Update sets its spineSlow and aim flags, and speed buffs multiply its walk
    /// and run speed and later divide them back.
    /// </summary>
    private FP_Controller fpController;
    /// <summary>
    /// Awake finds this only for the owning copy. Every screen-centre ray in Update and OnAttack is
    /// cast from it, and OnAttack and Update change its field of view.
    /// </summary>
    public Camera mainCamera;
    private Animator anim;
    private MeleeWeaponTrail mwTrail;


    /// <summary>
    /// Outgoing damage factor applied in OnAttack. Each Hag curse of type 0 cuts it by a quarter of
    /// its current value, so 1 becomes 0.75 and then 0.5625.
    /// </summary>
    public float attackMultiplicator = 1;
    /// <summary>
    /// Damage-taken factor. The attacker reads it from the victim's instance before sending
    /// GetDamage, so lowering it on a player reduces the hits that player takes. Buffs subtract
    /// from it and their coroutines add the same amount back.
    /// </summary>
    public float getDmgMultiplicator = 1;
    /// <summary>
    /// Scales every gain in AddAbilityPoints, applied after the Hag doubling.
    /// </summary>
    public float getAbilityPointMultiplicator = 1;
    /// <summary>
    /// Cooldown in seconds between the footstep clouds spawned by Step.
    /// </summary>
    public float timeToStep = 0.35f;

    //HeaderSettings
    [Header("\t\tChar Settings")]
    public string characterName;
    /// <summary>
    /// Ability variant, set from the GetCharacterSettings argument and copied to the animator's
    /// AbilityType integer. Ability methods switch on the values 0, 1 and 2.
    /// </summary>
    public int abilityType;
    public PerkInfo[] perks;

    //CharSettings
    [Header("\t\t\tMain")] 
    private AudioSource audioSource;
    /// <summary>
    /// Random.Range(0, Length) picks one clip per call in GetTrace and Whoosh, so the array must
    /// not be empty.
    /// </summary>
    public AudioClip[] weaponAudioClips;
    /// <summary>
    /// Index 0 plays when ShowSaw starts the effect and index 1 when ChainsawAudioEnder stops it.
    /// </summary>
    public AudioClip[] specialClips;
    public Character characterType;
    /// <summary>
    /// When true, Update sets fpController.aim every frame from whatever is under the crosshair or
    /// in front of the player.
    /// </summary>
    public bool autoShot = true;
    /// <summary>
    /// Seconds a valid target must stay in aim before Update sets Shot. attackDelay goes back to
    /// this value whenever aim is lost.
    /// </summary>
    public float timeToAttack = .3f;
    public float attackSpeed = 1;
    /// <summary>
    /// OnAttack skips its hit pass while this is false, and its monster and melee-hunter branches
    /// clear it after one pass. Only the initial value sets it to true in this class.
    /// </summary>
    public bool canAttack = true;
    /// <summary>
    /// Ability weapon entries indexed by abilityWeaponSkinId, or by abilityType in ActivateHands.
    /// Each entry holds the body, the posHands and posBody mounts, the flarePos muzzle, effect
    /// prefabs and special materials.
    /// </summary>
    public Weapon[] abilityWeapon;
    /// <summary>
    /// Main weapon entries with the same layout. OnLeftAttack briefly puts the ability weapon into
    /// the current slot.
    /// </summary>
    public Weapon[] mainWeapon;
    /// <summary>
    /// Body renderers, one per skin. GetCharacterSettings leaves only the one at skinId active.
    /// </summary>
    public SkinnedMeshRenderer[] mainSkins;
    /// <summary>
    /// Index 0 is the effect spawned by GetSecondPistol and, read from the monster's instance, by
    /// GetSprut. Index 1 is the effect for the William damage boost.
    /// </summary>
    public GameObject[] specialEffects;
    /// <summary>
    /// Indexed by the received skin id to fill a party view avatar.
    /// </summary>
    public Sprite[] characterIcons;
    /// <summary>
    /// The owner reads these skin indices from prefs and remote copies take them from
    /// GetCharacterSettings. Nearly every weapon access in this class uses them as indices.
    /// </summary>
    public int abilityWeaponSkinId;
    public int mainWeaponSkinId;
    public int skinId;
    /// <summary>
    /// Side flag. It decides where Start registers the instance, which targets auto-aim accepts,
    /// which attack branch OnAttack takes and how GetDamage reacts.
    /// </summary>
    public bool monster;

    [Header("___SETTINGS___")] 
    public float minDamage;
    public float maxDamage;
    /// <summary>
    /// Maximum health. GetHeal clamps to it, OpenCage revives to a quarter of it and party bars
    /// show currHp divided by it.
    /// </summary>
    public float startHp;
    public float currHp;
    /// <summary>
    /// Ability charge from 0 to 100. Only the owner raises it, through AddAbilityPoints, and it is
    /// set back to 0 when an ability is used.
    /// </summary>
    public float currAbility;
    /// <summary>
    /// Seconds WillamBanksAbilityTimer waits before putting the second pistol back on the body
    /// mount.
    /// </summary>
    public float abilityTime;
    /// <summary>
    /// Eight-character code made by ShowCage when this player is knocked down. CreateCage and
    /// CageKill send it with the owner id to identify this player's cage.
    /// </summary>
    public string cageCodeForMyPlayer;
    /// <summary>
    /// Above 15, auto-aim casts a ray of this length. At 15 or below it tests a 0.6 radius sphere
    /// centred this far in front of the player, which OnDrawGizmosSelected draws.
    /// </summary>
    public float attackRange;
    /// <summary>
    /// Spawned at stepSpawner by Step, at most once every timeToStep seconds.
    /// </summary>
    public GameObject stepCloud;
    public Transform stepSpawner;
    
    /// <summary>
    /// UI prefab spawned under the canvas for each hit. GetSettings receives the amount, a world
    /// point, a camera and an integer display mode.
    /// </summary>
    public GameObject damageCloud;
    public GameObject dirtImpact;
    public GameObject bloodImpact;
    /// <summary>
    /// GetDamage spawns this as a marker turned toward the shooter, and ShowPath clones it every 5
    /// seconds with this body's pose.
    /// </summary>
    public GameObject phantom;
    public GameObject healFx;
    public GameObject shieldFx;
    /// <summary>
    /// GetStun parents this to the player and sets its destroyMe timers from the stun length.
    /// </summary>
    public GameObject bodyFire;
    public GameObject wallVisionAura;
    
    public Camera visionCam;
    public ParticleSystem footTrace;
    /// <summary>
    /// Plays while spineSlowTimer is positive and stops once the timer runs out.
    /// </summary>
    public ParticleSystem spineSlow;

    /// <summary>
    /// Number of rays fired in one hunter gun attack. Each ray starts from the same damage roll.
    /// </summary>
    public int bulletCount;
    /// <summary>
    /// Radius of the random vector added to each ray direction, so larger values spread shots
    /// wider.
    /// </summary>
    public float recoilDamping;
    /// <summary>
    /// Hag curse stacks. GetHagCurse raises it, HagCurseDisable clears it, GetHagCurseDamage
    /// multiplies by it, and HagDamageDoll picks among the hunters with the lowest value.
    /// </summary>
    public int curseLevel;

    public bool knocked;
    /// <summary>
    /// Downward ground hit reused every frame by ChekCanPutTurrel.
    /// </summary>
    public RaycastHit hit;
    /// <summary>
    /// Filled by the long-range auto-aim ray in Update.
    /// </summary>
    private RaycastHit attackHit;
    /// <summary>
    /// Curse effect parented to a cursed hunter. It is created on the first curse and replayed on
    /// later ones until HagCurseDisable sets it back to null.
    /// </summary>
    private GameObject hagCurseIndicator;
    

    /// <summary>
    /// True while the knocked-down countdown runs. CageTimer sets it two seconds after ShowCage,
    /// and Freedom or the countdown expiring clears it.
    /// </summary>
    private bool knockTimer;
    /// <summary>
    /// Seconds left before this hunter is killed in the cage. It starts at startTimer.
    /// </summary>
    private float knockTime;
    /// <summary>
    /// Full cage countdown. Each Freedom lowers it by 15, so the second knockdown gets 15 seconds
    /// and the third starts at 0.
    /// </summary>
    private float startTimer = 30f;
    /// <summary>
    /// Remaining aim time before Shot is set. It counts down only while aim holds.
    /// </summary>
    private float attackDelay;
    private float attackTimer;
    /// <summary>
    /// Seconds of slow left. GetDamage sets it to 1.5 on the monster owner when a hit comes from
    /// behind.
    /// </summary>
    private float spineSlowTimer;
    /// <summary>
    /// Toggles between 0 and 1 and is sent to the animator's AttackType, so consecutive melee
    /// swings alternate.
    /// </summary>
    private int attackTypeId;

    /// <summary>
    /// Countdown for the Plague abilityType 2 passive. When it passes zero, Update hides the
    /// character again, and each attack resets it to 10.
    /// </summary>
    private float plagueHideTimer = 10f;
    
    /// <summary>
    /// Marks an ability in progress. AddAbilityPoints adds nothing while it is true.
    /// </summary>
    public bool abilityUsed;
    /// <summary>
    /// Set in OnDestroy. The monster's win check reads it on every listed hunter.
    /// </summary>
    public bool die;
    
    /// <summary>
    /// Trap effect spawned on this hunter by GetSprut and dismissed by DestroySprutDelay or
    /// ActivateControll.
    /// </summary>
    private GameObject sprut;
    private PartyPlayer partyView;
    /// <summary>
    /// Original material arrays saved before an invisibility swap, so the matching show method can
    /// put them back.
    /// </summary>
    private Material[] _curMatsBody;
    private Material[] _currMatsAbility;
    private Material[] _currMatsWeapon;

    private bool started;
    /// <summary>
    /// OnAttack sets it on every copy. The first GetTrace after that clears it, so one attack
    /// ejects one shell and plays one shot sound however many rays it fires.
    /// </summary>
    private bool canShell;
    /// <summary>
    /// While true, CurseProcess schedules itself again each second.
    /// </summary>
    private bool cursed;
    /// <summary>
    /// Read only on the local player. Update moves the camera background and fog toward the plague
    /// values while it is true.
    /// </summary>
    public bool plagueFog;
    private bool canStep = true;
    private bool canWhoosh = true;
    /// <summary>
    /// Camera post-process settings saved before an invisibility look replaces them. PlagueShow or
    /// RitaMorganUnability restores them.
    /// </summary>
    private SleekRenderSettings mainSettings;
    /// <summary>
    /// True while a hide effect is applied. It blocks footstep clouds and keeps the already
    /// replaced camera settings from being saved over the normal ones.
    /// </summary>
    private bool invisibility;
    private Material _invisibilityMaterial;
    /// <summary>
    /// Keeps OnShowPath from starting a second ShowPath loop, since that loop schedules itself with
    /// no end.
    /// </summary>
    private bool showPathWork;


    /// <summary>
    /// Turns on movement and mouse look and sets started. That stops Update's pre-match camera
    /// orbit and lets the rest of Update run.
    /// </summary>
    public void StartPlayer()
    {
        GetComponent<FP_Controller>().enabled = true;
        GetComponent<FP_CameraLook>().enabled = true;
        started = true;
    }
    /// <summary>
    /// When this object is destroyed, judges the match from the local player's side. A local
    /// monster wins once every hunter still in the list is dead or destroyed. A local hunter wins
    /// when the destroyed object is the monster.
    /// </summary>
    private void OnDestroy()
    {
        // A voluntary exit from the canvas skips the result logic entirely.
        if (gameController.canvasController.exit)
        {
            return;
        }
        // Marks this copy dead before the loop, so a destroyed hunter counts as dead in the check
        // below.
        die = true;
        print("Player Destroy");
        if (gameController.myPlayer.monster)
        {
            bool itsWin = true;
            for (int i = 0; i < gameController.hunterPlayers.Count; i++)
            {
                // Null entries are already destroyed hunters and do not block the win.
                if (gameController.hunterPlayers[i] != null)
                {
                    if (!gameController.hunterPlayers[i].die)
                    {
                        itsWin = false;
                    }
                }
            }

            if (itsWin)
            {
                gameController.MatchResult(true);
            }
        }
        else
        {
            if (monster)
            {
                gameController.MatchResult(true);
            }
        }
    }

    /// <summary>
    /// Runs before Start. Remote copies only cache the audio source, while the owner also finds its
    /// camera and applies saved volume and graphics quality.
    /// </summary>
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (!photonView.isMine) return;
        mainCamera = GetComponentInChildren<Camera>();

        AudioListener.volume = ObscuredPrefs.GetFloat("Volume",1);
        // A saved graphics level below 1 (the default is 2) turns off the camera's post-processing
        // and FXAA.
        if (ObscuredPrefs.GetInt("Graph",2) < 1)
        {
            mainCamera.GetComponent<SleekRenderPostProcess>().enabled = false;
            mainCamera.GetComponent<FXAA>().enabled = false;
        }
    }
    /// <summary>
    /// Finds the GameController and registers this instance: the monster becomes monsterPlayer, and
    /// a hunter joins hunterPlayers with a full cage timer. The owner then takes over the camera,
    /// input, map marker and skins and broadcasts its stats. Remote copies strip children and
    /// local-only input components.
    /// </summary>
    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        anim = GetComponent<Animator>();
        fpController = GetComponent<FP_Controller>();
        if (monster)
        {
            gameController.monsterPlayer = this;
        }
        else
        {
            knockTime = startTimer;
            gameController.hunterPlayers.Add(this);
        }
        
        if (photonView.isMine)
        {
            // The owner always removes child 2. Among remote copies only hunters remove it,
            // further down.
            Destroy(transform.GetChild(2).gameObject);
            gameController.myPlayer = this;
            gameController.map.player = transform;
            // Hands the canvas's on-screen controls to the input component, so touch input drives
            // this player.
            GetComponent<FP_Input>().mobileInputs = gameController.canvasController.mobileInputs;
            if (monster)
            {
                gameController.canvasController.mobileInputs.crouchButton.gameObject.SetActive(false);
            }

            // Gives the GameController the owner camera's post-process settings.
            gameController._camEffect = mainCamera.GetComponent<SleekRenderPostProcess>().settings;
            mainCamera.backgroundColor = RenderSettings.fogColor;
            Destroy(gameController.transform.GetChild(0).gameObject);
            gameController.fastShadow.Started(mainCamera);
            GetComponent<FP_Controller>().canControl = true;

            // Skin choices come from per-character prefs keys built from the current character id.
            int charId = ObscuredPrefs.GetInt("CurrCharId");
            skinId = ObscuredPrefs.GetInt("Char_" + charId + "_CharSkin");
            mainWeaponSkinId = ObscuredPrefs.GetInt("Char_" + charId + "_WeaponSkin");
            // Character.William uses the main weapon skin for both pistols.
            if (characterType != Character.William)
            {
                abilityWeaponSkinId = ObscuredPrefs.GetInt("Char_" + charId + "_SpecialSkin");
            }
            else
            {
                abilityWeaponSkinId = mainWeaponSkinId;
            }

            if (gameController.tutorial)
            {
                gameController.StartTutorial();
            }

            // A local monster copies the level's camera look (bloom, colorize, vignette,
            // brightness and contrast) into its post-process settings.
            if (monster)
            {
                var sleekRenderPostProcess = GetComponentInChildren<SleekRenderPostProcess>();
                sleekRenderPostProcess.settings.bloomEnabled = gameController.level.levelCameraSettings.bloomEnabled;
                sleekRenderPostProcess.settings.bloomThreshold = gameController.level.levelCameraSettings.bloomThreshold;
                sleekRenderPostProcess.settings.bloomIntensity 
                    = gameController.level.levelCameraSettings.bloomIntensity;
                sleekRenderPostProcess.settings.bloomTint = gameController.level.levelCameraSettings.bloomTint;
                sleekRenderPostProcess.settings.colorizeEnabled
                    = gameController.level.levelCameraSettings.colorizeEnabled;
                sleekRenderPostProcess.settings.colorize 
                    = gameController.level.levelCameraSettings.colorize;
                sleekRenderPostProcess.settings.vignetteEnabled
                    = gameController.level.levelCameraSettings.vignetteEnabled;
                sleekRenderPostProcess.settings.vignetteBeginRadius
                    = gameController.level.levelCameraSettings.vignetteBeginRadius;
                sleekRenderPostProcess.settings.vignetteExpandRadius
                    = gameController.level.levelCameraSettings.vignetteExpandRadius;
                sleekRenderPostProcess.settings.vignetteColor
                    = gameController.level.levelCameraSettings.vignetteColor;
                sleekRenderPostProcess.settings.brightnessContrastEnabled
                    = gameController.level.levelCameraSettings.brightnessContrastEnabled;
                sleekRenderPostProcess.settings.contrast
                    = gameController.level.levelCameraSettings.contrast;
                sleekRenderPostProcess.settings.brightness
                    = gameController.level.levelCameraSettings.brightness;
            }
            
            // The owner's stats come from saved prefs, so every client learns them only through
            // the RPC below.
            minDamage = ObscuredPrefs.GetFloat("MinDamage");
            maxDamage = ObscuredPrefs.GetFloat("MaxDamage");
            startHp = ObscuredPrefs.GetFloat("CurrHP");
            // AllBuffered also runs the RPC on this client and replays it to players who join
            // later. The fifth argument, a per-character prefs value, becomes abilityType on every
            // copy.
            photonView.RPC("GetCharacterSettings", PhotonTargets.AllBuffered, 
                PhotonNetwork.player.NickName, minDamage, maxDamage, startHp,
                ObscuredPrefs.GetInt("Char_" + ObscuredPrefs.GetInt("CurrCharId") + "CurTalant"),
                abilityWeaponSkinId, mainWeaponSkinId, skinId);
            // Returns here so the component stripping below runs only on copies owned by other
            // clients.
            return;
        }
        
        if (!monster)
        {
            Destroy(transform.GetChild(2).gameObject);
        }
        else
        {
            // A remote monster copy raises countOfHunters and refreshes the on-screen text. A
            // remote hunter copy drops child 2 instead.
            gameController.countOfHunters++;
            gameController.countOfHuntersText.text = "Hunters left: " + gameController.countOfHunters;
        }
        // Remote copies lose child 0 and have local input, look, footstep and fast-turn components
        // turned off. The CharacterController stays enabled.
        Destroy(transform.GetChild(0).gameObject);
        GetComponent<CharacterController>().enabled = true;
        GetComponent<FP_Controller>().enabled = false;
        GetComponent<FP_CameraLook>().enabled = false;
        GetComponent<FP_FootSteps>().enabled = false;
        GetComponent<FP_Input>().enabled = false;
        GetComponent<FP_FastTurn>().enabled = false;
    }

    /// <summary>
    /// Buffered RPC sent by the owner from Start and run on every copy. Because it can arrive
    /// before Start, it looks up gameController and anim itself when they are still null.
    /// </summary>
    [PunRPC]
    public void GetCharacterSettings(string nickname, float _minDamage, float _maxDamage, float _startHp,
        int _abilityType, int _abilityWeaponSkinId, int _mainWeaponSkinId, int _skinId)
    {
        if (gameController == null)
        {
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        
        // Hides every weapon body and skin, then shows only the chosen indices. An index beyond an
        // array's length leaves that slot hidden.
        for (int i = 0; i < abilityWeapon.Length; i++)
        {
            if (abilityWeapon[i].body != null)
            {
                abilityWeapon[i].body.SetActive(false);
            }
        }
        		
        for (int i = 0; i < mainWeapon.Length; i++)
        {
            if (mainWeapon[i].body != null)
            {
                mainWeapon[i].body.SetActive(false);
            }
        }
        		
        for (int i = 0; i < mainSkins.Length; i++)
        {
            if (mainSkins[i].gameObject != null)
            {
                mainSkins[i].gameObject.SetActive(false);
            }
        }
        	
        // The Character.William branch shows both pistols using the main weapon skin index.
        if (characterType != Character.William)
        {
            if (abilityWeapon.Length > _abilityWeaponSkinId && abilityWeapon[_abilityWeaponSkinId].body != null)
            {
                abilityWeapon[_abilityWeaponSkinId].body.SetActive(true);
            }

            if (mainWeapon.Length > _mainWeaponSkinId)
            {
                if (mainWeapon[_mainWeaponSkinId].body != null)
                {
                    mainWeapon[_mainWeaponSkinId].body.SetActive(true);
                }
            }
        }
        else
        {
            if (mainWeapon.Length > _mainWeaponSkinId)
            {
                if (mainWeapon[_mainWeaponSkinId].body != null)
                {
                    mainWeapon[_mainWeaponSkinId].body.SetActive(true);
                }
                abilityWeapon[_mainWeaponSkinId].body.SetActive(true);
            }
        }
        
        if (mainSkins.Length > _skinId)
        {
            mainSkins[_skinId].gameObject.SetActive(true);
        }

        // Health starts full from the received startHp, and the damage range is taken as sent.
        minDamage = _minDamage;
        maxDamage = _maxDamage;
        startHp = _startHp;
        currHp = startHp;
        abilityType = _abilityType;
        // The animator picks the ability animation set from AbilityType.
        anim.SetInteger("AbilityType",abilityType);

        // A Plague with abilityType 2 starts hidden as soon as its settings arrive.
        if (characterType == Character.Plague && abilityType == 2)
        {
            PlagueHide();
        }
        // Remote copies store the received skin ids. For a remote hunter on a client that is not
        // master, the first empty party view is filled with this player, its icon and nickname,
        // and the return keeps it to one slot.
        if (!photonView.isMine)
        {
            skinId = _skinId;
            mainWeaponSkinId = _mainWeaponSkinId;
            abilityWeaponSkinId = _abilityWeaponSkinId;
            if (!monster && !PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < gameController.canvasController.partyViews.Length; i++)
                {
                    if (gameController.canvasController.partyViews[i].player == null)
                    {
                        gameController.canvasController.partyViews[i].player = this;
                        gameController.canvasController.partyViews[i].playerView.SetActive(true);
                        gameController.canvasController.partyViews[i].avatar.sprite = characterIcons[_skinId];
                        gameController.canvasController.partyViews[i].nicknameField.text = nickname;
                        return;
                    }
                }
            }
        }
        else
        {
            // The owner refreshes its own health display instead.
            gameController.canvasController.SetMyHp();
        }
    }

    /// <summary>
    /// Runs the slow effect and the Plague passive timer on every copy, then returns unless this
    /// copy is owned. The owner orbits the camera until StartPlayer, then blends fog, gains charge,
    /// eases the field of view, runs the cage countdown and sets aim and the Shot flag.
    /// </summary>
    void Update()
    {
        #region SpineSlow

        // While spineSlowTimer is positive, the controller is slowed and the particle effect
        // plays.
        if (spineSlowTimer > 0)
        {
            fpController.spineSlow = true;
            if (!spineSlow.isPlaying)
            {
                spineSlow.Play(true);
            }

            spineSlowTimer -= Time.deltaTime;
        }
        else
        {
            if (spineSlow != null)
            {
                if (spineSlow.isPlaying)
                {
                    spineSlow.Stop(true);
                }
                fpController.spineSlow = false;
            }
        }
        
        #endregion

        // Plague abilityType 2 hides itself again once plagueHideTimer passes zero after OnAttack
        // revealed it and reset the timer to 10.
        if (characterType == Character.Plague && abilityType == 2)
        {
            plagueHideTimer -= Time.deltaTime;
            if (plagueHideTimer < 0 && !invisibility)
            {
                PlagueHide();
            }
        }
        if (!photonView.isMine) return;
        if (!started)
        {
            // Before the match starts, child 0 orbits a point 1.5 units above the player at 15
            // degrees per second.
            transform.GetChild(0).transform
                .RotateAround(transform.position + Vector3.up * 1.5f, Vector3.up, 15 * Time.deltaTime);
            return;
        }

        // RenderSettings are global to this client, so only the local player moves them. Hunters
        // pull fog start and end toward -2 and 10 in plague fog and back to 1.5 and 40 otherwise,
        // at 4 and 6 units per second. A monster leaves the distances alone.
        if (plagueFog)
        {
            mainCamera.backgroundColor = Color.Lerp(mainCamera.backgroundColor, gameController.plagueFogColor, Time.deltaTime * 2f);
            if (!monster)
            {
                RenderSettings.fogStartDistance = Mathf.MoveTowards(RenderSettings.fogStartDistance, -2f, Time.deltaTime * 4f);
                RenderSettings.fogEndDistance = Mathf.MoveTowards(RenderSettings.fogEndDistance, 10, Time.deltaTime * 6f);
            }
        }
        else
        {
            mainCamera.backgroundColor = Color.Lerp(mainCamera.backgroundColor, gameController.currFogColor, Time.deltaTime * 2f);
            if (!monster)
            {
                RenderSettings.fogStartDistance = Mathf.MoveTowards(RenderSettings.fogStartDistance, 1.5f, Time.deltaTime * 4f);
                RenderSettings.fogEndDistance = Mathf.MoveTowards(RenderSettings.fogEndDistance, 40f, Time.deltaTime * 6f);
            }
        }
        
        // Fog colour follows the blended background, so distant geometry fades into the sky
        // colour.
        RenderSettings.fogColor = mainCamera.backgroundColor;
    
        // Charge builds at 1 point per second, or 2 for Plague once no totems remain, before
        // AddAbilityPoints applies its own doubling and multiplier.
        if (characterType == Character.Plague && gameController.countOfTotems < 1)
        {
            AddAbilityPoints(2f * Time.deltaTime);
        }
        else
        {
            AddAbilityPoints(1f * Time.deltaTime);
        }

        // Eases the field of view back to 60 after OnAttack widens it to 63 for a shot.
        mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 60f, Time.deltaTime / 1.5f);

        // Cage countdown for a knocked hunter owner. Against a Plague monster with fewer than two
        // totems left it runs 1.25 times faster, so 30 seconds last 24.
        if (knockTimer)
        {
            if (gameController.countOfTotems < 2 && gameController.monsterPlayer.characterType == Character.Plague)
            {
                knockTime -= Time.deltaTime * 1.25f;
            }
            else
            {
                knockTime -= Time.deltaTime;
            }
            
            // The bar shows the fraction left, so 12 of 30 seconds gives 0.4.
            gameController.canvasController.cageTimerBar.fillAmount = knockTime / startTimer;
            if (knockTime <= 0)
            {
                // When time runs out, the GameController is told to kill the cage matching this
                // owner id and code. Clearing knockTimer makes sure the RPC is sent only once.
                gameController.photonView.RPC("CageKill", PhotonTargets.All,photonView.ownerId, cageCodeForMyPlayer);
                knockTimer = false;
            }
        }
        else
        {
            gameController.canvasController.cageTimerBar.fillAmount = 0;
        }
        

        // Decides aim from what a hit would strike. Both tests exclude layer 24 with the mask ~(1
        // << 24).
        if (autoShot)
        {
            var shot = false;
            // Ranged characters cast one ray from the screen centre, up to attackRange.
            if (attackRange > 15)
            {
                if (Physics.Raycast(
                    mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2,  
                        Screen.height / 2, 0)), out attackHit, attackRange, ~(1 << 24)))
                {
                    // A hunter accepts a living monster, any barrel, totem or cage, or an offering
                    // with hp left. The monster accepts a living hunter or anything tagged
                    // MonsterTarget.
                    if (!monster)
                    {
                        if (attackHit.collider.CompareTag("Player"))
                        {
                            if (attackHit.collider.GetComponent<PlayerController>())
                            {
                                if (attackHit.collider.GetComponent<PlayerController>().monster)
                                {
                                    if (attackHit.collider.GetComponent<PlayerController>().currHp > 0)
                                    {
                                        shot = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (attackHit.collider.CompareTag("Barrel") ||
                                attackHit.collider.CompareTag("Totem") ||
                                attackHit.collider.CompareTag("Cage"))
                            {
                                shot = true;
                            }
                            else
                            {
                                if (attackHit.collider.CompareTag("Offer"))
                                {
                                    if (attackHit.collider.GetComponentInParent<OfferController>().hp > 0)
                                    {
                                        shot = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (attackHit.collider.CompareTag("Player"))
                        {
                            if (attackHit.collider.GetComponent<PlayerController>())
                            {
                                if (!attackHit.collider.GetComponent<PlayerController>().monster)
                                {
                                    if (attackHit.collider.GetComponent<PlayerController>().currHp > 0)
                                    {
                                        shot = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (attackHit.collider.CompareTag("MonsterTarget"))
                            {
                                shot = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Short-range characters test a 0.6 radius sphere. Each loop stops at the first
                // collider that would accept a hit.
                var cols = Physics.OverlapSphere(
                    transform.position + transform.forward * attackRange, 0.6f, ~(1 << 24));
            
            
                if (!monster)
                {
                    foreach (var col in cols)
                    {
                        if (col.CompareTag("Player"))
                        {
                            if (col.GetComponent<PlayerController>())
                            {
                                if (col.GetComponent<PlayerController>().monster)
                                {
                                    if (col.GetComponent<PlayerController>().currHp > 0)
                                    {
                                        shot = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (col.CompareTag("Barrel") ||
                                col.CompareTag("Totem") ||
                                col.CompareTag("Cage"))
                            {
                                shot = true;
                                break;
                            }
                            else
                            {
                                if (col.CompareTag("Offer"))
                                {
                                    if (col.GetComponentInParent<OfferController>().hp > 0)
                                    {
                                        shot = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (var col in cols)
                    {
                        if (col.CompareTag("Player"))
                        {
                            if (col.GetComponent<PlayerController>())
                            {
                                if (!col.GetComponent<PlayerController>().monster)
                                {
                                    if (col.GetComponent<PlayerController>().currHp > 0)
                                    {
                                        shot = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (col.CompareTag("MonsterTarget"))
                            {
                                shot = true;
                                break;
                            }
                        }
                    }
                }
                
            }

            fpController.aim = shot;
        }

        // Shot is set once aim has held for timeToAttack seconds and stays set while aim holds.
        // Losing aim clears it and restarts the wait.
        if (fpController.aim)
        {
            if (attackDelay <= 0)
            {
                anim.SetBool("Shot", true);
            }
            else
            {
                anim.SetBool("Shot", false);
                attackDelay -= Time.deltaTime;
            }
        }
        else
        {
            anim.SetBool("Shot", false);
            attackDelay = timeToAttack;
        }
    }

    private void Attack()
    {
        anim.SetBool("Shot",true);
    }

    /// <summary>
    /// Draws the melee auto-aim sphere in the editor at the same centre and radius Update uses.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 1, 0, 0.75F);
        Gizmos.DrawSphere(transform.position + transform.forward * attackRange, 0.6f);
    }

    /// <summary>
    /// After a quarter second, lowers the main weapon's _DissolveAmount from 1 to 0 over one
    /// second, fading the knife back in after OnAttack set it to 1.
    /// </summary>
    IEnumerator WitchKnifeReturn()
    {
        yield return new WaitForSeconds(.25f);
        float disolveProgress = 1;
        while (disolveProgress > 0)
        {
            disolveProgress = Mathf.MoveTowards(disolveProgress, 0f, Time.deltaTime);
            mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<Renderer>().material.SetFloat("_DissolveAmount", disolveProgress);
            yield return null;
        }
    }
    
    /// <summary>
    /// Same fade for the doll, starting half a second after HagEndCast set its dissolve to 1.
    /// </summary>
    IEnumerator WitchDollReturn()
    {
        yield return new WaitForSeconds(.5f);
        float disolveProgress = 1;
        while (disolveProgress > 0)
        {
            disolveProgress = Mathf.MoveTowards(disolveProgress, 0f, Time.deltaTime);
            abilityWeapon[abilityWeaponSkinId].body.GetComponentInChildren<Renderer>().material.SetFloat("_DissolveAmount", disolveProgress);
            yield return null;
        }
    }

    /// <summary>
    /// Performs one attack for this character. Reveal and visual steps run on every copy, but the
    /// hit pass runs only on the owner while canAttack holds. Hits reach other clients as RPCs, and
    /// a damage cloud is shown locally.
    /// </summary>
    private void OnAttack() {
        // Attacking reveals a hidden Plague. With abilityType 0 this happens only while its
        // ability is active; with abilityType 2 it happens on every attack and restarts the 10
        // second re-hide timer.
        if (characterType == Character.Plague)
        {
            if (abilityUsed && abilityType == 0)
            {
                PlagueShow();
            }
            
            if (abilityType == 2)
            {
                PlagueShow();
                plagueHideTimer = 10;
            }
        }
        
        // A hunter who attacks while invisible becomes visible again.
        if (invisibility && !monster)
        {
            RitaMorganUnability();
        }

        if (characterType == Character.Hag)
        {
            mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<Renderer>().material.SetFloat("_DissolveAmount", 1);
            StartCoroutine(WitchKnifeReturn());
        }

        // Lets the next GetTrace on this copy eject one shell and play one sound for this attack.
        canShell = true;
        if (!canAttack || !photonView.isMine) return;
        // Rolls damage once per attack. Multipliers change this variable in place, which is why
        // each hit branch below stops after the first target.
        float damage = UnityEngine.Random.Range(minDamage, maxDamage);
        if (monster)
        {
            // Alternates the monster's swing animation between 0 and 1.
            attackTypeId++;
            if (attackTypeId > 1)
            {
                attackTypeId = 0;
            }

            anim.SetInteger("AttackType", attackTypeId);
            if (characterType == Character.Hag)
            {
                // The Hag monster throws a single spread ray. The first cast from the screen
                // centre finds the aimed point within 50 units, and a second cast from the weapon
                // muzzle toward that point decides what is actually hit.
                RaycastHit hit = new RaycastHit();

                Ray ray = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2, 0));

                // Add Spread
                ray.direction += UnityEngine.Random.insideUnitSphere * recoilDamping;
                
                Debug.DrawLine(ray.origin, ray.direction*5, Color.red, 5f);
                if (Physics.Raycast(ray, out hit, 50f, ~(1 << 24)))
                {
                    Debug.DrawLine(ray.origin, hit.point, Color.yellow, 5f);
                    RaycastHit hitFlare;
                    if (Physics.Raycast(mainWeapon[mainWeaponSkinId].flarePos.position, 
                        hit.point - mainWeapon[mainWeaponSkinId].flarePos.position, out hitFlare, Mathf.Infinity, ~(1 << 24)))
                    {
                        Debug.DrawLine(mainWeapon[mainWeaponSkinId].flarePos.position,hitFlare.point, Color.red, 5f);
                        var targetRotation
                            = Quaternion.LookRotation(hit.point - mainWeapon[mainWeaponSkinId].flarePos.position);
                        if (hitFlare.collider.CompareTag("Player"))
                        {
                            // Skips the attacker's own collider.
                            if (hitFlare.collider.gameObject != gameObject)
                            {
                                if (!hitFlare.collider.GetComponent<PlayerController>().monster)
                                {
                                    // Scales by the victim's damage-taken factor, then by the
                                    // attacker's own factor, so 100 × 1.2 × 0.75 gives 90.
                                    damage *= (hitFlare.collider.GetComponent<PlayerController>()
                                        .getDmgMultiplicator);
                                    damage *= (attackMultiplicator);
                                    // GetTrace draws the projectile on every client. The false
                                    // flag means no dirt impact is spawned.
                                    photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, false);
                                    hitFlare.collider.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All,
                                        damage, photonView.owner.ID);
                                    var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                    cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 0);
                                    AddAbilityPoints(5);
                                }
                                else
                                {
                                    photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, false);
                                }
                            }
                        }
                        else
                        {
                            // A Test-tagged collider only shows a damage number and gives charge;
                            // no damage is sent.
                            if (hitFlare.collider.CompareTag("Test"))
                            {
                                photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, false);
                                var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 1);
                                AddAbilityPoints(5);
                            }
                            else
                            {
                                // A MonsterTarget shows damage and, when it has a
                                // TurrelController, has the GameController damage that turret by
                                // its specialId.
                                if (hitFlare.collider.CompareTag("MonsterTarget"))
                                {
                                    var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                    cloud.GetComponent<DamageCloudController>()
                                        .GetSettings(damage, hitFlare.collider.bounds.center, GetComponentInChildren<Camera>(), 1);
                                    AddAbilityPoints(5);
                                    if (hitFlare.collider.GetComponent<TurrelController>())
                                    {
                                        gameController.photonView.RPC("GetTurrelDamage",
                                            PhotonTargets.All,
                                            hitFlare.collider.GetComponent<TurrelController>().specialId,
                                            damage);
                                    }
                                }
                                else
                                {
                                    photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A miss still draws a trace to the point 50 units along the ray.
                    photonView.RPC("GetTrace", PhotonTargets.All, ray.GetPoint(50), false);
                }
            }

            else
            {
                // Other monsters swing at a 1.2 radius sphere one unit ahead. The first living
                // player other than self, Test collider or MonsterTarget takes the hit, and the
                // loop then stops.
                var cols = Physics.OverlapSphere(
                    transform.position + transform.forward, 1.2f, ~(1 << 24));
                // The Plague's empowered swing with abilityType 0 doubles damage, plays the weapon
                // effect and spends the ability.
                if (characterType == Character.Plague && abilityUsed && abilityType == 0)
                {
                    damage *= 2f;
                    abilityWeapon[abilityWeaponSkinId].body.transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);
                    abilityUsed = false;
                }
                foreach (var col in cols)
                {
                    if (col.CompareTag("Player"))
                    {
                        if ((col.GetComponent<PlayerController>() != this) && 
                            col.GetComponent<PlayerController>().currHp > 0)
                        {
                            damage *= (col.GetComponent<PlayerController>()
                                .getDmgMultiplicator);
                            damage *= (attackMultiplicator);
                           
                            var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                            cloud.GetComponent<DamageCloudController>()
                                .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 0);
                            col.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All,
                                damage, photonView.owner.ID);
                            AddAbilityPoints(5);
                            break;
                        }
                    }
                    else
                    {
                        if (col.CompareTag("Test"))
                        {
                            var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                            cloud.GetComponent<DamageCloudController>()
                                .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 1);
                            AddAbilityPoints(5);
                            break;
                        }
                        else
                        {
                            if (col.CompareTag("MonsterTarget"))
                            {
                                var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                cloud.GetComponent<DamageCloudController>()
                                    .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 1);
                                AddAbilityPoints(5);
                                if (col.GetComponent<TurrelController>())
                                {
                                    gameController.photonView.RPC("GetTurrelDamage",
                                        PhotonTargets.All,
                                        col.GetComponent<TurrelController>().specialId,
                                        damage);
                                }

                                break;
                            }
                        }
                    }
                }
            }

            // Blocks further hit passes on this instance.
            canAttack = false;
        }
        else
        {
            // Gun hunters widen the field of view to 63 as recoil, which Update eases back, and
            // trigger a haptic pulse.
            if (characterType != Character.TrevorMarsh)
            {
                mainCamera.fieldOfView = 63;
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                // Each ray starts again from the rolled damage, so one ray's scaling does not
                // carry into the next.
                float shotDamage = damage;
                for (int i = 0; i < bulletCount; i++)
                {
                    damage = shotDamage;
                    RaycastHit hit = new RaycastHit();

                    Ray ray = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2, 0));

                    // Add Spread
                    ray.direction += UnityEngine.Random.insideUnitSphere * recoilDamping;
                    
                    Debug.DrawLine(ray.origin, ray.direction*5, Color.red, 5f);
                    if (Physics.Raycast(ray, out hit, 50f, ~(1 << 24)))
                    {
                        Debug.DrawLine(ray.origin, hit.point, Color.yellow, 5f);
                        RaycastHit hitFlare;
                        if (Physics.Raycast(mainWeapon[mainWeaponSkinId].flarePos.position, 
                            hit.point - mainWeapon[mainWeaponSkinId].flarePos.position, out hitFlare, Mathf.Infinity, ~(1 << 24)))
                        {
                            Debug.DrawLine(mainWeapon[mainWeaponSkinId].flarePos.position,hitFlare.point, Color.red, 5f);
                            var targetRotation
                                = Quaternion.LookRotation(hit.point - mainWeapon[mainWeaponSkinId].flarePos.position);
                            if (hitFlare.collider.CompareTag("Player"))
                            {
                                if (hitFlare.collider.gameObject != gameObject)
                                {
                                    if (hitFlare.collider.GetComponent<PlayerController>().monster)
                                    {
                                        // While any totem stands, hunter damage to the monster
                                        // drops to a tenth, so 40 becomes 4.
                                        if (gameController.countOfTotems > 0)
                                        {
                                            damage /= 10;
                                        }

                                        damage *= (hitFlare.collider.GetComponent<PlayerController>()
                                            .getDmgMultiplicator);
                                        damage *= (attackMultiplicator);
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, false);
                                        
                                        hitFlare.collider.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All,
                                            damage, photonView.owner.ID);
                                        var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                        cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 0);
                                        AddAbilityPoints(0.2f);
                                    }
                                    else
                                    {
                                        // Hitting another hunter only draws a trace with an
                                        // impact.
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                    }
                                }
                            }
                            else
                            {
                                if (hitFlare.collider.CompareTag("Test"))
                                {
                                    photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                    var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                    cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 1);
                                    AddAbilityPoints(0.2f);
                                }
                                else
                                {
                                    // Totems, offerings with hp left, cages and barrels are
                                    // damaged through GameController RPCs that take the target's
                                    // id. Every one of them except barrels also sends this owner's
                                    // id.
                                    if (hitFlare.collider.CompareTag("Totem"))
                                    {
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                        var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                        cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 1);
                                        AddAbilityPoints(0.2f);
                                        gameController.photonView.RPC("GetTotemDamage", 
                                            PhotonTargets.All, hitFlare.collider.GetComponent<TotemController>().totemId, damage, photonView.ownerId);
                                    }
                                    else if (hitFlare.collider.CompareTag("Offer"))
                                    {
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                        if (hitFlare.collider.GetComponentInParent<OfferController>().hp > 0)
                                        {
                                            var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                            cloud.GetComponent<DamageCloudController>()
                                                .GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 1);
                                            AddAbilityPoints(0.2f);
                                            gameController.photonView.RPC("GetOfferingDamage", 
                                                PhotonTargets.All, hitFlare.collider.GetComponentInParent<OfferController>().offerId, 
                                                damage, photonView.ownerId);
                                        }
                                    }
                                    else if (hitFlare.collider.CompareTag("Cage"))
                                    {
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                        var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                        cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 3);
                                        AddAbilityPoints(2f);
                                        gameController.photonView.RPC("GetCageDamage",
                                                PhotonTargets.All, damage, hitFlare.collider.GetComponent<CageController>().cageCode, photonView.ownerId);
                                    }
                                    else if (hitFlare.collider.CompareTag("Barrel"))
                                    {
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                        var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                        cloud.GetComponent<DamageCloudController>().GetSettings(damage, hitFlare.point, GetComponentInChildren<Camera>(), 3);
                                        gameController.photonView.RPC("GetBarrelDamage",
                                            PhotonTargets.All, hitFlare.collider.GetComponentInParent<BarrelController>().barrelId,
                                            damage);
                                    }
                                    else
                                    {
                                        // Any other surface gets a trace with a dirt impact.
                                        photonView.RPC("GetTrace", PhotonTargets.All, hitFlare.point, true);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A miss draws a trace to the point 50 units along the ray, without an
                        // impact.
                        photonView.RPC("GetTrace", PhotonTargets.All, ray.GetPoint(50), false);
                    }
                }
            }
            else
            {
                // Melee for Character.TrevorMarsh: swings alternate like the monster's, and the
                // sphere of radius 1.2 one unit ahead is tested without a layer mask.
                attackTypeId++;
                if (attackTypeId > 1)
                {
                    attackTypeId = 0;
                }

                anim.SetInteger("AttackType", attackTypeId);
                var cols = Physics.OverlapSphere(
                    transform.position + transform.forward, 1.2f);
                foreach (var col in cols)
                {
                    if (col.CompareTag("Player"))
                    {
                        if ((col.GetComponent<PlayerController>() != this) 
                            && col.GetComponent<PlayerController>().monster &&
                            col.GetComponent<PlayerController>().currHp > 0)
                        {
                            // The same one-tenth cut applies while totems stand.
                            if (gameController.countOfTotems > 0)
                            {
                                damage /= 10;
                            }
                            
                            damage *= (col.GetComponent<PlayerController>()
                                .getDmgMultiplicator);
                            damage *= (attackMultiplicator);
                            var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                            cloud.GetComponent<DamageCloudController>()
                                .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 0);
                            col.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All,
                                damage, photonView.owner.ID);
                            // A melee hit on the monster gives 2 points, against 0.2 for a gun
                            // hit.
                            AddAbilityPoints(2f);

                            break;
                        }
                    }
                    else
                    {
                        if (col.CompareTag("Test"))
                        {
                            var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                            cloud.GetComponent<DamageCloudController>()
                                .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 1);
                            AddAbilityPoints(0.2f);
                            break;
                        }
                        else
                        {
                            if (col.CompareTag("Totem"))
                            {
                                var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                cloud.GetComponent<DamageCloudController>()
                                    .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 1);
                                AddAbilityPoints(0.2f);
                                gameController.photonView.RPC("GetTotemDamage", 
                                    PhotonTargets.All, col.GetComponent<TotemController>().totemId, 
                                    damage, photonView.ownerId);
                                break;
                            }
                            else
                            {
                                if (col.CompareTag("Offer"))
                                {
                                    if (col.GetComponentInParent<OfferController>().hp > 0)
                                    {
                                        var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                        cloud.GetComponent<DamageCloudController>()
                                            .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 1);
                                        AddAbilityPoints(0.2f);
                                        gameController.photonView.RPC("GetOfferingDamage", 
                                            PhotonTargets.All, col.GetComponentInParent<OfferController>().offerId, 
                                            damage, photonView.ownerId);
                                    }
                                    break;
                                }
                                else
                                {
                                    // A cage hit sends damage without a break, so the loop carries
                                    // on to the next collider.
                                    if (col.CompareTag("Cage"))
                                    {
                                        var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                        cloud.GetComponent<DamageCloudController>()
                                            .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 3);
                                        AddAbilityPoints(2f);
                                        gameController.photonView.RPC("GetCageDamage",
                                            PhotonTargets.All, damage, col.GetComponent<CageController>().cageCode, photonView.ownerId);
                                        
                                    }
                                    else
                                    {
                                        if (col.CompareTag("Barrel"))
                                        {
                                            var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                            cloud.GetComponent<DamageCloudController>()
                                                .GetSettings(damage, col.bounds.center, GetComponentInChildren<Camera>(), 1);
                                            gameController.photonView.RPC("GetBarrelDamage",
                                                PhotonTargets.All, col.GetComponentInParent<BarrelController>().barrelId,
                                                damage);
                                            break;
                                        }
                                    }
                                }
                                
                            }
                        }
                    }
                }

                canAttack = false;
            }
        }
    }
   
    
    /// <summary>
    /// RPC run on every client for each ray. Gun hunters show a muzzle flash parented to the
    /// muzzle, plus one shell and sound while canShell is set, and monsters play a sound every
    /// call. A Trace is then launched from the main weapon muzzle toward target.
    /// </summary>
    [PunRPC]
    public void GetTrace(Vector3 target, bool impact)
    {
        if (impact)
            Instantiate(dirtImpact, target, dirtImpact.transform.rotation);

        var targetRotation
            = Quaternion.LookRotation(target - mainWeapon[mainWeaponSkinId].flarePos.position);
        
        if (!monster)
        {
            if (characterType != Character.TrevorMarsh)
            {
                // The flash is parented to the muzzle with zeroed local transform, so it follows
                // the gun.
                var flareTemp = Instantiate(mainWeapon[mainWeaponSkinId].flare, mainWeapon[mainWeaponSkinId].flarePos, true);
                flareTemp.transform.localPosition = Vector3.zero;
                flareTemp.transform.localRotation = Quaternion.identity;
                if (canShell)
                {
                    audioSource
                        .PlayOneShot(weaponAudioClips[UnityEngine.Random.Range(0, weaponAudioClips.Length)]);
                    var shellTemp
                        = Instantiate(mainWeapon[mainWeaponSkinId].shell, mainWeapon[mainWeaponSkinId].shellPos.position, mainWeapon[mainWeaponSkinId].shellPos.rotation);
                    // The shell gets a rigidbody at spawn, then a random sideways, upward and
                    // forward impulse and a random spin.
                    var shellRB = shellTemp.AddComponent<Rigidbody>();
                    shellRB.AddForce(transform.right * UnityEngine.Random.Range(1f, 3f)+ 
                                     transform.up * UnityEngine.Random.Range(1f, 3f) + 
                                     transform.forward *UnityEngine.Random.Range(-3f, 3f),ForceMode.Impulse);
                    shellRB.AddTorque(transform.right * UnityEngine.Random.Range(1f, 3f)+ 
                                      transform.up * UnityEngine.Random.Range(1f, 3f) + 
                                      transform.forward* UnityEngine.Random.Range(-1f, 1f),ForceMode.Impulse);
                    shellRB.mass = 10;
                    canShell = false;
                }
            }
        }
        else
        {
            audioSource.PlayOneShot(weaponAudioClips[UnityEngine.Random.Range(0, weaponAudioClips.Length)]);
        }
        Instantiate(mainWeapon[mainWeaponSkinId].trace, mainWeapon[mainWeaponSkinId].flarePos.position, targetRotation).GetComponent<Trace>()
            .Push(target);
    }

    /// <summary>
    /// Same trace as GetTrace, fired from the ability weapon's muzzle, with no flash, shell or
    /// sound.
    /// </summary>
    [PunRPC]
    public void GetLeftTrace(Vector3 target, bool impact)
    {
        if (impact)
            Instantiate(dirtImpact, target, dirtImpact.transform.rotation);

        var targetRotation
            = Quaternion.LookRotation(target - abilityWeapon[abilityWeaponSkinId].flarePos.position);
        
        Instantiate(abilityWeapon[abilityWeaponSkinId].trace, abilityWeapon[abilityWeaponSkinId].flarePos.position, targetRotation).GetComponent<Trace>()
            .Push(target);
    }

    /// <summary>
    /// RPC run on every copy of the victim, so each client lowers its own currHp by the same
    /// amount; it is ignored once health is at or below zero. The monster gains 0.1 charge per hit
    /// and hunters gain 10. At zero health the monster ends the match, while a hunter is knocked
    /// down and caged.
    /// </summary>
    [PunRPC]
    public void GetDamage(float damage, int fromId)
    {
        if (currHp <= 0) return;
        currHp -= damage;
        if (monster)
        {
            if (gameController.countOfTotems > 0)
            {
                AddAbilityPoints(0.1f);
                var marker = Instantiate(phantom, transform.position, Quaternion.identity);
                // Finds the shooter by owner id. Destroyed entries are removed from the shared
                // list in place, and i steps back so the next entry is not skipped.
                for (int i = 0; i < gameController.hunterPlayers.Count; i++)
                {
                    if (gameController.hunterPlayers[i] != null)
                    {
                        if (gameController.hunterPlayers[i].photonView.ownerId == fromId)
                        {
                            marker.transform.LookAt(gameController.hunterPlayers[i].transform.position);
                            // An angle over 90 degrees between the monster's forward and the
                            // direction to the shooter means the hit came from behind, which slows
                            // the monster owner.
                            if (Vector3.Angle(gameController.hunterPlayers[i].transform.position- transform.position,
                                    transform.forward) > 90)
                            {
                                if (photonView.isMine)
                                {
                                    spineSlowTimer = 1.5f;
                                }
                            }
                        }
                    }
                    else
                    {
                        gameController.hunterPlayers.RemoveAt(i);
                        i--;
                    }
                }
            }
            else
            {
                AddAbilityPoints(0.1f);
                Instantiate(bloodImpact, transform.position + UnityEngine.Random.insideUnitSphere / 2, Quaternion.identity);
                // Once the totems are gone, only Character.Hag keeps the from-behind slow, and
                // every hit spawns blood.
                if (characterType == Character.Hag)
                {
                    for (int i = 0; i < gameController.hunterPlayers.Count; i++)
                    {
                        if (gameController.hunterPlayers[i] != null)
                        {
                            if (gameController.hunterPlayers[i].photonView.ownerId == fromId)
                            {
                                if (Vector3.Angle(gameController.hunterPlayers[i].transform.position- transform.position,
                                        transform.forward) > 90)
                                {
                                    if (photonView.isMine)
                                    {
                                        spineSlowTimer = 1.5f;
                                    }
                                }
                            }
                        }
                        else
                        {
                            gameController.hunterPlayers.RemoveAt(i);
                            i--;
                        }
                    }
                }
                
            }
        }
        else
        {
            AddAbilityPoints(10);
            Instantiate(bloodImpact, transform.position + UnityEngine.Random.insideUnitSphere / 2, Quaternion.identity);

            // Non-master clients refresh this hunter's party bar, the same clients where
            // GetCharacterSettings filled it.
            if (!photonView.isMine && !PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < gameController.canvasController.partyViews.Length; i++)
                {
                    if (gameController.canvasController.partyViews[i].player == this)
                    {
                        gameController.canvasController.partyViews[i].hpBar.fillAmount = currHp / startHp;
                    }
                }
            }
        }

        // The owner updates its health UI and shows an arrow: toward the shooter for the monster,
        // toward the monster for a hunter.
        if (photonView.isMine)
        {
            gameController.canvasController.UpdateMyHp();
            if (monster)
            {
                for (int i = 0; i < gameController.hunterPlayers.Count; i++)
                {
                    if (gameController.hunterPlayers[i] != null)
                    {
                        if (gameController.hunterPlayers[i].photonView.ownerId == fromId)
                        {
                            gameController.canvasController.ShowDamageArrow(gameController.hunterPlayers[i].transform);
                            break;
                        }
                    }
                }
            }
            else
            {
                gameController.canvasController.ShowDamageArrow(gameController.monsterPlayer.transform);
            }
        }

        // At zero health the owner loses control. A client whose local player is the monster
        // counts each remote knockdown in countForCage.
        if (currHp <= 0)
        {
            if (photonView.isMine)
            {
                GetComponent<FP_Controller>().canControl = false;
            }
            else
            {
                if (gameController.myPlayer.monster)
                {
                    gameController.countForCage++;
                }
            }
            
            
            // A monster at zero health ends the match: a loss on its own client, a win on every
            // other client.
            if (monster)
            {
                anim.SetBool("Dead", true);
                if (photonView.isMine)
                {
                    gameController.MatchResult(false);
                }
                else
                {
                    gameController.MatchResult(true);
                }
            }
            else
            {
                // A hunter is knocked down instead of dying: the camera is freed and ShowCage
                // starts the cage flow on the owner.
                anim.SetBool("Knock",true);
                knocked = true;
                fpController.freeCam = true;
                ShowCage();
            }
        }
    }

    /// <summary>
    /// RPC that heals a living player below full health and clamps the result to startHp. A client
    /// whose local player is the monster sees the heal effect only when showMonster is set. It then
    /// refreshes the owner's UI or the party bar.
    /// </summary>
    [PunRPC]
    public void GetHeal(float value,bool showMonster)
    {
        // Dead or full players are skipped. For example, 95 of 100 plus 20 becomes 115 and is
        // clamped to 100 below.
        if (currHp <= 0 || currHp >= startHp) return;
        currHp += value;
        if (gameController.myPlayer.monster)
        {
            if (showMonster)
            {
                var healFx
                    = Instantiate(this.healFx, transform.position, this.healFx.transform.rotation, transform);
            }
        }
        else
        {
            var healFx
                = Instantiate(this.healFx, transform.position, this.healFx.transform.rotation, transform);
        }
        
        if (currHp > startHp)
        {
            currHp = startHp;
        }

        if (photonView.isMine)
        {
            gameController.canvasController.UpdateMyHp();
        }
        else
        {
            if (!PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < gameController.canvasController.partyViews.Length; i++)
                {
                    if (gameController.canvasController.partyViews[i].player == this)
                    {
                        gameController.canvasController.partyViews[i].hpBar.fillAmount = currHp / startHp;
                    }
                }
            }
        }
    }
 

    /// <summary>
    /// Owner only: a monster entering an offering that is still available collects it. It gains 60
    /// points as Butcher with fewer than 4 totems, 45 as Plague with fewer than 3, and 30
    /// otherwise, and all clients are told the offering id.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (!photonView.isMine) return;
        if (other.CompareTag("Offer"))
        {
            if (monster)
            {
                if (other.GetComponent<OfferController>().can)
                {
                    gameController.countForOffering++;
                    if (characterType == Character.Butcher && gameController.countOfTotems < 4)
                    {
                        AddAbilityPoints(60);
                    }
                    else
                    {
                        if (characterType == Character.Plague && gameController.countOfTotems < 3)
                        {
                            AddAbilityPoints(45);
                        }
                        else
                        {
                            AddAbilityPoints(30);
                        }
                    }
                    gameController.photonView.RPC("GetOffering", PhotonTargets.All, other.GetComponent<OfferController>().offerId);
                }
            }
        }
    }

    [PunRPC]
    public void GetStun(float timer)
    {
        // Every copy shows body fire that stops emitting after timer seconds and is removed 2
        // seconds later. Only the owner loses control.
        var fire = Instantiate(bodyFire, transform, true);
        fire.transform.localPosition = Vector3.zero;
        fire.GetComponent<destroyMe>().stopParticles = timer;
        fire.GetComponent<destroyMe>().deathtimer = timer + 2;
        if (!photonView.isMine) return;
        GetComponent<FP_Controller>().canControl = false;
        StartCoroutine(RemoveStun(timer));
    }
    /// <summary>
    /// Control comes back only if the player is still alive, so a player knocked down meanwhile
    /// stays without control.
    /// </summary>
    IEnumerator RemoveStun(float _t)
    {
        yield return new WaitForSeconds(_t);
        if (currHp > 0)
        {
            GetComponent<FP_Controller>().canControl = true;
        }
    }
    
    /// <summary>
    /// The owner makes a random 8-character cage code, has every client create the cage at this
    /// position and arms the countdown after 2 seconds.
    /// </summary>
    public void ShowCage()
    {
        if (!photonView.isMine) return;
        cageCodeForMyPlayer = gameController.RandomCharsGenerator(8);
        gameController.photonView.RPC("CreateCage",PhotonTargets.All,transform.position, cageCodeForMyPlayer, photonView.ownerId);
        StartCoroutine(CageTimer());
    }

    IEnumerator CageTimer()
    {
        yield return new WaitForSeconds(2f);
        knockTimer = true;
    }

    /// <summary>
    /// Revives a knocked hunter on this copy at a quarter of max health, such as 25 of 100. Hunter
    /// viewers also refresh the party bar.
    /// </summary>
    public void OpenCage()
    {
        anim.SetBool("Knock",false);
        knocked = false;
        currHp = startHp / 4;
        if (!photonView.isMine)
        {
            if (!gameController.myPlayer.monster)
            {
                for (int i = 0; i < gameController.canvasController.partyViews.Length; i++)
                {
                    if (gameController.canvasController.partyViews[i].player == this)
                    {
                        gameController.canvasController.partyViews[i].hpBar.fillAmount = currHp / startHp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops the countdown and shortens the next one by 15 seconds. It then returns the camera and
    /// control and refreshes the health UI.
    /// </summary>
    public void Freedom()
    {
        knockTimer = false;
        startTimer -= 15;
        knockTime = startTimer;
        fpController.freeCam = false;
        gameController.canvasController.UpdateMyHp();
        GetComponent<FP_Controller>().canControl = true;
    }
    /// <summary>
    /// Final death of a caged hunter: local input and the wall-clip camera are disabled, the camera
    /// is detached before child 0 is destroyed, and a loss is reported.
    /// </summary>
    public void CageKill()
    {
        GetComponentInChildren<ProtectCameraFromWallClip>().enabled = false;
        GetComponent<FP_Controller>().enabled = false;
        GetComponent<FP_CameraLook>().enabled = false;
        GetComponent<FP_FootSteps>().enabled = false;
        GetComponent<FP_Input>().enabled = false;
        GetComponent<FP_FastTurn>().enabled = false;
        mainCamera.transform.SetParent(null);
        gameController.MatchResult(false);
        Destroy(transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// The only way charge is added. It does nothing on remote copies, while an ability is active,
    /// or before the game starts. Character.Hag earns double with fewer than two totems, then the
    /// multiplier applies and the total caps at 100, so 98 plus 5 gives 100.
    /// </summary>
    public void AddAbilityPoints(float points)
    {
        if (!photonView.isMine || abilityUsed || !gameController.gameStart) return;

        if (characterType == Character.Hag && gameController.countOfTotems < 2)
        {
            points *= 2;
        }
        currAbility += points * getAbilityPointMultiplicator;
        if (currAbility > 100)
        {
            currAbility = 100;
        }

        gameController.canvasController.UpdateAbilityProgress();
    }

    /// <summary>
    /// Starts the ability for this character, mostly by setting the animator Ability flag. Most
    /// cases zero the charge here, but JamesNet keeps it until PutTurrel. TrevorMarsh and the
    /// monster characters also lose control until a later method returns it.
    /// </summary>
    public void UseAbility()
    {
        
        switch (characterType)
        {
            case Character.William:
                // With abilityType 0, William draws a second pistol on every client. Other types
                // go through ActivateAbility.
                if (abilityType == 0)
                {
                    anim.SetBool("Ability", true);
                    photonView.RPC("GetSecondPistol", PhotonTargets.All);
                }
                else
                {
                    photonView.RPC("ActivateAbility", PhotonTargets.All);
                }

                currAbility = 0;
                gameController.canvasController.UpdateAbilityProgress();
                break;
            case Character.JamesNet:
                anim.SetBool("Ability", true);
                break;
            case Character.RitaMorgan:
                anim.SetBool("Ability", true);
                // RitaMorgan moves the main weapon to its body mount during the ability, and
                // GetWeapon puts it back in hand.
                mainWeapon[mainWeaponSkinId].body.transform.SetParent(mainWeapon[mainWeaponSkinId].posBody);
                mainWeapon[mainWeaponSkinId].body.transform.localPosition = Vector3.zero;
                mainWeapon[mainWeaponSkinId].body.transform.localRotation = Quaternion.identity;
                currAbility = 0;
                gameController.canvasController.UpdateAbilityProgress();
                break;
            case Character.TrevorMarsh:
                GetComponent<FP_Controller>().canControl = false;
                anim.SetBool("Ability", true);
                currAbility = 0;
                gameController.canvasController.UpdateAbilityProgress();
                break;
            case Character.Butcher:
                GetComponent<FP_Controller>().canControl = false;
                anim.SetBool("Ability", true);
                currAbility = 0;
                gameController.canvasController.UpdateAbilityProgress();
                break;
            case Character.Hag:
                GetComponent<FP_Controller>().canControl = false;
                anim.SetBool("Ability", true);
                currAbility = 0;
                gameController.canvasController.UpdateAbilityProgress();
                break;
            case Character.Plague:
                GetComponent<FP_Controller>().canControl = false;
                anim.SetBool("Ability", true);
                currAbility = 0;
                gameController.canvasController.UpdateAbilityProgress();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// RPC in which only William abilityType 1 does anything. Both damage bounds rise by a quarter
    /// of their average for 5 seconds, so 20 to 40 gains 7.5 and becomes 27.5 to 47.5, with an
    /// effect and a special gun material.
    /// </summary>
    [PunRPC]
    public void ActivateAbility()
    {
        switch (characterType)
        {
            case Character.William:
                switch (abilityType)
                {
                    case 1:
                    {
                        float adder = (maxDamage + minDamage) / 2 * 0.25f;
                        minDamage += adder;
                        maxDamage += adder;
                        var effectRotation = mainWeapon[mainWeaponSkinId].flarePos.rotation;
                        effectRotation.eulerAngles += new Vector3(0, 90, 0);
                        Instantiate(specialEffects[1], (mainWeapon[mainWeaponSkinId].flarePos.position - mainWeapon[mainWeaponSkinId].flarePos.right / 3), effectRotation, mainWeapon[mainWeaponSkinId].body.transform);
                        mainWeapon[mainWeaponSkinId].body.GetComponent<MeshRenderer>().material
                            = mainWeapon[mainWeaponSkinId].specialMaterials[1];
                        abilityUsed = true;
                        StartCoroutine(LocalAbilityDisabler(5, adder));
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Undoes ActivateAbility after the wait using the same adder, so damage returns exactly.
    /// Clearing abilityUsed lets charge build again.
    /// </summary>
    IEnumerator LocalAbilityDisabler(float time, float adder)
    {
        yield return new WaitForSeconds(time);
        abilityUsed = false;
        switch (characterType)
        {
            case Character.William:
                switch (abilityType)
                {
                    case 1:
                    {
                        minDamage -= adder;
                        maxDamage -= adder;
                        mainWeapon[mainWeaponSkinId].body.GetComponent<MeshRenderer>().material 
                            = mainWeapon[mainWeaponSkinId].specialMaterials[0];
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs the Hag doll strike on this copy. abilityType 1 traps every listed hunter with
    /// GetSprut. Other types, on the owner only, curse one random hunter among those with the
    /// lowest curse level.
    /// </summary>
    public void HagDamageDoll()
    {
        Instantiate(abilityWeapon[abilityWeaponSkinId].impact, 
            abilityWeapon[abilityWeaponSkinId].body.transform.position, abilityWeapon[abilityWeaponSkinId].impact.transform.rotation);
       
        if (abilityType == 1)
        {
            for (int i = 0; i < gameController.hunterPlayers.Count; i++)
            {
                if (gameController.hunterPlayers[i] != null)
                {
                    gameController.hunterPlayers[i].GetSprut();
                }
            }
        }
        else
        {
            if (!photonView.isMine) return;
            var availablePlayers = new List<int>();
            // 99 is the starting ceiling for the search for the lowest curse level.
            var curseLvl = 99;
            for (int i = 0; i < gameController.hunterPlayers.Count; i++)
            {
                if (gameController.hunterPlayers[i] != null)
                {
                    if (gameController.hunterPlayers[i].curseLevel < curseLvl)
                    {
                        curseLvl = gameController.hunterPlayers[i].curseLevel;
                    }
                }
            }
            for (int i = 0; i < gameController.hunterPlayers.Count; i++)
            {
                if (gameController.hunterPlayers[i] != null)
                {
                    if (gameController.hunterPlayers[i].curseLevel == curseLvl)
                    {
                        availablePlayers.Add(i);
                    }
                }
            }

            // Removing random entries until one is left makes an even random pick among the tied
            // hunters.
            while (availablePlayers.Count > 1)
            {
                availablePlayers.RemoveAt(UnityEngine.Random.Range(0, availablePlayers.Count));
            }
            
            
            gameController.hunterPlayers[availablePlayers[0]].photonView.RPC("GetHagCurse", PhotonTargets.All);   
        }
    }

    /// <summary>
    /// Every copy spawns the monster's trap effect at this hunter's feet. The owner loses control
    /// for about 5 seconds.
    /// </summary>
    public void GetSprut()
    {
        sprut = Instantiate(gameController.monsterPlayer.specialEffects[0], transform.position + new Vector3(0,-1.05f, 0.2f), 
            gameController.monsterPlayer.specialEffects[0].transform.rotation);
        if (!photonView.isMine) return;
        GetComponent<FP_Controller>().canControl = false;
        StartCoroutine(DestroySprutDelay());
    }

    /// <summary>
    /// After 4.5 seconds the trap gets its Die trigger and is destroyed 5 seconds later. Control
    /// returns half a second after the trigger.
    /// </summary>
    IEnumerator DestroySprutDelay()
    {
        yield return new WaitForSeconds(4.5f);
        if (sprut != null)
        {
            sprut.GetComponent<Animator>().SetTrigger("Die");
            Destroy(sprut, 5);
        }
        
        yield return new WaitForSeconds(0.5f);
        GetComponent<FP_Controller>().canControl = true;
    }

    /// <summary>
    /// Sets the doll's dissolve to 1 and fades it back in. The owner regains control and the
    /// Ability flag is cleared.
    /// </summary>
    public void HagEndCast()
    {
        abilityWeapon[abilityWeaponSkinId].body.GetComponentInChildren<Renderer>().material.SetFloat("_DissolveAmount", 1);
        StartCoroutine(WitchDollReturn());
        
        if (!photonView.isMine) return;
        GetComponent<FP_Controller>().canControl = true;
        anim.SetBool("Ability", false);
    }
    /// <summary>
    /// RPC on the chosen hunter; what it does depends on the monster's abilityType. Type 0
    /// compounds per stack: damage taken goes 1, 1.2, 1.44 while damage dealt goes 1, 0.75, 0.5625.
    /// Type 1 adds only the stack and indicator. Type 2 starts a once-per-second damage loop on the
    /// first stack.
    /// </summary>
    [PunRPC]
    public void GetHagCurse()
    {
        if (hagCurseIndicator == null)
        {
            hagCurseIndicator = Instantiate(gameController.monsterPlayer.abilityWeapon[gameController.monsterPlayer.abilityWeaponSkinId].specialFx, 
                transform.position, gameController.monsterPlayer.abilityWeapon[gameController.monsterPlayer.abilityWeaponSkinId].specialFx.transform.rotation, transform);
        }
        else
        {
            hagCurseIndicator.GetComponent<ParticleSystem>().Play(true);
        }
        curseLevel++;
        switch (gameController.monsterPlayer.abilityType)
        {
            case 0:
                getDmgMultiplicator += getDmgMultiplicator * 0.2f;
                attackMultiplicator -= attackMultiplicator * 0.25f;
                break;
            case 1:
                break;
            case 2:
                if (curseLevel == 1)
                {
                    cursed = true;
                    if (photonView.isMine)
                    {
                        StartCoroutine(CurseProcess());
                    }
                }
                break;
        }
    }

    /// <summary>
    /// RPC from CurseProcess. Each tick removes 0.33% of max health per curse level, scaled by the
    /// damage-taken factor: 100 max at level 2 loses 0.66. A tick that would reach zero ends the
    /// curse instead, so the curse alone never knocks a player down.
    /// </summary>
    [PunRPC]
    public void GetHagCurseDamage()
    {
        if (currHp <= 0) return;
        var damagePerLvl = startHp * 0.0033f; 
        if (currHp - damagePerLvl * curseLevel * getDmgMultiplicator <= 0)
        {
            HagCurseDisable();
            return;
        }
        currHp -= damagePerLvl * curseLevel * getDmgMultiplicator;
        
        if (photonView.isMine)
        {
            gameController.canvasController.UpdateMyHp();
        }
        else
        {
            if (!PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < gameController.canvasController.partyViews.Length; i++)
                {
                    if (gameController.canvasController.partyViews[i].player == this)
                    {
                        gameController.canvasController.partyViews[i].hpBar.fillAmount = currHp / startHp;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears the curse, stops the indicator and lets it destroy itself after 3 seconds. Setting
    /// the field to null makes the next curse create a new indicator.
    /// </summary>
    public void HagCurseDisable()
    {
        cursed = false;
        curseLevel = 0;
        hagCurseIndicator.GetComponent<ParticleSystem>().Stop(true);
        hagCurseIndicator.AddComponent<destroyMe>().deathtimer = 3;
        hagCurseIndicator = null;
    }

    /// <summary>
    /// The owner's damage loop sends one tick, waits a second and starts again while cursed stays
    /// true.
    /// </summary>
    IEnumerator CurseProcess()
    {
        photonView.RPC("GetHagCurseDamage",PhotonTargets.All);
        yield return new WaitForSeconds(1f);
        if (cursed)
        {
            StartCoroutine(CurseProcess());
        }
    }

    /// <summary>
    /// The Plague ability effect, clearing the Ability flag. Type 0 hides the Plague for up to 30
    /// seconds and arms a double-damage swing. Type 1 starts plague fog for 15 seconds. Type 2
    /// heals at once and clears abilityUsed.
    /// </summary>
    public void PlagueAbility()
    {
        anim.SetBool("Ability",false);
        abilityUsed = true;
        switch (abilityType)
        {
            case 0:
                anim.SetInteger("AttackType", 2);
                PlagueHide();
                StartCoroutine(PlagueShowDelay());
                break;
            case 1:
                // Runs the fog on each client's own player, so everyone's fog changes. The damage
                // bonus in NormalizeFog applies only where that player is the monster.
                gameController.myPlayer.GetPlagueFog();
                abilityWeapon[abilityWeaponSkinId].body.transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true);
                if (photonView.isMine)
                {
                    GetComponent<FP_Controller>().canControl = true;
                }
                break;
            case 2:
                Instantiate(abilityWeapon[abilityWeaponSkinId].flare, 
                    abilityWeapon[abilityWeaponSkinId].body.transform.GetChild(0).position, abilityWeapon[abilityWeaponSkinId].flare.transform.rotation);
                abilityUsed = false;
                if (photonView.isMine)
                {
                    GetComponent<FP_Controller>().canControl = true;
                    // The heal is 20% of current health, not max health, so 300 heals 60.
                    photonView.RPC("GetHeal",PhotonTargets.All, currHp * 0.2f,true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reverses PlagueHide. Remote copies turn the skin and weapons back on, and the owner restores
    /// the saved materials and camera settings. With abilityType 0 the impact effect also plays.
    /// </summary>
    void PlagueShow()
    {
        if (abilityType == 0)
        {
            Instantiate(abilityWeapon[abilityWeaponSkinId].impact, 
                abilityWeapon[abilityWeaponSkinId].body.transform.GetChild(0).position, abilityWeapon[abilityWeaponSkinId].impact.transform.rotation);
        }
        

        invisibility = false;
        if (!photonView.isMine)
        {
            mainSkins[skinId].gameObject.SetActive(true);
            abilityWeapon[abilityWeaponSkinId].body.SetActive(true);
            mainWeapon[mainWeaponSkinId].body.SetActive(true);
            abilityUsed = false;
        }
        else
        {
            mainSkins[skinId].materials = _curMatsBody;
            abilityWeapon[abilityWeaponSkinId].body.GetComponent<Renderer>().materials = _currMatsAbility;
            mainWeapon[mainWeaponSkinId].body.GetComponent<Renderer>().materials = _currMatsWeapon;
            mainCamera.GetComponent<SleekRenderPostProcess>().settings = mainSettings;
        }
    }

    /// <summary>
    /// Makes the Plague invisible. Other clients turn off the body and both weapons, while the
    /// owner keeps them but swaps every material slot to the ability material and uses the ability
    /// camera look, saving the originals for PlagueShow.
    /// </summary>
    void PlagueHide()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true);
        invisibility = true;
        if (!photonView.isMine)
        {
            mainSkins[skinId].gameObject.SetActive(false);
            abilityWeapon[abilityWeaponSkinId].body.SetActive(false);
            mainWeapon[mainWeaponSkinId].body.SetActive(false);
        }
        else
        {
            GetComponent<FP_Controller>().canControl = true;
        
          
            // Adds one replacement per original slot, so each renderer keeps the same number of
            // materials.
            var curMatsBody = new List<Material>();
            var curMatsAbility = new List<Material>();
            var curMatsWeapon = new List<Material>();
            _curMatsBody = mainSkins[skinId].materials;
            _currMatsAbility = abilityWeapon[abilityWeaponSkinId].body.GetComponent<Renderer>().materials;
            _currMatsWeapon = mainWeapon[mainWeaponSkinId].body.GetComponent<Renderer>().materials;
            for (int i = 0; i < _curMatsBody.Length; i++)
            {
                curMatsBody.Add(abilityWeapon[abilityWeaponSkinId].specialMaterials[0]);
            }
            for (int i = 0; i < _currMatsAbility.Length; i++)
            {
                curMatsAbility.Add(abilityWeapon[abilityWeaponSkinId].specialMaterials[0]);
            }
            for (int i = 0; i < _currMatsWeapon.Length; i++)
            {
                curMatsWeapon.Add(abilityWeapon[abilityWeaponSkinId].specialMaterials[0]);
            }
                    
            mainSkins[skinId].materials = curMatsBody.ToArray();
            abilityWeapon[abilityWeaponSkinId].body.GetComponent<Renderer>().materials = curMatsAbility.ToArray();
            mainWeapon[mainWeaponSkinId].body.GetComponent<Renderer>().materials = curMatsWeapon.ToArray();

            mainSettings = mainCamera.GetComponent<SleekRenderPostProcess>().settings;
            mainCamera.GetComponent<SleekRenderPostProcess>().settings = abilityWeapon[0].specialCameraSettings[0];
        }
    }

    /// <summary>
    /// Ends the 30 second hide, unless an attack has already revealed the Plague and used up the
    /// ability.
    /// </summary>
    IEnumerator PlagueShowDelay()
    {
        yield return new WaitForSeconds(30);
        if (abilityUsed)
        {
            PlagueShow(); 
        }
    }

    public void GetPlagueFog()
    {
        StartCoroutine(NormalizeFog());
    }

    /// <summary>
    /// On a monster instance, adds 20% of the average damage to both bounds and cuts damage taken
    /// by 0.15 for 15 seconds, so 20 to 40 becomes 26 to 46. Plague fog stays on for the local
    /// player over the same span, and afterwards the effect replays and the same amounts are
    /// removed.
    /// </summary>
    IEnumerator NormalizeFog()
    {
        var dmgAdder = (maxDamage + minDamage) / 2 * 0.2f;
        var getDmg = 0.15f;
        if (monster)
        {
            minDamage += dmgAdder;
            maxDamage += dmgAdder;
            getDmgMultiplicator -= getDmg;
        }
        
        gameController.myPlayer.plagueFog = true;
        yield return new WaitForSeconds(15);
        if (monster)
        {
            abilityWeapon[abilityWeaponSkinId].body.transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);
            abilityUsed = false;
            minDamage -= dmgAdder;
            maxDamage -= dmgAdder;
            getDmgMultiplicator += getDmg;
        }
        gameController.myPlayer.plagueFog = false;
    }

    /// <summary>
    /// Skipped when dead. Plays the hand effects, speeds up animation and movement by 1.4 and
    /// starts HandsOff. Both weapon arrays are indexed by abilityType here, not by skin id.
    /// </summary>
    public void ActivateHands()
    {
        if (currHp <= 0) return;
        mainWeapon[abilityType].impact.GetComponent<ParticleSystem>().Play(true);
        abilityWeapon[abilityType].impact.GetComponent<ParticleSystem>().Play(true);
        anim.speed = 1.4f;
        fpController.walkSpeed *= 1.4f;
        fpController.runSpeed *= 1.4f;
        anim.SetBool("Ability", false);
        StartCoroutine(HandsOff());
    }

    /// <summary>
    /// Buff size depends on abilityType. The default adds half the average damage and cuts damage
    /// taken by 0.5, type 1 adds a quarter and cuts by 1, and type 2 adds the full average and cuts
    /// by 0.25, so 20 to 40 gains 30. After 7 seconds every change is reversed by the same amounts.
    /// </summary>
    IEnumerator HandsOff()
    {
        float dmgAdder = (maxDamage + minDamage) / 2 * 0.5f;
        float getDmg = 0.5f;
        switch (abilityType)
        {
            case 1:
                dmgAdder = (maxDamage + minDamage) / 2 * 0.25f;
                getDmg = 1f;
                break;
            case 2:
                dmgAdder = (maxDamage + minDamage) / 2 * 1f;
                getDmg = 0.25f;
                break;
        }
        minDamage += dmgAdder;
        maxDamage += dmgAdder;
        getDmgMultiplicator -= getDmg;
        yield return new WaitForSeconds(7f);
        minDamage -= dmgAdder;
        maxDamage -= dmgAdder;
        getDmgMultiplicator += getDmg;
        mainWeapon[abilityType].impact.GetComponent<ParticleSystem>().Stop(true);
        abilityWeapon[abilityType].impact.GetComponent<ParticleSystem>().Stop(true);
        anim.speed = 1f;
        fpController.walkSpeed /= 1.4f;
        fpController.runSpeed /= 1.4f;
    }

    /// <summary>
    /// The owner regains control early, and any trap effect is dismissed the same way
    /// DestroySprutDelay does it.
    /// </summary>
    public void ActivateControll()
    {
        if (!photonView.isMine) return;
        GetComponent<FP_Controller>().canControl = true;
        if (sprut != null)
        {
            sprut.GetComponent<Animator>().SetTrigger("Die");
            Destroy(sprut, 5);
        }
    }

    /// <summary>
    /// Owner only. Fires with the second weapon by putting the ability weapon in the main slot for
    /// the length of OnAttack, so the muzzle and raycasts use it, then restores the original.
    /// </summary>
    public void OnLeftAttack()
    {
        if (!photonView.isMine) return;
        var temp = mainWeapon[mainWeaponSkinId];
        mainWeapon[mainWeaponSkinId] = abilityWeapon[abilityWeaponSkinId];
        OnAttack();
        mainWeapon[mainWeaponSkinId] = temp;
    }

    /// <summary>
    /// RPC that moves the ability pistol into the hand mount. Type 2 adds an effect and keeps it in
    /// hand with abilityUsed set. Other types put it back on the body after abilityTime through
    /// WillamBanksAbilityTimer.
    /// </summary>
    [PunRPC]
    public void GetSecondPistol()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posHands);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        
        if (abilityType == 2)
        {
            Instantiate(specialEffects[0], abilityWeapon[abilityWeaponSkinId].body.transform.position, Quaternion.identity, abilityWeapon[abilityWeaponSkinId].body.transform);
            abilityUsed = true;
            anim.SetBool("Ability", true);
        }
        else
        {
            StartCoroutine(WillamBanksAbilityTimer());    
        }
        
    }

    IEnumerator WillamBanksAbilityTimer()
    {
        yield return new WaitForSeconds(abilityTime);
        anim.SetBool("Ability", false);
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posBody);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Takes the saw into the hand mount and hides the main weapon before the throw.
    /// </summary>
    public void GetChainsawForThrow()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posHands);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        mainWeapon[mainWeaponSkinId].body.SetActive(false);
    }

    /// <summary>
    /// Puts the saw back on its body mount at zero scale, shows the main weapon and regrows the saw
    /// after a second. The owner then has every client spawn the thrown saw at the hand mount,
    /// flying along the camera's forward, and regains control.
    /// </summary>
    public void ThrowChainsaw()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posBody);
        abilityWeapon[abilityWeaponSkinId].body.transform.localScale = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        mainWeapon[mainWeaponSkinId].body.SetActive(true);
        StartCoroutine(ChainsawShowDelay());
        if (!photonView.isMine) return;
        photonView.RPC("OnCreateChainsaw",PhotonTargets.All, abilityWeapon[abilityWeaponSkinId].posHands.position,
            abilityWeapon[abilityWeaponSkinId].posHands.rotation.eulerAngles,
            mainCamera.transform.forward);
        GetComponent<FP_Controller>().canControl = true;
        anim.SetBool("Ability", false);
    }

    /// <summary>
    /// Spawns the projectile prefab stored as the ability weapon's impact and gives it the throw
    /// direction.
    /// </summary>
    [PunRPC]
    public void OnCreateChainsaw(Vector3 pos,Vector3 rot, Vector3 _for)
    {
        var chs = Instantiate(abilityWeapon[abilityWeaponSkinId].impact, pos,
            Quaternion.Euler(rot));
        chs.GetComponent<ThrowChainsawController>().forward = _for;
    }
    /// <summary>
    /// After 1 second, scales the saw up past normal to 1.5 at 15 units per second, then back down
    /// to 1, giving a short pop.
    /// </summary>
    IEnumerator ChainsawShowDelay()
    {
        yield return new WaitForSeconds(1f);
        abilityWeapon[abilityWeaponSkinId].body.SetActive(true);
        while (abilityWeapon[abilityWeaponSkinId].body.transform.localScale.x < 1.5f)
        {
            abilityWeapon[abilityWeaponSkinId].body.transform.localScale =
                Vector3.MoveTowards(abilityWeapon[abilityWeaponSkinId].body.transform.localScale, Vector3.one * 1.5f,
                    Time.deltaTime * 15);
            yield return null;
        }

        while (abilityWeapon[abilityWeaponSkinId].body.transform.localScale.x > 1f)
        {
            abilityWeapon[abilityWeaponSkinId].body.transform.localScale =
                Vector3.MoveTowards(abilityWeapon[abilityWeaponSkinId].body.transform.localScale, Vector3.one,
                    Time.deltaTime * 15);
            yield return null;
        }
    }

    /// <summary>
    /// Puts the saw in hand with its running effect and sound. The owner's AutoAim stays off until
    /// CanControllDelay turns it back on.
    /// </summary>
    public void ShowSaw()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posHands);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        mainWeapon[mainWeaponSkinId].body.SetActive(false);
        abilityWeapon[abilityWeaponSkinId].specialFx.GetComponent<ParticleSystem>().Play();
        abilityWeapon[abilityWeaponSkinId].specialFx.GetComponent<AudioSource>().PlayOneShot(specialClips[0]);
        if (photonView.isMine)
        {
            GetComponentInChildren<AutoAim>().enabled = false;
        }
    }

    /// <summary>
    /// The owner starts a forced forward run with control and begins the ChekObstacle charge.
    /// </summary>
    public void StartMove()
    {
        if (!photonView.isMine) return;
        GetComponent<FP_Controller>().runForrward = true;
        GetComponent<FP_Controller>().canControl = true;
        StartCoroutine(ChekObstacle());
    }

    /// <summary>
    /// Stops the saw's running sound and plays the end clip.
    /// </summary>
    public void ChainsawAudioEnder()
    {
        abilityWeapon[abilityWeaponSkinId].specialFx.GetComponent<AudioSource>().Stop();
        abilityWeapon[abilityWeaponSkinId].specialFx.GetComponent<AudioSource>().PlayOneShot(specialClips[1]);
    }
    
    /// <summary>
    /// Reverses ShowSaw's visuals. The owner regains control and aim one second later.
    /// </summary>
    public void HideSaw()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posBody);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        mainWeapon[mainWeaponSkinId].body.SetActive(true);
        abilityWeapon[abilityWeaponSkinId].specialFx.GetComponent<ParticleSystem>().Stop();
        if (photonView.isMine)
        {
            StartCoroutine(CanControllDelay());
        }
    }

    IEnumerator CanControllDelay()
    {
        yield return new WaitForSeconds(1f);
        GetComponent<FP_Controller>().canControl = true;
        GetComponentInChildren<AutoAim>().enabled = true;
    }
    
    /// <summary>
    /// For up to 4 seconds, tests a 1 unit sphere just ahead of the player each frame, and any
    /// Untagged collider ends the charge. Other players and Test colliders are each hit once per
    /// charge. Afterwards the run and control are switched off and the animator's movement values
    /// are zeroed.
    /// </summary>
    IEnumerator ChekObstacle()
    {
        float timer = 4f;
        var toches = new List<Collider>();
        toches.Add(GetComponent<Collider>());
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            var cols = Physics.OverlapSphere(transform.position + transform.forward / 2 + Vector3.up / 4, 1f);
            foreach (var col in cols)
            {
                if (col.CompareTag("Untagged"))
                {
                    timer = 0;
                    break;
                }
                // Acts only on the loop's last pass, when i equals Count - 1, and only for
                // colliders not yet in the list. The player's own collider is listed first, so it
                // is never hit.
                for (int i = 0; i < toches.Count; i++)
                {
                    if (!toches.Contains(col))
                    {
                        if (i == toches.Count - 1)
                        {
                            if (col.CompareTag("Player"))
                            {
                                if (col.GetComponent<PlayerController>() != this)
                                {
                                    // A 20 to 40 damage range gives a roll between 60 and 120, or
                                    // 30 to 60 with abilityType 1. The cloud shows the value
                                    // before the victim's damage-taken factor is applied.
                                    var adder = UnityEngine.Random.Range(minDamage * 3, maxDamage * 3);
                                    if (abilityType == 1)
                                    {
                                        adder = UnityEngine.Random.Range(minDamage * 1.5f, maxDamage * 1.5f);
                                    }
                                    var dm = Instantiate(damageCloud, gameController.canvasController.transform, false)
                                        .GetComponent<DamageCloudController>();
                                    dm.GetSettings(adder,col.bounds.center, 
                                        GetComponentInChildren<Camera>(), 2);
                                    adder *= col.GetComponent<PlayerController>().getDmgMultiplicator;
                                    col.GetComponent<PhotonView>().RPC("GetDamage", PhotonTargets.All,
                                        adder, photonView.owner.ID);
                                    toches.Add(col);
                                }
                            }
                            else
                            {
                                if (col.CompareTag("Test"))
                                {
                                    // A Test collider shows a random number from 550 to 769 and
                                    // sends no damage.
                                    var newDmg = UnityEngine.Random.Range(550,770);
                                    var cloud = Instantiate(damageCloud, gameController.canvasController.transform, false);
                                    cloud.GetComponent<DamageCloudController>()
                                        .GetSettings(newDmg, col.bounds.center, 
                                            GetComponentInChildren<Camera>(), 2);
                                    toches.Add(col);
                                }
                            }
                        }
                    }
                }
            }
            yield return null;
        }
        anim.SetBool("Ability", false);
        GetComponent<FP_Controller>().runForrward = false;
        GetComponent<FP_Controller>().canControl = false;
        
        anim.SetFloat("MoveX",0);
        anim.SetFloat("MoveY",0);
    }

    /// <summary>
    /// Turret placement mode: the turret goes into the hands and the gun to the body mount. The
    /// owner marks the ability active, blocks running, shows the ground projector, hides the
    /// ability and shot buttons and starts checking the spot.
    /// </summary>
    public void GetTurrel()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posHands);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        mainWeapon[mainWeaponSkinId].body.transform.SetParent(mainWeapon[mainWeaponSkinId].posBody);
        mainWeapon[mainWeaponSkinId].body.transform.localPosition = Vector3.zero;
        mainWeapon[mainWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        
        if (photonView.isMine)
        {
            abilityUsed = true;
            fpController.cantRun = true;
            abilityWeapon[abilityWeaponSkinId].specialFx.SetActive(true);
            gameController.canvasController.abilityButton.SetActive(false);
            gameController.canvasController.shotButton.SetActive(false);
            StartCoroutine(ChekCanPutTurrel());
        }
    }

    /// <summary>
    /// While placing, casts straight down from the projector every frame. Terrain with fewer than
    /// two colliders within 0.65 of the hit point gets colour 0 and enables the first placement
    /// button. Anything else gets colour 1 and disables it.
    /// </summary>
    IEnumerator ChekCanPutTurrel()
    {
        var curMat = abilityWeapon[abilityWeaponSkinId].specialFx.GetComponent<Projector>().material;
        while (abilityUsed)
        {
            if (Physics.Raycast(abilityWeapon[abilityWeaponSkinId].specialFx.transform.position, Vector3.down, out hit))
            {
                if (hit.collider.CompareTag("Terrain"))
                {
                    if (Physics.OverlapSphere(hit.point, 0.65f).Length < 2)
                    {
                        curMat.SetColor("_Color",abilityWeapon[abilityWeaponSkinId].specialColors[0]);
                        gameController.canvasController.jamesNetButtons.transform.GetChild(0).GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        curMat.SetColor("_Color",abilityWeapon[abilityWeaponSkinId].specialColors[1]);
                        gameController.canvasController.jamesNetButtons.transform.GetChild(0).GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    curMat.SetColor("_Color",abilityWeapon[abilityWeaponSkinId].specialColors[1]);
                    gameController.canvasController.jamesNetButtons.transform.GetChild(0).GetComponent<Button>().interactable = false;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// RPC on every client: hides the carried turret for 10 seconds, spawns the placed turret with
    /// the given id and registers it with the GameController. On the owner the turret deals 30% of
    /// the damage range at type 0 (20 to 40 gives 6 to 12) or 80% at type 1, and the charge resets.
    /// Where the local player is the monster, the turret's autoAim object is turned on.
    /// </summary>
    [PunRPC]
    public void PutTurrel(Vector3 turrelPutPoint, string specialId)
    {
        abilityWeapon[abilityWeaponSkinId].body.SetActive(false);
        abilityWeapon[abilityWeaponSkinId].body.transform.localScale = Vector3.zero;
        StartCoroutine(GetNormalSizeTurrel(10));
        var temp = Instantiate(abilityWeapon[abilityWeaponSkinId].impact,turrelPutPoint, transform.rotation);
        temp.GetComponent<TurrelController>().mainPart.GetComponent<Animator>().SetBool("On",true);
        temp.GetComponent<TurrelController>().specialId = specialId;
        temp.GetComponent<TurrelController>().ownerPlayer = this;
        gameController.turrels.Add(temp.GetComponent<TurrelController>());
        if (photonView.isMine)
        {
            temp.GetComponent<TurrelController>().main = true;
            switch (abilityType)
            {
                case 0:
                        temp.GetComponent<TurrelController>().minDamage = minDamage  * 0.3f; 
                        temp.GetComponent<TurrelController>().maxDamage = maxDamage * 0.3f ;
                    break;
                 case 1:
                        temp.GetComponent<TurrelController>().minDamage = minDamage * 0.8f; 
                        temp.GetComponent<TurrelController>().maxDamage = maxDamage * 0.8f;
                     break;
            }
            currAbility = 0;
            gameController.canvasController.UpdateAbilityProgress();
        }
        else
        {
            if (gameController.myPlayer.monster)
            {
                temp.GetComponent<TurrelController>().autoAim.SetActive(true);
            }
        }
       

        // The owner leaves placement mode, which also ends the ChekCanPutTurrel loop.
        if (photonView.isMine)
        {
            anim.SetBool("Ability", false);
            abilityUsed = false;
            fpController.cantRun = false;
            abilityWeapon[abilityWeaponSkinId].specialFx.SetActive(false);
            gameController.canvasController.jamesNetButtons.SetActive(false);
        }
    }
    /// <summary>
    /// Leaves placement without spending the charge. Clearing abilityUsed also stops
    /// ChekCanPutTurrel.
    /// </summary>
    public void CancelPutTurrel()
    {
        anim.SetBool("Ability", false);
        abilityUsed = false;
        fpController.cantRun = false;
        abilityWeapon[abilityWeaponSkinId].specialFx.SetActive(false);
    }
    
    public void ShowEnginerButtons()
    {
        if (photonView.isMine)
        {
            gameController.canvasController.jamesNetButtons.SetActive(true);
        }
    }
    
    /// <summary>
    /// The same pop-in as ChainsawShowDelay, after a given wait.
    /// </summary>
    IEnumerator GetNormalSizeTurrel(float time)
    {
        yield return new WaitForSeconds(time);
        abilityWeapon[abilityWeaponSkinId].body.SetActive(true);
        
        while (abilityWeapon[abilityWeaponSkinId].body.transform.localScale.x < 1.5f)
        {
            abilityWeapon[abilityWeaponSkinId].body.transform.localScale =
                Vector3.MoveTowards(abilityWeapon[abilityWeaponSkinId].body.transform.localScale, Vector3.one * 1.5f,
                    Time.deltaTime * 15);
            yield return null;
        }

        while (abilityWeapon[abilityWeaponSkinId].body.transform.localScale.x > 1f)
        {
            abilityWeapon[abilityWeaponSkinId].body.transform.localScale =
                Vector3.MoveTowards(abilityWeapon[abilityWeaponSkinId].body.transform.localScale, Vector3.one,
                    Time.deltaTime * 15);
            yield return null;
        }
    }

    /// <summary>
    /// Swaps the weapons back to their normal mounts. The owner also gets the ability and shot
    /// buttons back.
    /// </summary>
    public void HideTurrel()
    {
        abilityWeapon[abilityWeaponSkinId].body.transform.SetParent(abilityWeapon[abilityWeaponSkinId].posBody);
        abilityWeapon[abilityWeaponSkinId].body.transform.localPosition = Vector3.zero;
        abilityWeapon[abilityWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        mainWeapon[mainWeaponSkinId].body.transform.SetParent(mainWeapon[mainWeaponSkinId].posHands);
        mainWeapon[mainWeaponSkinId].body.transform.localPosition = Vector3.zero;
        mainWeapon[mainWeaponSkinId].body.transform.localRotation = Quaternion.identity;
        
        if (photonView.isMine)
        {
            gameController.canvasController.abilityButton.SetActive(true);
            gameController.canvasController.shotButton.SetActive(true);
        }
    }

    /// <summary>
    /// Cuts damage taken by 0.5 for 8 seconds and shows a shield. Overlapping buffs each subtract
    /// 0.5, and each RitaDebuff adds back only its own 0.5.
    /// </summary>
    [PunRPC]
    public void GetBuffFromRita()
    {
        getDmgMultiplicator -= 0.5f;
        StartCoroutine(RitaDebuff());
        Instantiate(shieldFx, transform.position, shieldFx.transform.rotation, transform);
    }

    IEnumerator RitaDebuff()
    {
        yield return new WaitForSeconds(8f);
        getDmgMultiplicator += 0.5f;
    }
    /// <summary>
    /// Applies the chosen RitaMorgan ability and clears the Ability flag. Type 0 makes the
    /// character invisible for 9 seconds, healing 5% per second. Types 1 and 2 send the shield or
    /// invisibility buff to every living hunter within 5 units. Only the owner scans that area, and
    /// the buffs are sent as RPCs.
    /// </summary>
    public void UseRitaMorgan()
    {
        switch (abilityType)
        {
            case 0:
                abilityUsed = true;
                Instantiate(abilityWeapon[0].flare, abilityWeapon[0].flarePos.position, Quaternion.identity);
                if (photonView.isMine)
                {
                    // Camera settings are saved only when not already invisible, so the saved copy
                    // is the normal look.
                    if (!invisibility)
                    {
                        mainSettings = mainCamera.GetComponent<SleekRenderPostProcess>().settings;
                        mainCamera.GetComponent<SleekRenderPostProcess>().settings = abilityWeapon[0].specialCameraSettings[0];
                    }
                }

                // A client whose local player is the monster hides the body and main weapon
                // outright. Hunter viewers see the special material instead.
                if (gameController.myPlayer.monster)
                {
                    mainSkins[skinId].enabled = false;
                    mainWeapon[mainWeaponSkinId].body.SetActive(false);
                }
                else
                {
                    mainSkins[skinId].material = abilityWeapon[0].specialMaterials[0];
                    mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<MeshRenderer>().material = abilityWeapon[0].specialMaterials[0];
                }
                StartCoroutine(RitaMorganUnabilityDelay(9));
                invisibility = true;
                break;
            case 1:
                Instantiate(abilityWeapon[1].flare, abilityWeapon[1].flarePos.position, 
                    abilityWeapon[1].flare.transform.rotation);
                if (photonView.isMine)
                {
                    var cols = Physics.OverlapSphere(abilityWeapon[1].flarePos.position, 5f);
                    for (int i = 0; i < cols.Length; i++)
                    {
                        var col = cols[i];
                        if (col.CompareTag("Player"))
                        {
                            if (col.GetComponent<PlayerController>())
                            {
                                if (!col.GetComponent<PlayerController>().monster &&
                                    col.GetComponent<PlayerController>().currHp > 0)
                                {
                                    col.GetComponent<PhotonView>().RPC("GetBuffFromRita",PhotonTargets.All);
                                }
                            }
                        }
                    }
                }
                abilityUsed = false;
                break;
            case 2:
                Instantiate(abilityWeapon[2].flare, abilityWeapon[2].flarePos.position, 
                    abilityWeapon[2].flare.transform.rotation);
                if (photonView.isMine)
                {
                    var cols = Physics.OverlapSphere(abilityWeapon[2].flarePos.position, 5f);
                    for (int i = 0; i < cols.Length; i++)
                    {
                        var col = cols[i];
                        if (col.CompareTag("Player"))
                        {
                            if (col.GetComponent<PlayerController>())
                            {
                                if (!col.GetComponent<PlayerController>().monster &&
                                    col.GetComponent<PlayerController>().currHp > 0)
                                {
                                    col.GetComponent<PhotonView>().RPC("RitaMorganInvisBuff",PhotonTargets.All);
                                }
                            }
                        }
                    }
                }
                abilityUsed = false;
                break;
        }
        anim.SetBool("Ability",false);
    }

    /// <summary>
    /// RPC that makes a hunter invisible for 6 seconds. The owner, if not already invisible, saves
    /// its camera, gets the 1.4 speed boost and takes a RitaMorgan hunter's camera look. A monster
    /// viewer hides the body and weapons, while hunter viewers save the original materials and swap
    /// every slot to the invisibility material.
    /// </summary>
    [PunRPC]
    public void RitaMorganInvisBuff()
    {
        if (photonView.isMine)
        {
            if (!invisibility)
            {
                mainSettings = mainCamera.GetComponent<SleekRenderPostProcess>().settings;
                anim.speed = 1.4f;
                fpController.walkSpeed *= 1.4f;
                fpController.runSpeed *= 1.4f;
                
                for (int i = 0; i < gameController.hunterPlayers.Count; i++)
                {
                    if (gameController.hunterPlayers[i].characterType == Character.RitaMorgan)
                    {
                        mainCamera.GetComponent<SleekRenderPostProcess>().settings = gameController.hunterPlayers[i].abilityWeapon[0].specialCameraSettings[0];
                    }
                }
            }
        }
        if (gameController.myPlayer.monster)
        {
            mainSkins[skinId].enabled = false;
            if (mainWeapon.Length != 0)
            {
                if (mainWeapon[mainWeaponSkinId].body != null)
                {
                    mainWeapon[mainWeaponSkinId].body.SetActive(false);
                }
            }

            if (abilityWeapon.Length != 0)
            {
                if (abilityWeapon[abilityWeaponSkinId].body != null)
                {
                    abilityWeapon[abilityWeaponSkinId].body.SetActive(false);
                }
            }
        }
        else
        {
            var curMatsBody = new List<Material>();
            var curMatsAbility = new List<Material>();
            var curMatsWeapon = new List<Material>();
            _curMatsBody = mainSkins[skinId].materials;
            if (abilityWeapon.Length != 0)
            {
                if (abilityWeapon[abilityWeaponSkinId].body != null)
                {
                    _currMatsAbility = abilityWeapon[abilityWeaponSkinId].body.GetComponentInChildren<Renderer>().materials;
                }
            }
            if (mainWeapon.Length != 0)
            {
                if (mainWeapon[mainWeaponSkinId].body != null)
                {
                    _currMatsWeapon = mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<Renderer>().materials;
                }
            }
            

            for (int i = 0; i < gameController.hunterPlayers.Count; i++)
            {
                if (gameController.hunterPlayers[i].characterType == Character.RitaMorgan)
                {
                    _invisibilityMaterial = gameController.hunterPlayers[i].abilityWeapon[0].specialMaterials[0];
                }
            }
                        
            for (int i = 0; i < _curMatsBody.Length; i++)
            {
                curMatsBody.Add(_invisibilityMaterial);
            }

            if (_currMatsAbility != null)
            {
                for (int i = 0; i < _currMatsAbility.Length; i++)
                {
                    curMatsAbility.Add(_invisibilityMaterial);
                }
            }

            if (_currMatsWeapon != null)
            {
                for (int i = 0; i < _currMatsWeapon.Length; i++)
                {
                    curMatsWeapon.Add(_invisibilityMaterial);
                }
            }
                        
            mainSkins[skinId].materials = curMatsBody.ToArray();
            if (abilityWeapon.Length != 0)
            {
                if (abilityWeapon[abilityWeaponSkinId].body != null)
                {
                    abilityWeapon[abilityWeaponSkinId].body.GetComponentInChildren<Renderer>().materials =
                        curMatsAbility.ToArray();
                }
            }
            if (mainWeapon.Length != 0)
            {
                if (mainWeapon[mainWeaponSkinId].body != null)
                {
                    mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<Renderer>().materials =
                        curMatsWeapon.ToArray();
                }
            }
        }
        invisibility = true;
        StartCoroutine(RitaMorganUnabilityDelay(6));
    }

    /// <summary>
    /// Ends invisibility on this copy. The owner restores the camera and divides out the speed
    /// boost only if anim.speed is above 1, so a player without the boost is not slowed. Viewers
    /// get the body, weapons or original materials back.
    /// </summary>
    public void RitaMorganUnability()
    {
        if (photonView.isMine)
        {
            mainCamera.GetComponent<SleekRenderPostProcess>().settings = mainSettings;
            if (anim.speed > 1f)
            {
                fpController.walkSpeed /= 1.4f;
                fpController.runSpeed /= 1.4f;
            }
            anim.speed = 1f;
            
        }
        if (gameController.myPlayer.monster)
        {
            mainSkins[skinId].enabled = true;
            if (mainWeapon.Length != 0)
            {
                if (mainWeapon[mainWeaponSkinId].body != null)
                {
                    mainWeapon[mainWeaponSkinId].body.SetActive(true);
                }
            }

            if (abilityWeapon.Length != 0)
            {
                if (abilityWeapon[abilityWeaponSkinId].body != null)
                {
                    abilityWeapon[abilityWeaponSkinId].body.SetActive(true);
                }
            }
        }
        else
        {
            if (characterType == Character.RitaMorgan)
            {
                // RitaMorgan's normal body material is at index skinId + 1 in the ability weapon's
                // special materials.
                mainSkins[skinId].material = abilityWeapon[abilityWeaponSkinId].specialMaterials[skinId+1];
                mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<MeshRenderer>().material = 
                    mainWeapon[mainWeaponSkinId].specialMaterials[0];
                if (abilityUsed)
                {
                    abilityUsed = false;
                }
            }
            else
            {
                mainSkins[skinId].materials = _curMatsBody;
                
                if (abilityWeapon.Length != 0)
                {
                    if (abilityWeapon[abilityWeaponSkinId].body != null)
                    {
                        abilityWeapon[abilityWeaponSkinId].body.GetComponentInChildren<Renderer>().materials
                            = _currMatsAbility;
                    }
                }
                if (mainWeapon.Length != 0)
                {
                    if (mainWeapon[mainWeaponSkinId].body != null)
                    {
                        mainWeapon[mainWeaponSkinId].body.GetComponentInChildren<Renderer>().materials =
                            _currMatsWeapon;
                    }
                }
            }
        }
        
        invisibility = false;
    }

    /// <summary>
    /// Counts sec one-second steps. During RitaMorgan's own ability, the owner heals 5% of current
    /// health each step, so 200 gives 10. Afterwards it ends invisibility if an attack has not
    /// already done so.
    /// </summary>
    IEnumerator RitaMorganUnabilityDelay(int sec)
    {
        for (int i = 0; i < sec; i++)
        {
            if (characterType == Character.RitaMorgan && abilityUsed && photonView.isMine)
            {
                photonView.RPC("GetHeal",PhotonTargets.All, currHp * 0.05f, false);
            }
            yield return new WaitForSeconds(1);
        }
        
        if (invisibility)
        {
            RitaMorganUnability();
        }
    }
    
    /// <summary>
    /// Puts the main weapon back in the hand mount and clears the Ability flag, undoing the
    /// RitaMorgan holster.
    /// </summary>
    public void GetWeapon()
    {
        anim.SetBool("Ability", false);
        mainWeapon[mainWeaponSkinId].body.transform.SetParent(mainWeapon[mainWeaponSkinId].posHands);
        mainWeapon[mainWeaponSkinId].body.transform.localPosition = Vector3.zero;
        mainWeapon[mainWeaponSkinId].body.transform.localRotation = Quaternion.identity;
    }
    
    public void OnShowPath()
    {
        if (!showPathWork)
        {
            showPathWork = true;
            StartCoroutine(ShowPath());
        }
    }
    
    /// <summary>
    /// Every 5 seconds, with no end, clones the phantom, copies this body's current bone pose onto
    /// it bone by bone and lets it destroy itself after 5 seconds.
    /// </summary>
    IEnumerator ShowPath()
    {
        yield return new WaitForSeconds(5);
        var temp = Instantiate(phantom, phantom.transform.position, phantom.transform.rotation);
        for (int i = 0; i < temp.GetComponentInChildren<SkinnedMeshRenderer>().bones.Length; i++)
        {
            temp.GetComponentInChildren<SkinnedMeshRenderer>().bones[i].localPosition
                = mainSkins[skinId].bones[i].localPosition;
            temp.GetComponentInChildren<SkinnedMeshRenderer>().bones[i].localRotation
                = mainSkins[skinId].bones[i].localRotation;
        }
        temp.AddComponent<destroyMe>();
        temp.GetComponent<destroyMe>().deathtimer = 5;
        
        temp.SetActive(true);
        StartCoroutine(ShowPath());
    }

    /// <summary>
    /// Moves the body to layer 10 and shows the aura for 3 seconds, after which HideWallVisionDelay
    /// sets layer 8 and hides the aura.
    /// </summary>
    public void OnShowWallVision()
    {
        mainSkins[skinId].gameObject.layer = 10;
        wallVisionAura.SetActive(true);
        StartCoroutine(HideWallVisionDelay());
    }

    IEnumerator HideWallVisionDelay()
    {
        yield return new WaitForSeconds(3);
        mainSkins[skinId].gameObject.layer = 8;
        wallVisionAura.SetActive(false);
    }
    
    public void Berserk()
    {
        StartCoroutine(cameraBerserk());
    }
    
    
    /// <summary>
    /// Tints the bloom red and lowers the bloom threshold by 0.2 per second until it reaches 0.85.
    /// </summary>
    IEnumerator cameraBerserk()
    {
        var _srs = GetComponentInChildren<SleekRenderPostProcess>().settings;
        _srs.bloomTint = Color.red;
        while (_srs.bloomThreshold > 0.85f)
        {
            _srs.bloomThreshold = Mathf.MoveTowards(_srs.bloomThreshold, 0.85f, Time.deltaTime / 5);
            yield return null;
        }
    }

    /// <summary>
    /// Footstep handler: spawns a cloud when animator movement is beyond 0.45 on either axis, the
    /// player is visible, the cooldown is over and the local player is within 80 units.
    /// </summary>
    public void Step()
    {
        if (gameController.myPlayer == null) return;
        var itsMove = false;
        
        itsMove = anim.GetFloat("MoveX") > 0.45f || anim.GetFloat("MoveX") < -0.45f || anim.GetFloat("MoveY") > 0.45f  || anim.GetFloat("MoveY") < -0.45f;
        
        if (!invisibility && itsMove)
        {
            if (canStep)
            {
                if (Vector3.Distance(transform.position, gameController.myPlayer.transform.position) < 80)
                {
                    canStep = false;
                    Instantiate(stepCloud, stepSpawner.position,stepCloud.transform.rotation);
                    StartCoroutine(StepDelay());
                }
            }
        }
    }

    IEnumerator StepDelay()
    {
        yield return new WaitForSeconds(timeToStep);
        canStep = true;
    }

    /// <summary>
    /// Plays a swing sound at most once every 0.35 seconds.
    /// </summary>
    public void Whoosh()
    {
        if (!canWhoosh) return;
        audioSource.PlayOneShot(weaponAudioClips[UnityEngine.Random.Range(0, weaponAudioClips.Length)]);
        canWhoosh = false;
        StartCoroutine(WhooshDelay());
    }

    IEnumerator WhooshDelay()
    {
        yield return new WaitForSeconds(0.35f);
        canWhoosh = true;
    }

    /// <summary>
    /// Character kinds. OnAttack, UseAbility, ActivateAbility and the update and damage paths
    /// branch on these values.
    /// </summary>
    public enum Character
    {
        William,
        JamesNet,
        RitaMorgan,
        TrevorMarsh,
        Butcher,
        Hag,
        Plague
    }
}
