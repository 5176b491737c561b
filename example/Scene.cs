/*
 * Builds the whole scene in code. Root makes every top-level object inactive, and Add and Set then
 * fill in components and their serialized fields, private ones included. The loop at the end of
 * Build turns all roots on, so Unity wakes each component only after its fields are filled.
 * Prefabs from Host.Prefab stay out of that loop. The public statics hand the built objects to
 * Program, and Fire, Lob, LobAt, Until, Drag and Text are the input and timing helpers it calls
 * between frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of the game's scene file: its objects, components and prefabs, built in code.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Set in Build and read by Program through using static.
    /// </summary>
    public static PlayerTank me;
    public static MapManager map;
    public static OnlineGameManager game;
    public static GameObject fireButton, tester, ui;
    public static UIJoystick joystick;
    /// <summary>
    /// Card name to CardItem, filled by the card helper in Build. Fire looks cards up by name, so
    /// an unknown name throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, CardItem> cards;
    public static Tutorial[] tutorials;
    /// <summary>
    /// Every object made by Root, turned on together at the end of Build.
    /// </summary>
    static List<GameObject> _roots;
    /// <summary>
    /// Built before the tutorials, so Step can give it to each step.
    /// </summary>
    static TutorialPanel _panel;

    public static void Build()
    {
        // Cleared first and then given fresh collections, so a second Build starts with no old
        // roots or cards.
        Host.Clear();
        _roots = new List<GameObject>();
        cards = new Dictionary<string, CardItem>();

        // The MainCamera tag is what Camera.main finds. At z -45 the camera looks along +z at the
        // scene.
        Transform cam = Root("Main Camera", 0, "MainCamera").transform;
        cam.position = new Vector3(0, 9, -45);
        Add<Camera>(cam.gameObject);
        Add<ZoomCamera>(cam.gameObject);

        // Centred at y -5 with a height of 10, so the floor's top is y 0 and tanks at y 0.3 rest
        // just above it.
        GameObject floor = Root("Floor", 8, "Floor");
        floor.transform.position = new Vector3(0, -5);
        Add<BoxCollider2D>(floor, "size", new Vector2(200, 10));
        Add<Rigidbody2D>(floor, "bodyType", RigidbodyType2D.Static);
        Add<Destructible2D.D2dDestructible>(floor);
        // A trigger 20 units below the floor and twice as wide.
        GameObject water = Root("Water", 4, "Water");
        water.transform.position = new Vector3(0, -25);
        Add<BoxCollider2D>(water, "size", new Vector2(400, 10), "isTrigger", true);
        // Tornado is a child of Weather and is moved to y 10 through its parent. Program finds it
        // by the path Weather/Tornado.
        GameObject tornado = Child("Tornado", Root("Weather", 4));
        tornado.transform.parent.position = new Vector3(0, 10);
        Add<BoxCollider2D>(tornado, "size", new Vector2(3, 20), "isTrigger", true);
        Add<Tornado>(tornado);
        Root("Bullets");

        // Dojo spawns sit at x -8 and 8, and my tank starts at -8 below. The red team spawns are
        // further left and the blue ones further right.
        map = Add<MapManager>(Root("Map"), "isDojo", true,
            "dojoSpawnPositions", new[] { new Vector3(-8, 0.3f), new Vector3(8, 0.3f) },
            "redSpawnPositions", new[] { new Vector3(-30, 0.3f), new Vector3(-20, 0.3f) },
            "blueSpawnPositions", new[] { new Vector3(20, 0.3f), new Vector3(30, 0.3f) });
        Add<SoundManager>(Root("Sound"), "clipNames", new[] { "FLYBY_Missile" });

        // The explosion visual despawns after 1 s. The explosion damage is a trigger of radius 3
        // that removes itself after 0.1 s.
        GameObject explosion = Host.Prefab("Explosion");
        Add<SelfDespawner>(explosion, "seconds", 1f);
        GameObject damage = Host.Prefab("ExplosionDamage");
        Add<CircleCollider2D>(damage, "radius", 3f, "isTrigger", true);
        Add<Rigidbody2D>(damage, "bodyType", RigidbodyType2D.Kinematic);
        Add<BulletDamage>(damage, "lifeTime", 0.1f);
        // Makes a card prefab and registers it under its name. Traps get a trigger of radius 1 and
        // other cards 0.3. Guns get no Rigidbody2D, cannon shots get a dynamic one, and every
        // other type gets a kinematic one. A repeated name replaces the earlier entry.
        Func<string, CardType, GameObject> card = (name, type) =>
        {
            GameObject prefab = Host.Prefab(name);
            Add<CircleCollider2D>(prefab, "radius", type == CardType.Trap ? 1f : 0.3f, "isTrigger", true);
            if (type != CardType.Gun)
            {
                Add<Rigidbody2D>(prefab, "bodyType", type == CardType.Cannon ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic);
            }
            cards[name] = new CardItem { cardType = type, prefab = prefab.transform };
            return prefab;
        };
        // Because this is already an object[], it is passed as the whole params array rather than
        // as one element.
        object[] shell = { "bulletDamage", 100, "explosionPrefab", explosion, "explosionDamagePrefab", damage };
        Add<TankBullet>(card("Shell", CardType.Cannon), shell);
        Add<TankGunBullet>(card("Gun", CardType.Gun), "bulletDamage", 40, "explosionDamagePrefab", damage);
        GameObject laser = card("Laser", CardType.Cannon);
        Add<SelfDespawner>(laser);
        Add<TankLaserBullet>(laser, "bulletDamage", 60, "explosionDamagePrefab", damage);
        GameObject slice = card("Slice", CardType.Cannon);
        Add<SelfDespawner>(slice, "seconds", 1.5f);
        Add<Destructible2D.SliceBullet>(slice, "bulletDamage", 60, "explosionDamagePrefab", damage);
        GameObject teleport = card("Teleport", CardType.Cannon);
        // The argument is evaluated first, so the Animation is added before TeleportBullet and
        // that same component goes into its anim field.
        Add<TeleportBullet>(teleport, "anim", Add<Animation>(teleport));
        GameObject swap = card("Swap", CardType.Cannon);
        Add<SelfDespawner>(swap, "seconds", 5f);
        Add<SwapBullet>(swap, "anim", Add<Animation>(swap));
        Add<TornadoBullet>(card("Tornado", CardType.Cannon));
        GameObject tunnel = card("Tunnel", CardType.Cannon);
        // Finds the kinematic body that the card helper has just added.
        Add<TunnelBullet>(tunnel, "bulletDamage", 100, "explosionDamagePrefab", damage, "rb", tunnel.GetComponent<Rigidbody2D>(),
            "digAnim", Add<Animation>(tunnel), "underParts", Child("Under", tunnel));
        GameObject trap = card("Trap", CardType.Trap);
        Add<Trap>(trap, "bulletDamage", 100, "explosionDamagePrefab", damage, "_modelGO", Child("Model", trap));
        GameObject stunTrap = card("StunTrap", CardType.Trap);
        Add<StunTrap>(stunTrap, "bulletDamage", 80, "explosionDamagePrefab", damage, "_modelGO", Child("Model", stunTrap),
            "anim", Add<Animation>(stunTrap), "_triggerOwnTrap", false);
        // card is the left argument and runs first, so cards already holds TeleportTrap when its
        // Model child is made.
        Add<TeleportTrap>(card("TeleportTrap", CardType.Trap), "_modelGO", Child("Model", cards["TeleportTrap"].prefab.gameObject));
        // The shadow hook gets no BulletForce. The fist gets one on its head, stored in
        // _bulletForce.
        Hook<ShadowHookChain>(card("ShadowHook", CardType.Hook), 30);
        Hook<StretchingFist>(card("Fist", CardType.Hook), 120, "_bulletForce");
        GameObject windChanger = card("WindChanger", CardType.Skill);
        Add<SelfDespawner>(windChanger);
        Add<WindChanger>(windChanger, "_windDirectionTF", Child("Arrow", windChanger).transform);

        // The UI root is on layer 5 with its own orthographic camera. Every Child made under it
        // copies layer 5.
        ui = Root("UI", 5);
        Add<Camera>(ui, "orthographic", true);
        fireButton = Child("Fire", ui);
        Add<BoxCollider>(fireButton);
        Add<PowerController>(fireButton);
        tester = Child("Tester", ui);
        Add<BoxCollider>(tester);
        Add<UITester>(tester);
        // A HUD text prefab has a Label child and despawns itself after 1 s.
        Func<string, GameObject> hudText = name =>
        {
            GameObject prefab = Host.Prefab(name);
            Add<UIHUDText>(prefab, "_label", Add<UILabel>(Child("Label", prefab)));
            Add<SelfDespawner>(prefab, "seconds", 1f);
            return prefab;
        };
        GameObject particles = Host.Prefab("KillParticles");
        Add<ParticleSystem>(particles);
        Add<SelfDespawner>(particles, "seconds", 1f);
        // The kill-streak slot takes the particle prefab rather than a text prefab.
        Add<UIHUDTexts>(Child("HUD", ui), "_damageTextTF", hudText("DamageText").transform, "_healTextTF", hudText("HealText").transform,
            "_goodShootTextTF", hudText("GoodShotText").transform, "_shotBonusTF", hudText("ShotBonusText").transform,
            "_negativeTF", hudText("NegativeText").transform, "_killStreakTF", particles.transform, "_emoteTF", hudText("EmoteText").transform);
        GameObject energyBar = Child("EnergyBar", ui);
        Add<Animation>(energyBar);
        Add<UIEnergyBar>(energyBar, "_energyBarSprite", Add<UISprite>(Child("Bar", energyBar)), "_energyLabel", Add<UILabel>(Child("Energy", energyBar)));
        GameObject joystickGO = Child("Joystick", ui);
        Child("Left", joystickGO);
        Child("Right", joystickGO);
        joystick = Add<UIJoystick>(joystickGO);
        GameObject hpView = Child("HPView", ui);
        GameObject hpPanel = Child("Panel", hpView);
        Add<UIHPView>(hpView, "myPanel", hpPanel, "hpBar", Add<UISprite>(hpPanel));
        GameObject powerBar = Child("PowerBar", ui);
        Child("Bar", powerBar);
        Add<UIPowerBar>(powerBar);
        GameObject scoreboard = Child("Scoreboard", ui);
        Add<UIScoreboard>(scoreboard, "_redScoreLabel", Label("Red", scoreboard, new Vector3(-3, 4)), "_blueScoreLabel", Label("Blue", scoreboard, new Vector3(3, 4)));
        GameObject notificationSlot = Host.Prefab("NotificationSlot");
        Add<UIInGameNotificationSlot>(notificationSlot, "_textLabel", Add<UILabel>(Child("Label", notificationSlot)));
        Add<UIInGameNotification>(Child("Notification", ui), "_slotPrefab", notificationSlot);
        GameObject floatText = Child("FloatText", ui);
        Add<UIFloatText>(floatText, "_label", Label("Label", floatText));
        GameObject achievementSlot = Host.Prefab("AchievementSlot");
        Add<UIAchievementSlot>(achievementSlot, "_label", Add<UILabel>(achievementSlot));
        GameObject achievements = Child("Achievements", ui);
        Add<UIAchievements>(achievements, "_slotPrefab", achievementSlot, "_gridTF", Child("Grid", achievements).transform);
        GameObject ending = Child("Ending", ui);
        List<UIEndingSlot> slots = new List<UIEndingSlot>();
        // Three ending slots, Slot0 to Slot2, each with name, score, rating and rating-change
        // labels plus icon and trophy holders.
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Child("Slot" + i, ending);
            slots.Add(Add<UIEndingSlot>(slot, "_nameLabel", Label("Name", slot), "_scoreLabel", Label("Score", slot),
                "_ratingLabel", Label("Rating", slot), "_ratingChangeLabel", Label("RatingChange", slot),
                "_iconHolderGO", Child("Icon", slot), "_trophyGO", Child("Trophy", slot)));
        }
        Add<UIEnding>(ending, "_slots", slots.ToArray());
        GameObject panel = Child("TutorialPanel", ui);
        _panel = Add<TutorialPanel>(panel, "_handAnimation", Add<Animation>(Child("Hand", panel)));

        // Ids 1, 2 and 3 sit at indices 0, 1 and 2.
        tutorials = new[] { Tutorial(1), Tutorial(2), Tutorial(3) };
        // Tutorial 1 has three steps: a click and a hold on UI/Fire, then a drag under UI. Its
        // TutorialCall is set to CallAfterFrames with 3 frames.
        Step<TutorialOnClick>(tutorials[0], "UI/Fire", "animationClip", new AnimationClip { name = "HandTap" });
        Step<TutorialOnHold>(tutorials[0], "UI/Fire", "function", TutorialCall.Function.OnPress);
        Step<TutorialOnDrag>(tutorials[0], "UI");
        Add<TutorialCall>(tutorials[0].gameObject, "callOnFunction", TutorialCall.Function.CallAfterFrames, "afterFrames", 3);
        // Tutorial 2 has one click step on UI/Tester and a one-second TutorialCall. Tutorial 3 has
        // a single step targeting Floor and no TutorialCall.
        Step<TutorialOnClick>(tutorials[1], "UI/Tester");
        Add<TutorialCall>(tutorials[1].gameObject, "callOnFunction", TutorialCall.Function.CallAfterSeconds, "afterSeconds", 1f);
        Step<TutorialOnClick>(tutorials[2], "Floor");

        // The robot prefab gets the shared tank parts and a TankAI holding the gun and shell
        // cards. OnlineGameManager receives it as robotPrefab.
        GameObject robot = Host.Prefab("Robot");
        Tank(robot);
        Add<RobotTank>(robot, "tankAI", Add<TankAI>(robot, "cards", new[] { cards["Gun"], cards["Shell"] }));
        GameObject game = Root("Game");
        Add<OnlineGameController>(game, "winningScore", 2);
        Scene.game = Add<OnlineGameManager>(game, "robotPrefab", robot);

        // My tank is a Root, so the final loop turns it on with everything else.
        GameObject myTank = Root("Me");
        myTank.transform.position = new Vector3(-8, 0.3f);
        Tank(myTank);
        me = Add<PlayerTank>(myTank);

        // Turning the roots on comes last, after every field above has been set.
        foreach (GameObject root in _roots)
        {
            root.SetActive(true);
        }
        me.stateController.name = "You";
        me.stateController.level = 5;
    }

    /// <summary>
    /// The player's part: picks the card, presses the fire button, holds it until the power is
    /// reached and releases it. Returns the shot that left my tank.
    /// </summary>
    public static TankShot Fire(string card, float angle, float power)
    {
        SkillManager.Select(cards[card]);
        fireButton.GetComponent<PowerController>().angle = angle;
        fireButton.SendMessage("OnPress", true);
        // Held for twice the power in seconds, so power 0.5 is a 1 s hold.
        Host.Run(power * 2f);
        // Shots alive just before the release, so the shot the release creates is the only new
        // one. Array.Find gives null if no shot appears.
        List<TankShot> before = new List<TankShot>(UnityEngine.Object.FindObjectsOfType<TankShot>());
        fireButton.SendMessage("OnPress", false);
        return Array.Find(UnityEngine.Object.FindObjectsOfType<TankShot>(), shot => !before.Contains(shot));
    }

    /// <summary>
    /// Lobs a shot at 45 degrees with the power that lands it on the target, from where shots
    /// leave my tank.
    /// </summary>
    public static TankShot Lob(string card, Tank target)
    {
        return LobAt(card, target.GetPosition().x);
    }

    /// <summary>
    /// Uses 45 degrees when the target is to the right and 135 when it is to the left. At 45
    /// degrees a range R needs speed √(9.81·R). For dx 16, R is 14.87, the speed is about 12.08 and
    /// the power about 0.48, which is a 0.97 s hold. |dx| must be above 1.13 for the root to be
    /// real.
    /// </summary>
    public static TankShot LobAt(string card, float x)
    {
        float dx = x - me.GetPosition().x;
        return Fire(card, dx > 0 ? 45 : 135, Mathf.Sqrt(9.81f * (Mathf.Abs(dx) - 1.13f)) / 25f);
    }

    /// <summary>
    /// Builds a hook prefab: a Head child with a trigger of radius 0.5 carrying the player damage,
    /// and a 5 s self-despawn. Each name in forceField gets its own BulletForce on the head, stored
    /// in that field.
    /// </summary>
    static void Hook<T>(GameObject prefab, int bulletDamage, params string[] forceField) where T : HookChain
    {
        GameObject head = Child("Head", prefab);
        Add<CircleCollider2D>(head, "radius", 0.5f, "isTrigger", true);
        T hook = Add<T>(prefab, "bulletDamage", bulletDamage, "_headTF", head.transform, "_playerDamage", Add<BulletDamage>(head),
            "_selfDespawner", Add<SelfDespawner>(prefab, "seconds", 5f));
        foreach (string field in forceField)
        {
            Set(hook, field, Add<BulletForce>(head));
        }
    }

    /// <summary>
    /// Shared by the robot prefab and my tank: the Player tag, a View child, a 2×2 box and a body
    /// with no gravity.
    /// </summary>
    static void Tank(GameObject go)
    {
        go.tag = "Player";
        Child("View", go);
        Add<Rigidbody2D>(go, "gravityScale", 0f);
        Add<BoxCollider2D>(go, "size", new Vector2(2, 2));
    }

    /// <summary>
    /// Each tutorial is its own inactive root with a DojoTutorialValidator and the given id.
    /// </summary>
    static Tutorial Tutorial(int id)
    {
        GameObject go = Root("Tutorial" + id);
        Add<DojoTutorialValidator>(go);
        return Add<Tutorial>(go, "id", id);
    }

    /// <summary>
    /// A step is a child named after its type. Its fields are set inside Add, and then the target
    /// path and the shared panel are set.
    /// </summary>
    static T Step<T>(Tutorial tutorial, string targetPath, params object[] fields) where T : TutorialHighlight
    {
        T step = Add<T>(Child(typeof(T).Name, tutorial.gameObject), fields);
        step.targetPath = targetPath;
        step.tutorialPanel = _panel;
        return step;
    }

    static UILabel Label(string name, GameObject parent, Vector3 localPosition = default)
    {
        GameObject go = Child(name, parent);
        go.transform.localPosition = localPosition;
        return Add<UILabel>(go);
    }

    /// <summary>
    /// Roots start inactive and are recorded, so none wakes before Build turns them all on.
    /// </summary>
    static GameObject Root(string name, int layer = 0, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = layer;
        go.tag = tag;
        _roots.Add(go);
        return go;
    }

    // A child object, on its parent's layer.
    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position at zero under its parent. The layer
        // is copied once, so later changes to the parent's layer do not reach it.
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        return go;
    }

    /// <summary>
    /// fields holds name/value pairs, set in order right after AddComponent. An odd count sends the
    /// last value's index out of range.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(component, (string)fields[i], fields[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// Runs at most seconds × 50 frames and checks done before each one. It returns at once if done
    /// is already true, and quietly when the budget runs out; a budget of 25 allows 1250 frames.
    /// </summary>
    public static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 50 && !done(); i++)
        {
            Host.Frame();
        }
    }

    // A mouse drag, as the player's finger makes it.
    public static void Drag(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.mouseDown = true;
        // Each phase gets its own frame, so the press and the release are seen separately.
        Host.Frame();
        Input.mousePosition = to;
        Input.mouseUp = true;
        Host.Frame();
    }

    // The text of the label at a path under the UI root.
    public static string Text(string path)
    {
        // Find returns null for a missing path, and GetComponent on that null then throws.
        return ui.transform.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Sets a serialized field or property, private ones too, as the scene file would.
    /// </summary>
    public static void Set(object target, string member, object value)
    {
        // Walking BaseType with DeclaredOnly is needed because GetField on a derived type never
        // returns a base class's private fields. At each level a field wins over a property, and a
        // read-only property is passed over for the next base type.
        const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(member, FLAGS);
            PropertyInfo property = type.GetProperty(member, FLAGS);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
            if (property != null && property.CanWrite)
            {
                property.SetValue(target, value);
                return;
            }
        }
        // Reached when no level has a field or writable property of that name.
        throw new MissingMemberException(target.GetType().Name, member);
    }
}
