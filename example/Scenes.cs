/*
 * Builds the game or lobby scene object by object for the scripts: each public method resets the
 * host, opens a load, creates GameObjects and components through small helpers and closes the
 * load. Objects meant as prefab templates go through Host.MakeAsset, and members given by name go
 * through Host.Set. Game first creates the SFX mixer and group kept in static fields, which
 * UIButton and Effect read. It then builds effects, bullet, ships, enemies and spawners, the
 * arena, the UI panels, and an animator controller whose states show those panels and whose
 * triggers the buttons set.
 */
using Cinemachine;
using Prototype.NetworkLobby;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs that Unity would load from the project's assets, built as data for the
/// scripts. No rule of the game lives here.
/// </summary>
public static class Scenes
{
    public const string LeaderboardId = "arena.highscores";

    /// <summary>
    /// Set at the start of Game and read by UIButton and Effect when they attach sounds, so those
    /// helpers must run after that. Lobby calls neither of them.
    /// </summary>
    private static AudioMixer sfx;
    private static AudioMixerGroup sfxGroup;

    /// <summary>
    /// The parent is set before localPosition, so x and z are offsets from the parent, or world
    /// positions when parent is null. y is always 0.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Mono clip at 44100 samples a second. The sample count is truncated, so 0.2 seconds gives
        // 8820 samples and 0.5 gives 22050.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// Every physics object gets a Rigidbody and a box collider that is size by size across and 1
    /// high. Mass defaults to 1 and drag to 0.
    /// </summary>
    private static GameObject Body(string name, float size, float mass = 1, float drag = 0)
    {
        GameObject go = Make(name);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.drag = drag;
        go.AddComponent<BoxCollider>().size = new Vector3(size, 1, size);
        return go;
    }

    /// <summary>
    /// Sprite holders for lives, shield, pips, asteroid forms, previews and mute icons; the tag
    /// defaults to "Untagged".
    /// </summary>
    private static GameObject Icon(string name, Transform parent, float x = 0, float z = 0, string tag = "Untagged")
    {
        GameObject go = Make(name, parent, x, z);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// Only labels created with watched true get a TextMeshProUIWatcher. In Game these are the four
    /// score labels, each with its own tag such as "Gameplay.Score.Text".
    /// </summary>
    private static TextMeshProUGUI Label(string name, Transform parent, string text, string tag = "Untagged", bool watched = false)
    {
        GameObject go = Make(name, parent);
        go.tag = tag;
        var tmp = go.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        if (watched)
        {
            go.AddComponent<TextMeshProUIWatcher>();
        }
        return tmp;
    }

    /// <summary>
    /// With sound, the button also gets an AudioSource and a ButtonSoundPlayer holding a 0.2 second
    /// clip routed to the shared SFX group. Listeners are added in argument order, and a click runs
    /// them in that order.
    /// </summary>
    private static Button UIButton(string name, Transform parent, bool sound, params UnityEngine.Events.UnityAction[] onClick)
    {
        GameObject go = Make(name, parent);
        var button = go.AddComponent<Button>();
        if (sound)
        {
            go.AddComponent<AudioSource>();
            var player = go.AddComponent<ButtonSoundPlayer>();
            player.sound = Clip("Click", 0.2f);
            player.outputGroup = sfxGroup;
        }
        foreach (var call in onClick)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    /// <summary>
    /// Each effect gets a 0.5 second clip, a pitch range of 0.9 to 1.1 on the mixer value "Pitch",
    /// 10 to 400 on "Highpass" and a time to live of 1. Those two names are the ones the SFX mixer
    /// is created with in Game.
    /// </summary>
    private static GameObject Effect(string name, string sound)
    {
        GameObject go = Make(name);
        go.AddComponent<AudioSource>();
        var companion = go.AddComponent<VFXAudioCompanion>();
        companion.sound = Clip(sound, 0.5f);
        companion.outputGroup = sfxGroup;
        companion.mixer = sfx;
        companion.pitchVarName = "Pitch";
        companion.pitchMinMax = new Vector2(0.9f, 1.1f);
        companion.highpassFreqVarName = "Highpass";
        companion.highpassFreqMinMax = new Vector2(10, 400);
        go.AddComponent<VFXAutoDestroyBehaviour>().timeToLive = 1;
        return Host.MakeAsset(go);
    }

    /// <summary>
    /// The bullet sits on a 0.4 body, and its two effect prefabs are set by name. The component is
    /// returned so ships can pool it and enemies can fire its gameObject.
    /// </summary>
    private static SingleBulletBehaviour Bullet(GameObject hit, GameObject shot)
    {
        GameObject go = Body("Bullet", 0.4f);
        var bullet = go.AddComponent<SingleBulletBehaviour>();
        Host.Set(bullet, "hitEffectPrefab", hit);
        Host.Set(bullet, "shotEffectPrefab", shot);
        Host.MakeAsset(go);
        return bullet;
    }

    /// <summary>
    /// The inner wall faces lie at x ±30 and z ±20. The north wall is centred at z 21 and 2 deep,
    /// so it spans z 20 to 22; the east wall is centred at x 31 and 2 wide, so it spans x 30 to 32.
    /// Every spawn point in Game falls inside.
    /// </summary>
    private static void Arena()
    {
        GameObject arena = Make("Arena");
        arena.AddComponent<BoundaryBehaviour>();
        Wall("Wall N", arena, 0, 21, 64, 2);
        Wall("Wall E", arena, 31, 0, 2, 44);
        Wall("Wall S", arena, 0, -21, 64, 2);
        Wall("Wall W", arena, -31, 0, 2, 44);

        GameObject rig = Make("CM vcam");
        rig.AddComponent<CinemachineVirtualCamera>();
        GameObject camera = Make("Main Camera", rig.transform);
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 30, 0);
        camera.AddComponent<Camera>();
    }

    private static void Wall(string name, GameObject arena, float x, float z, float width, float depth)
    {
        GameObject wall = Make(name, arena.transform, x, z);
        wall.layer = LayerMask.NameToLayer("Walls");
        wall.AddComponent<BoxCollider>().size = new Vector3(width, 2, depth);
    }

    private static GameObject Ship(string id, float recoil, SingleBulletBehaviour bullet, GameObject explosion)
    {
        // Ships are 1 across, with mass 1 and drag 1.5, and are tagged Player. The three ships
        // differ only in recoil: 4, 5 and 6.
        GameObject ship = Body(id, 1, 1, 1.5f);
        ship.tag = "Player";
        ship.layer = LayerMask.NameToLayer("Player");
        var player = ship.AddComponent<PlayerBehaviour>();
        ship.AddComponent<SpriteRenderer>();
        GameObject visuals = Make("Ship Visuals", ship.transform);
        // Life icons sit at x -1, 0 and 1 (i - 2 for i from 1 to 3) and at z -1.
        for (int i = 1; i <= 3; i++)
        {
            Icon("PlayerShip_Life_0" + i, visuals.transform, i - 2, -1);
        }
        Make("BulletSpawnPosition", ship.transform, 0, 1.2f);
        GameObject shield = Icon("Shield", ship.transform);
        shield.SetActive(false);
        player.deathEffectPrefab = explosion;
        player.invulnerabilityEffect = shield;
        player.poolObjectPrefab = bullet;
        player.recoilForce = recoil;
        player.bulletForceMultiplier = 3;
        player.startingHealth = 1;
        return Host.MakeAsset(ship);
    }

    /// <summary>
    /// A ship starts unlocked only when its unlock score is 0. Of the three in Game, Scout is
    /// unlocked; Striker (10) and Titan (25) are not.
    /// </summary>
    private static UnlockableShipData ShipData(string id, GameObject ship, int unlockScore)
    {
        GameObject preview = Icon(id + " Preview", null, 0, 0, "Preview Ship");
        preview.AddComponent<Rotator>();
        var data = ScriptableObject.CreateInstance<UnlockableShipData>();
        data.id = id;
        data.gameplayPrefab = ship;
        data.previewPrefab = Host.MakeAsset(preview);
        data.startUnlocked = unlockScore == 0;
        data.unlockScore = unlockScore;
        return data;
    }

    /// <summary>
    /// TMove and TAI choose the movement and AI components, and every enemy is 2 across. Pips sit
    /// at x = i - 1, so three pips land at -1, 0 and 1, at z 1.5. No asset is made here; Spawner
    /// makes one from the prefab it is given.
    /// </summary>
    private static GameObject Enemy<TMove, TAI>(string name, int health, int points, float speed, GameObject explosion, int pips = 0)
        where TMove : AbstractEnemyMoveable where TAI : AbstractAIController
    {
        GameObject go = Body(name, 2);
        var killable = go.AddComponent<BaseEnemyKillable>();
        Host.Set(killable, "startingHealth", health);
        Host.Set(killable, "pointsValue", points);
        Host.Set(go.AddComponent<TMove>(), "speed", speed);
        go.AddComponent<TAI>().deathEffect = explosion;
        for (int i = 0; i < pips; i++)
        {
            Icon("HP Pip " + (i + 1), go.transform, i - 1, 1.5f, "HP Pip");
        }
        return go;
    }

    /// <summary>
    /// Timings keep the order given. The roamer's pairs (0, 3200) and (20, 1600) become two
    /// timings, with Score 0 and 20 and SpawnRate 3200 and 1600.
    /// </summary>
    private static ObjectSpawner Spawner(GameObject prefab, int maxItems, params (int score, int rate)[] timings)
    {
        var spawner = ScriptableObject.CreateInstance<ObjectSpawner>();
        Host.Set(spawner, "prefab", Host.MakeAsset(prefab));
        spawner.maxItems = maxItems;
        foreach (var (score, rate) in timings)
        {
            var timing = ScriptableObject.CreateInstance<ObjectSpawnerTiming>();
            timing.Score = score;
            timing.SpawnRate = rate;
            spawner.Timings.Add(timing);
        }
        return spawner;
    }

    private static T Music<T>(string name, float entrySeconds) where T : AbstractGameStateBehaviour
    {
        var state = ScriptableObject.CreateInstance<T>();
        state.musicAudioSnapshot = new AudioMixerSnapshot { name = name };
        state.outputGroup = new AudioMixerGroup { name = "Music" };
        state.entryMusic = Clip(name + " Entry", entrySeconds);
        state.loopMusic = Clip(name + " Loop", 8);
        return state;
    }

    /// <summary>The game scene: arena, game manager with its state machine, UI, ships, enemies and their spawners.</summary>
    public static void Game()
    {
        Host.Reset();
        Host.BeginLoad();
        sfx = new AudioMixer("SFX", ("Pitch", 1f), ("Highpass", 10f));
        sfxGroup = new AudioMixerGroup { name = "SFX" };

        GameObject explosion = Effect("Explosion", "Boom");
        GameObject hit = Effect("Hit Spark", "Ping");
        // The muzzle flash is the bullet's shot effect. The hit spark serves both the bullet and
        // the asteroid, and one explosion serves every ship and enemy.
        SingleBulletBehaviour bullet = Bullet(hit, Effect("Muzzle Flash", "Pew"));
        var ships = new[]
        {
            ShipData("Scout", Ship("Scout", 4, bullet, explosion), 0),
            ShipData("Striker", Ship("Striker", 5, bullet, explosion), 10),
            ShipData("Titan", Ship("Titan", 6, bullet, explosion), 25)
        };

        GameObject asteroid = Body("Asteroid", 1.5f);
        var rock = asteroid.AddComponent<AsteroidProjectileBehaviour>();
        Host.Set(rock, "startingHealth", 2);
        Host.Set(rock, "pointsValue", 1);
        Host.Set(rock, "hitEffectPrefab", hit);
        rock.forms = new[] { Icon("Asteroid Large", asteroid.transform), Icon("Asteroid Small", asteroid.transform) };
        Host.MakeAsset(asteroid);

        // The arguments after the name are health, points, speed, explosion and pip count. The
        // roamer has 3 health, is worth 1, moves at 4 and shows three pips.
        GameObject roamer = Enemy<SmoothRoamMoveable, RoamerAIController>("Roamer", 3, 1, 4, explosion, 3);
        GameObject maker = Enemy<SmoothRoamMoveable, MakerAIController>("Maker", 3, 3, 3, explosion, 3);
        Make("Drop Point", maker.transform, 0, -2.5f).AddComponent<SpawnPositionSphere>();
        maker.GetComponent<MakerAIController>().asteroidPrefab = asteroid;
        maker.GetComponent<MakerAIController>().timeBetweenDrops = 2;
        GameObject follower = Enemy<SmoothSimpleGoalMoveable, FollowTargetAIController>("Follower", 1, 2, 5, explosion);
        follower.GetComponent<FollowTargetAIController>().followDistance = 8;
        GameObject chaser = Enemy<SmoothSimpleGoalMoveable, ChaseAndShootAIController>("Chaser", 2, 3, 4, explosion);
        Make("Muzzle", chaser.transform, 0, 1.8f).AddComponent<SpawnPositionSphere>();
        var chase = chaser.GetComponent<ChaseAndShootAIController>();
        // Chaser and turret fire the same bullet prefab as the ships, once a second with force 15.
        chase.bulletPrefab = bullet.gameObject;
        chase.secondsBetweenShots = 1;
        chase.fireForce = 15;
        GameObject turret = Enemy<SharpRoamMoveable, MovingTurretAIController>("Turret", 2, 5, 5, explosion);
        Make("Muzzle", turret.transform, 0, 1.8f).AddComponent<SpawnPositionSphere>();
        var gun = turret.GetComponent<MovingTurretAIController>();
        gun.bulletPrefab = bullet.gameObject;
        gun.secondsBetweenShots = 1;
        gun.fireForce = 15;
        gun.stayInPlace = false;
        gun.timeToChooseNextPosition = 3;

        var spawners = ScriptableObject.CreateInstance<ObjectSpawnerList>();
        // The second argument is maxItems: 4 roamers, 2 makers, 3 followers, 2 chasers and 2
        // turrets.
        spawners.Add(Spawner(roamer, 4, (0, 3200), (20, 1600)));
        spawners.Add(Spawner(maker, 2, (0, 8000)));
        spawners.Add(Spawner(follower, 3, (0, 4800)));
        spawners.Add(Spawner(chaser, 2, (0, 6400)));
        spawners.Add(Spawner(turret, 2, (0, 9600)));

        Arena();
        GameObject spawnController = Make("Spawn Controller");
        Host.Set(spawnController.AddComponent<SpawnController>(), "spawners", spawners);
        GameObject points = Make("Spawn Points", spawnController.transform);
        // Rows are x, z pairs. GetLength(0) is 6, giving Spawn Point 1 at (-25, -15) through Spawn
        // Point 6 at (0, -16).
        float[,] at = { { -25, -15 }, { -25, 15 }, { 25, -15 }, { 25, 15 }, { 0, 16 }, { 0, -16 } };
        for (int i = 0; i < at.GetLength(0); i++)
        {
            Make("Spawn Point " + (i + 1), points.transform, at[i, 0], at[i, 1]).AddComponent<SpawnPositionSphere>();
        }
        Make("Music").tag = "UI Music Source";

        GameObject managerObject = Make("Game Manager");
        // The button lambdas below capture this animator and set its triggers, which the
        // controller built further down consumes.
        var animator = managerObject.AddComponent<Animator>();
        var manager = managerObject.AddComponent<GameManager>();
        manager.defaultPrefab = ships[0].gameplayPrefab;
        manager.unlockableShips = ships;
        manager.mutedSnapshot = new AudioMixerSnapshot { name = "Muted" };
        manager.unmutedSnapshot = new AudioMixerSnapshot { name = "Unmuted" };
        manager.leaderboard = ScriptableObject.CreateInstance<LocalLeaderboard>();
        manager.leaderboard.id = LeaderboardId;

        GameObject menuPanel = Make("Main Menu");
        Label("High Score", menuPanel.transform, "000", "MainMenu.HighScore.Text", true);
        // UIButton adds the trigger listener first and ClickOutput second, so Gameplay_Enter is
        // set before ClickOutput runs on each click.
        var clickOutput = UIButton("Play", menuPanel.transform, true, () => animator.SetTrigger("Gameplay_Enter")).gameObject.AddComponent<test>();
        clickOutput.GetComponent<Button>().onClick.AddListener(clickOutput.ClickOutput);
        Button garageButton = UIButton("Garage", menuPanel.transform, true, () => animator.SetTrigger("Garage_Enter"));
        manager.newShipNotification = Label("New Ship", garageButton.transform, "NEW!").gameObject;
        Button muteButton = UIButton("Mute", menuPanel.transform, true);
        var mute = muteButton.gameObject.AddComponent<MuteButtonBehaviour>();
        muteButton.onClick.AddListener(mute.ToggleMute);
        var front = Icon("Mute Icon", muteButton.transform).GetComponent<SpriteRenderer>();
        var back = Icon("Mute Icon Back", muteButton.transform).GetComponent<SpriteRenderer>();
        mute.mutedData = new ButtonSwapData { icon = new Sprite { name = "Sound Off" }, material = new Material { name = "Muted" }, frontRenderer = front, backRenderer = back };
        mute.unmutedData = new ButtonSwapData { icon = new Sprite { name = "Sound On" }, material = new Material { name = "Unmuted" }, frontRenderer = front, backRenderer = back };
        UIButton("Clear Data", menuPanel.transform, true, manager.ClearLocalData);
        UIButton("Quit", menuPanel.transform, true, manager.Quit);

        GameObject garagePanel = Make("Garage Panel");
        // Garage buttons play no sound and get no listener here. Each carries a
        // GarageButtonBehaviour with its ship id and its own NEW! label.
        foreach (UnlockableShipData ship in ships)
        {
            Button button = UIButton(ship.id, garagePanel.transform, false);
            var garage = button.gameObject.AddComponent<GarageButtonBehaviour>();
            garage.shipId = ship.id;
            garage.newShipNotification = Label("New " + ship.id, button.transform, "NEW!").gameObject;
        }
        UIButton("Back", garagePanel.transform, false, () => animator.SetTrigger("Garage_Close"));

        GameObject hud = Make("HUD");
        Label("Score", hud.transform, "000", "Gameplay.Score.Text", true);

        GameObject gameOverPanel = Make("Game Over");
        Label("Final Score", gameOverPanel.transform, "000", "GameOver.Score.Text", true);
        Label("Best Score", gameOverPanel.transform, "000", "GameOver.HighScore.Text", true);
        UIButton("Retry", gameOverPanel.transform, false, () => animator.SetTrigger("Gameplay_Enter"));
        UIButton("Menu", gameOverPanel.transform, false, () => animator.SetTrigger("MainMenu_Enter"));
        // All four panels start inactive. The animator's Enter activates a state's shows list and
        // Finish deactivates the old state's, so a panel is visible only while its state is
        // current.
        foreach (GameObject panel in new[] { menuPanel, garagePanel, hud, gameOverPanel })
        {
            panel.SetActive(false);
        }

        var gameplay = Music<GameplayStateMachineBehaviour>("Gameplay", 4);
        gameplay.tutorialTextPrefab = Host.MakeAsset(Label("Tutorial", null, "Click to turn and fire; the recoil flies the ship.").gameObject);
        var controller = new RuntimeAnimatorController { name = "Game States" };
        // Boot is the first state added, so AddState makes it the controller's default. It belongs
        // to no sub-state machine.
        AnimatorState boot = controller.AddState("Boot", null);
        AnimatorStateMachine menu = controller.AddStateMachine("MainMenu", Music<MainMenuStateMachineBehaviour>("Menu", 2));
        // The first state added to each machine becomes that machine's default, so transitions to
        // menu, play and over land on MainMenu.Open, Gameplay.Open and GameOver.Open. Garage.Open
        // is reached only through its trigger.
        AnimatorState menuOpen = controller.AddState("MainMenu.Open", menu, ScriptableObject.CreateInstance<MainMenuOpenStateBehaviour>());
        AnimatorState garageOpen = controller.AddState("Garage.Open", menu);
        AnimatorState garageClose = controller.AddState("Garage.Close", menu, ScriptableObject.CreateInstance<GarageCloseState>());
        AnimatorStateMachine play = controller.AddStateMachine("Gameplay", gameplay);
        AnimatorState playOpen = controller.AddState("Gameplay.Open", play, ScriptableObject.CreateInstance<GameplayOpenStateBehaviour>());
        AnimatorStateMachine over = controller.AddStateMachine("GameOver", Music<GameOverStateMachineBehaviour>("GameOver", 3));
        AnimatorState overOpen = controller.AddState("GameOver.Open", over, ScriptableObject.CreateInstance<GameOverOpenStateBehaviour>());
        menuOpen.shows = new[] { menuPanel };
        garageOpen.shows = new[] { garagePanel };
        playOpen.shows = new[] { hud };
        overOpen.shows = new[] { gameOverPanel };
        // This transition has no trigger, so the animator leaves Boot as soon as it is reached,
        // with a 0.5 second transition.
        boot.AddTransition(menu, null, 0.5f);
        // AddTransition returns the node, so both transitions go on MainMenu.Open. They are
        // checked in this order, and the first whose trigger is set is taken.
        menuOpen.AddTransition(play, "Gameplay_Enter", 0.25f).AddTransition(garageOpen, "Garage_Enter", 0.25f);
        garageOpen.AddTransition(garageClose, "Garage_Close", 0.25f);
        garageClose.AddTransition(menuOpen, null, 0.25f);
        // A null destination leaves the Gameplay machine, and the animator then checks that
        // machine's own transitions once. GameOver_Enter must already be set when Gameplay_Close
        // fires; otherwise the animator falls back to Boot and on to the main menu.
        playOpen.AddTransition(null, "Gameplay_Close", 0);
        play.AddTransition(over, "GameOver_Enter", 0.25f);
        overOpen.AddTransition(play, "Gameplay_Enter", 0.25f).AddTransition(menu, "MainMenu_Enter", 0.25f);
        // Assigned after every state exists. The animator instantiates their behaviours and enters
        // the default state on its first tick.
        animator.runtimeAnimatorController = controller;
        Host.EndLoad();
    }

    /// <summary>The lobby scene: a matchmaker with two matches, an entry per match, the top panel and the online player.</summary>
    public static void Lobby()
    {
        Host.Reset();
        Host.BeginLoad();
        Arena();
        GameObject bulletObject = Body("Bullet", 0.4f);
        var bullet = bulletObject.AddComponent<SingleBulletBehaviour>();
        Host.MakeAsset(bulletObject);

        GameObject player = Body("Online Player", 1, 1, 1.5f);
        Make("BulletSpawnPosition", player.transform, 0, 1.2f);
        player.AddComponent<SetupLocalPlayer>();
        var online = player.AddComponent<PlayerBehaviourOnline>();
        online.poolObjectPrefab = bullet;
        online.enabled = false;
        Host.MakeAsset(player);

        GameObject managerObject = Make("Lobby Manager");
        var matchMaker = managerObject.AddComponent<NetworkMatch>();
        var lobby = managerObject.AddComponent<LobbyManager>();
        lobby.matchMaker = matchMaker;
        lobby.playerPrefab = player;
        matchMaker.matches.Add(new MatchInfoSnapshot { networkId = (NetworkID)1, name = "Arena One", currentSize = 1, maxSize = 4 });
        matchMaker.matches.Add(new MatchInfoSnapshot { networkId = (NetworkID)2, name = "Deep Space", currentSize = 3, maxSize = 4 });

        GameObject top = Make("Top Panel");
        top.AddComponent<Image>();
        lobby.topPanel = top.AddComponent<LobbyTopPanel>();
        Make("Title", top.transform).AddComponent<Text>().text = "Lobby";
        Make("Status", top.transform).AddComponent<Text>().text = "Pick a match";

        GameObject list = Make("Server List");
        foreach (MatchInfoSnapshot match in matchMaker.matches)
        {
            GameObject entryObject = Make("Entry " + match.name, list.transform);
            entryObject.AddComponent<Image>();
            var entry = entryObject.AddComponent<LobbyServerEntry>();
            entry.serverInfoText = Make("Server Info", entryObject.transform).AddComponent<Text>();
            entry.slotInfo = Make("Slot Info", entryObject.transform).AddComponent<Text>();
            entry.joinButton = Make("Join " + match.name, entryObject.transform).AddComponent<Button>();
            // Populate runs after the entry's text and button fields are set, with the match, the
            // lobby and a fixed colour.
            entry.Populate(match, lobby, new Color(0.2f, 0.2f, 0.3f));
        }
        Host.EndLoad();
    }
}
