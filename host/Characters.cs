using SleekRender;
using UnityEngine;
using UnityStandardAssets.Cameras;

// The seven characters as the prefabs PhotonNetwork.Instantiate names (Resources would hold them in Unity),
// with their weapons, skins and ability prefabs. One builder for all, driven by the table below.
static class Characters
{
    const int SkinCount = 3;     // character, weapon and special skins: MenuData's three of each
    const int WeaponCount = 3;          // RitaMorgan and TrevorMarsh index their weapons by ability type (0-2) too
    const int AutoAimLayer = 24;        // the shots' raycasts skip it, AutoAim's does not

    // In PlayerController.Character order. Above 15 the attack is a shot along the camera's ray, else a blow that far ahead.
    static readonly (float range, int bullets, float spread, float attackTime)[] Table =
    {
        (25f, 1, 0f, 0.3f),      // William: revolver; ability a second pistol or a charged shot
        (20f, 5, 0.03f, 0.5f),   // JamesNet: shotgun; ability a turret
        (30f, 1, 0f, 0.4f),      // RitaMorgan: rifle; ability invisibility, a shield or speed for the party
        (1.5f, 1, 0f, 0.3f),     // TrevorMarsh: fists; ability blessed hands
        (1.5f, 1, 0f, 0.4f),     // Butcher: cleaver; ability the chainsaw run or throw
        (20f, 1, 0f, 0.5f),      // Hag: thrown knives; ability the doll (grip, curse)
        (1.5f, 1, 0f, 0.4f),     // Plague: claws; ability hide, fog or heal
    };

    // The effects every character shares.
    static GameObject flare, shell, impact, trace, dirtImpact, bloodImpact, healFx, shieldFx, bodyFire, stepCloud, damageCloud, phantom;
    static SleekRenderSettings cameraSettings, ghostSettings;

    public static GameObject[] BuildAll()
    {
        flare = Fx("MuzzleFlash", 0.5f);
        shell = Fx("Shell", 3f);
        impact = Fx("Impact", 2f);
        trace = Engine.NewPrefab("BulletTrace");
        trace.AddComponent<Trace>();
        dirtImpact = Fx("DirtImpact", 2f);
        bloodImpact = Fx("BloodImpact", 2f);
        healFx = Fx("HealFx", 2f);
        shieldFx = Fx("ShieldFx", 8f);
        bodyFire = Fx("BodyFire", 0f);
        bodyFire.AddComponent<destroyMe>();   // GetStun sets its timers
        stepCloud = Fx("StepCloud", 1f);
        damageCloud = DamageCloud();
        phantom = Phantom();
        cameraSettings = ScriptableObject.CreateInstance<SleekRenderSettings>();
        ghostSettings = ScriptableObject.CreateInstance<SleekRenderSettings>();
        ghostSettings.colorizeEnabled = true;
        ghostSettings.colorize = new Color32(120, 160, 255, 120);

        var all = new GameObject[Table.Length];
        for (int id = 0; id < all.Length; id++)
        {
            all[id] = Character(id);
        }
        return all;
    }

    static GameObject Character(int id)
    {
        var type = (PlayerController.Character)id;
        string name = MenuData.Names[id];
        var row = Table[id];
        bool monster = id > 3;

        GameObject root = Engine.NewPrefab(name);
        root.tag = "Player";
        var body = root.AddComponent<CharacterController>();
        body.center = new Vector3(0f, 1f, 0f);
        body.radius = 0.45f;   // a grown man's width
        body.height = 2f;
        root.AddComponent<PhotonView>();
        root.AddComponent<PhotonTransformView>();
        var pc = root.AddComponent<PlayerController>();
        root.AddComponent<Animator>();
        root.AddComponent<AudioSource>();
        root.AddComponent<FP_Controller>().enabled = false;   // StartPlayer turns the walk and the look on
        root.AddComponent<FP_CameraLook>().enabled = false;
        root.AddComponent<FP_Input>();
        root.AddComponent<FP_FootSteps>();
        root.AddComponent<FP_FastTurn>();

        // Child 0: the camera over the right shoulder, where AutoAim aims from (the local player's intro turns it
        // round the player; remote copies and CageKill drop it).
        GameObject cam = Build.Obj("Camera", root.transform);
        cam.transform.localPosition = new Vector3(0.7f, 1.6f, 0f);
        cam.AddComponent<Camera>();
        cam.AddComponent<SleekRenderPostProcess>().settings = cameraSettings;
        cam.AddComponent<FXAA>();
        cam.AddComponent<EnableCameraDepthInForward>().enabled = false;
        cam.AddComponent<ProtectCameraFromWallClip>();
        cam.AddComponent<AutoAim>().range = 20f;
        cam.AddComponent<CameraShake>().enabled = false;      // a barrel's blast turns it on

        // Child 1: the model with its skins, hands and weapons.
        Transform model = Build.Obj("Model", root.transform).transform;
        // Child 2: the target AutoAim turns hunters to; only a remote monster keeps it.
        GameObject aim = Build.Obj("AimTarget", root.transform);
        aim.tag = "AutoAim";
        aim.layer = AutoAimLayer;
        var aimSphere = aim.AddComponent<SphereCollider>();
        aimSphere.center = new Vector3(0f, 1f, 0f);
        aimSphere.radius = 1.2f;   // larger than the body, so AutoAim's ray meets it first

        pc.characterType = type;
        pc.characterName = name;
        pc.monster = monster;
        pc.attackRange = row.range;
        pc.bulletCount = row.bullets;
        pc.recoilDamping = row.spread;
        pc.timeToAttack = row.attackTime;
        pc.abilityTime = 8f;
        pc.weaponAudioClips = new[] { Build.Clip(name + " shot") };
        pc.specialClips = new[] { Build.Clip(name + " special start"), Build.Clip(name + " special end") };
        pc.damageCloud = damageCloud;
        pc.dirtImpact = dirtImpact;
        pc.bloodImpact = bloodImpact;
        pc.phantom = monster ? phantom : PathPhantom(root.transform);
        pc.healFx = healFx;
        pc.shieldFx = shieldFx;
        pc.bodyFire = bodyFire;
        pc.stepCloud = stepCloud;
        pc.stepSpawner = Build.Obj("StepSpawner", root.transform).transform;
        pc.wallVisionAura = Build.Obj("WallVisionAura", root.transform);
        pc.wallVisionAura.SetActive(false);
        pc.spineSlow = Build.Add<ParticleSystem>("SpineSlow", root.transform);
        pc.perks = monster ? Perks(name) : new PerkInfo[0];

        pc.mainSkins = new SkinnedMeshRenderer[SkinCount];
        pc.characterIcons = new Sprite[SkinCount];
        for (int i = 0; i < SkinCount; i++)
        {
            pc.mainSkins[i] = Skin(name + " Skin" + i, model);
            pc.characterIcons[i] = Build.Sprite(name + " icon " + i);
        }

        Transform rightHand = Hand("RightHand", model, 0.3f);
        Transform leftHand = Hand("LeftHand", model, -0.3f);
        Transform holster = Build.Obj("Holster", model).transform;
        holster.localPosition = new Vector3(0.3f, 1f, 0f);
        Transform back = Build.Obj("Back", model).transform;
        back.localPosition = new Vector3(0f, 1.4f, -0.3f);
        pc.mainWeapon = new Weapon[WeaponCount];
        pc.abilityWeapon = new Weapon[WeaponCount];
        for (int i = 0; i < WeaponCount; i++)
        {
            pc.mainWeapon[i] = Gun(name + " Weapon" + i, holster, rightHand, rightHand);
            pc.abilityWeapon[i] = Gun(name + " Special" + i, back, leftHand, back);
        }

        switch (type)
        {
            case PlayerController.Character.William:
                pc.specialEffects = new[] { Fx("SecondPistolFx", 0f), Fx("ChargedShotFx", 5f) };
                break;
            case PlayerController.Character.JamesNet:
                // The marker where the turret will stand: its projector turns green where it can be put.
                GameObject marker = Build.Obj("TurretMarker", root.transform);
                marker.transform.localPosition = new Vector3(0f, 0.5f, 2.5f);
                marker.AddComponent<Projector>().material = Build.Material("TurretMarker");
                marker.SetActive(false);
                GameObject turret = Turret();
                foreach (Weapon w in pc.abilityWeapon)
                {
                    w.specialFx = marker;
                    w.impact = turret;
                }
                break;
            case PlayerController.Character.RitaMorgan:
                // Her ability types 0-2 each throw their own flare: invisibility, the party's shield, the party's speed.
                pc.abilityWeapon[0].flare = Fx("InvisibilitySmoke", 3f);
                pc.abilityWeapon[1].flare = Fx("ShieldBurst", 3f);
                pc.abilityWeapon[2].flare = Fx("SpeedBurst", 3f);
                break;
            case PlayerController.Character.TrevorMarsh:
                // Blessed hands: the glow on each hand (mainWeapon/abilityWeapon[abilityType].impact) plays in place.
                for (int i = 0; i < WeaponCount; i++)
                {
                    pc.mainWeapon[i].impact = pc.mainWeapon[i].body.transform.GetChild(0).gameObject;
                    pc.abilityWeapon[i].impact = pc.abilityWeapon[i].body.transform.GetChild(0).gameObject;
                }
                break;
            case PlayerController.Character.Butcher:
                GameObject sawFx = Build.Add<ParticleSystem>("SawFx", leftHand).gameObject;
                sawFx.AddComponent<AudioSource>();
                GameObject thrown = Engine.NewPrefab("ThrownChainsaw");
                thrown.AddComponent<ThrowChainsawController>();
                thrown.AddComponent<MeshRenderer>().sharedMaterial = Build.Material("Chainsaw");
                foreach (Weapon w in pc.abilityWeapon)
                {
                    w.specialFx = sawFx;
                    w.impact = thrown;
                }
                break;
            case PlayerController.Character.Hag:
                GameObject grip = Engine.NewPrefab("DollGrip");
                grip.AddComponent<Animator>();
                grip.AddComponent<destroyMe>().deathtimer = 9.5f;   // as long as the held hunter's own DestroySprutDelay
                pc.specialEffects = new[] { grip };   // 0: what holds a hunter (GetSprut)
                GameObject curse = Fx("CurseMark", 0f);
                GameObject dollFx = Fx("DollPierce", 2f);
                foreach (Weapon w in pc.abilityWeapon)
                {
                    w.specialFx = curse;
                    w.impact = dollFx;
                }
                break;
            case PlayerController.Character.Plague:
                GameObject healCloud = Fx("HealCloud", 3f);
                GameObject reveal = Fx("RevealSmoke", 2f);
                foreach (Weapon w in pc.abilityWeapon)
                {
                    w.flare = healCloud;
                    w.impact = reveal;
                }
                break;
        }
        return root;
    }

    // A weapon: its body (renderer; child 0 its particles, 1 the muzzle, 2 the shell port) held at `holder`.
    static Weapon Gun(string name, Transform posBody, Transform posHands, Transform holder)
    {
        GameObject body = Build.Obj(name, holder);
        body.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);
        Build.Add<ParticleSystem>("Fx", body.transform);
        Transform muzzle = Build.Obj("Muzzle", body.transform).transform;
        muzzle.localPosition = new Vector3(0f, 0f, 0.2f);   // still inside the player's body, which its rays do not meet
        Transform port = Build.Obj("ShellPort", body.transform).transform;
        var w = new Weapon
        {
            body = body,
            flarePos = muzzle,
            shellPos = port,
            flare = flare,
            shell = shell,
            impact = impact,
            trace = trace,
            posBody = posBody,
            posHands = posHands,
            specialColors = new[] { Color.green, Color.red },
            specialMaterials = new Material[SkinCount + 1],
            specialCameraSettings = new[] { ghostSettings },
        };
        // 0: the ghost look (invisibility) or the plain one; 1..: one a skin (RitaMorgan's return) or the charged look.
        w.specialMaterials[0] = Build.Material(name + " special 0");
        for (int i = 1; i <= SkinCount; i++)
        {
            w.specialMaterials[i] = Build.Material(name + " special " + i);
        }
        return w;
    }

    static Transform Hand(string name, Transform model, float side)
    {
        Transform hand = Build.Obj(name, model).transform;
        hand.localPosition = new Vector3(side, 1.4f, 0.5f);
        return hand;
    }

    // A skin with two bones (ShowPath copies the bones' pose onto the phantom).
    static SkinnedMeshRenderer Skin(string name, Transform parent)
    {
        GameObject go = Build.Obj(name, parent);
        go.layer = 8;
        var skin = go.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMaterial = Build.Material(name);
        skin.bones = new[] { Build.Obj("Bone0", go.transform).transform, Build.Obj("Bone1", go.transform).transform };
        return skin;
    }

    static PerkInfo[] Perks(string name)
    {
        int[] timers = { 0, 20, 0, 30 };
        var perks = new PerkInfo[timers.Length];
        for (int i = 0; i < perks.Length; i++)
        {
            perks[i] = new PerkInfo
            {
                perkName = name + " Perk" + i,
                perkDescription = name + " Perk" + i + " Desc",
                activeIcon = Build.Sprite(name + " perk " + i),
                unactiveIcon = Build.Sprite(name + " perk " + i + " locked"),
                timer = timers[i],
            };
        }
        return perks;
    }

    // A particle effect that goes after `seconds` (0: stays until the code ends it).
    public static GameObject Fx(string name, float seconds)
    {
        GameObject go = Engine.NewPrefab(name);
        go.AddComponent<ParticleSystem>();
        if (seconds > 0f)
        {
            go.AddComponent<destroyMe>().deathtimer = seconds;
        }
        return go;
    }

    // The damage number that floats over the HUD.
    static GameObject DamageCloud()
    {
        GameObject go = Engine.NewPrefab("DamageCloud");
        var cloud = go.AddComponent<DamageCloudController>();
        cloud.cloudColors = new[] { Color.red, Color.white, Color.yellow, Color.cyan };
        GameObject number = Build.Text("Number", go.transform).gameObject;
        number.AddComponent<Animator>();
        return go;
    }

    // The monster's phantom: the marker a hit leaves facing the shooter (GetDamage), gone after a moment.
    static GameObject Phantom()
    {
        GameObject go = Engine.NewPrefab("Phantom");
        go.AddComponent<PhantomController>().poof = Fx("PhantomPoof", 2f);
        Skin("PhantomSkin", go.transform);
        go.AddComponent<destroyMe>().deathtimer = 2f;
        return go;
    }

    // A hunter's phantom, which ShowPath copies where the hunter stands (the copy gets its own destroyMe).
    // Unseen under an inactive holder at the hunter's feet but active itself: ShowPath looks for the copy's skin
    // (GetComponentInChildren skips inactive objects) before it activates the copy.
    static GameObject PathPhantom(Transform root)
    {
        GameObject holder = Build.Obj("PhantomHolder", root);
        holder.SetActive(false);
        GameObject go = Build.Obj("Phantom", holder.transform);
        go.AddComponent<PhantomController>().poof = phantom.GetComponent<PhantomController>().poof;
        Skin("PhantomSkin", go.transform);
        return go;
    }

    // JamesNet's turret: the monster hits it (MonsterTarget); its head's animation events reach it through AnimationReffer.
    static GameObject Turret()
    {
        GameObject go = Engine.NewPrefab("Turret");
        go.tag = "MonsterTarget";
        var col = go.AddComponent<CapsuleCollider>();
        col.center = new Vector3(0f, 0.75f, 0f);
        col.height = 1.5f;
        var turret = go.AddComponent<TurrelController>();
        turret.minDamage = 16f;   // JamesNet's level-1 range (MenuData); PutTurrel sets it for talents 0 and 1
        turret.maxDamage = 24f;
        turret.mainPart = Build.Obj("Head", go.transform);
        turret.mainPart.AddComponent<Animator>();
        turret.mainPart.AddComponent<AnimationReffer>();
        turret.autoAim = Build.Obj("AimTarget", go.transform);
        turret.autoAim.tag = "AutoAim";
        turret.autoAim.layer = AutoAimLayer;
        turret.autoAim.AddComponent<SphereCollider>().radius = 1f;
        turret.autoAim.SetActive(false);
        return go;
    }
}
