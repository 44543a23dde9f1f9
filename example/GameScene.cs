/*
 * Builds the whole game scene in code through one entry point, Build, which creates each manager,
 * the ninja, the camera rig, the floor pool, the enemies, the scenery, the effects, audio and
 * light, and every UI panel, then wires their public fields to one another. The small factory
 * methods below Build each make one kind of piece. Apart from the canvas and the pooled enemy
 * clones, every GameObject comes from Go or from Ui, so it is either a plain object or a
 * RectTransform element. The static canvas field is the only shared state: Build sets it first,
 * and Ui puts any element that has no parent under it. Button clicks are wired as lambdas that
 * reach managers through their Instance properties or through captured locals, so they run only
 * later, once the scene exists.
 */
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// GameScene built in code: the host's part of loading the scene, that is every object, component
/// and value the scripts expect to find (what Unity would load from the scene file).
/// Layout along z: the ninja stands at 0 and enemies spawn 20 apart from 40. The crumbling floor
/// (tile marker with the death trigger) starts at -70 and ends the first game's cinematic at -16,
/// where rows of tiles 5 apart lead to the main ground. In play the marker rides 6 ahead of the
/// camera rig, and the rig trails the camera target by 62: the floor crumbles 56 behind the
/// target, a new enemy appears 20 past the target each time it passes the last one, so a quick
/// ninja keeps up to about 76 ahead of the edge (the top third needs 30), and one who stops
/// attacking is caught within seconds.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Root for every UI element built without a parent. Ui reads it, so it must be set before the
    /// first Ui call.
    /// </summary>
    static Transform canvas;

    public static void Build()
    {
        // This has to stay the first step, because every later Label, Panel or Btn with a null
        // parent falls back to this canvas.
        canvas = new GameObject("canvas", typeof(RectTransform)).transform;
        // These three materials are shared. The floor is used by the main ground, by every tile
        // and by SpawnManager.groundMaterial, which swaps its texture. The ninja suit is both the
        // ninja mesh's material and UnlockManager.normalMaterial.
        Material floor = Mat("floor"), steel = Mat("steel"), ninjaSuit = Mat("ninja suit");

        // ---- managers whose methods the buttons call ----
        GameManager gm = Comp<GameManager>("GameManager");
        UIManager ui = Comp<UIManager>("UIManager");
        UnlockManager um = Comp<UnlockManager>("UnlockManager");
        // The remove-ads and restore buttons and the remove-ads offer reach the purchaser through
        // this local, not through an Instance property.
        Purchaser purchaser = Comp<Purchaser>("Purchaser");

        // ---- the ninja ----
        Player player = Comp<Player>("ninja");
        GameObject ninja = player.gameObject;
        // Layer 8 is the bit left out of LightManager.everythingButPlayer further down, so
        // changing the layer here means changing that mask too.
        ninja.layer = 8;
        player.animator = ninja.AddComponent<Animator>();
        Body(ninja);
        player.dashSpeed = 80f;
        player.easeType = Ease.OutQuad;
        player.delayOnTrail = 0.05f;
        player.timeOfTrail = 0.2f;
        // The skinned body is kept in a local because UnlockManager needs it as ninjaMesh to put
        // costumes on the ninja.
        SkinnedMeshRenderer ninjaMesh = Model<SkinnedMeshRenderer>("ninja body", ninja.transform, V(0, 0, 0), ninjaSuit);
        // The two hand transforms also serve as UnlockManager's weapon positions, so costume
        // weapons sit where the swords sit.
        player.leftSwordTransform = Go("left hand", ninja.transform, V(-0.6f, 1.2f, 0.3f)).transform;
        player.rightSwordTransform = Go("right hand", ninja.transform, V(0.6f, 1.2f, 0.3f)).transform;
        // Each sword lies at the origin of its hand, so it moves with the hand transform.
        player.leftSword = Model("sword", player.leftSwordTransform, V(0, 0, 0), steel).gameObject;
        player.rightSword = Model("sword", player.rightSwordTransform, V(0, 0, 0), steel).gameObject;
        gm.player = player;
        gm.extraDressing = Model("welcome banner", null, V(5, 0, 12), Mat("banner cloth")).gameObject;

        // The HUD stays active. Its children carry their own active flags, such as the inactive
        // panels made by Panel.
        Transform hud = Ui("hud", null).transform;
        // The same two ControlsButton objects are also given to TutorialManager and to
        // UIManager.controlButtons, so all three drive one pair of buttons.
        ControlsButton blue = Control("blue button", hud, "tap here or press LeftArrow");
        ControlsButton red = Control("red button", hud, "tap here or press RightArrow");
        player.buttonBlue = blue;
        player.buttonRed = red;
        TopThirdTimer timer = Ui("top third timer", hud).AddComponent<TopThirdTimer>();
        // The timer's uiObject is an inactive panel, so the whole bar stays hidden until something
        // shows it.
        timer.uiObject = Panel("top third", timer.transform);
        Txt(timer.uiObject, "top third");
        timer.fill = Ui("top third fill", timer.uiObject.transform).AddComponent<Image>();
        // The fill starts empty. The tick image is created inactive.
        timer.fill.fillAmount = 0f;
        timer.tick = Ui("top third tick", timer.uiObject.transform, false).AddComponent<Image>();
        player.topThirdTimer = timer;

        // ---- camera ----
        Vector3 gameplayView = V(0, 14, -22);
        CameraFollow cf = Comp<CameraFollow>("camera rig");
        cf.transform.position = gameplayView;
        GameObject cam = Go("main camera", cf.transform, V(0, 0, 0));
        // The camera is pitched 35 degrees down, looking along +z from the rig's height of 14.
        Turn(cam.transform, 35, 0, 0);
        cf.camera = cam.AddComponent<Camera>();
        cf.cameraTransform = cam.transform;
        cf.amplifyColorEffect = cam.AddComponent<AmplifyColorEffect>();
        cf.lut = new Texture("lut");
        cf.colorblindLut = new Texture("colorblind lut");
        cf.amplifyColorEffect.LutTexture = cf.lut;
        // The chained assignment gives cameraTarget and transformToFollow the same transform, so
        // moving one moves the other.
        cf.cameraTarget = cf.transformToFollow = Go("camera target", null, V(0, 0, 40)).transform;
        cf.gamePlayPosition = Go("gameplay view", null, gameplayView).transform;
        // Turn returns the transform it rotates, so it can be nested here. A yaw of 180 makes the
        // cinematic view at z 16 look back toward -z, toward the ninja at 0.
        cf.cinematicPosition = Turn(Go("cinematic view", null, V(0, 6, 16)).transform, 10, 180, 0);
        cf.costumePosition = Go("costume view", null, V(0, 6, -10)).transform;
        // The costume pose is a child of the rig, so it travels with the camera and always sits 14
        // ahead of it and 6 lower.
        cf.endCharacterCostumePosition = Turn(Go("costume pose", cf.transform, V(0, -6, 14)).transform, 0, 180, 0);
        cf.cameraInitialSpeed = 6f;
        cf.cameraMaxSpeed = 14f;
        gm.cameraFollow = cf;

        // ---- crumbling floor ----
        TileManager tm = Comp<TileManager>("TileManager");
        // The main ground is placed at z -66, behind the ninja.
        tm.mainGround = Model("main ground", null, V(0, 0, -66), floor).transform;
        // The marker is a child of TileManager. The death trigger below is a child of the marker,
        // so it moves with the crumbling edge and needs no update of its own.
        tm.tileMarker = Go("tile marker", tm.transform, V(0, 0, -70)).transform;
        gm.deathTrigger = Go("death trigger", tm.tileMarker, V(0, 0, 0)).transform;
        tm.tileMarkerCinematicEndZ = -16f;
        tm.tileMarkerGameplayZ = 6f;
        // gameplayPosition uses the same z, -16, as tileMarkerCinematicEndZ above.
        tm.gameplayPosition = V(0, 0, -16);
        tm.floorRumbleSource = Source("floor rumble", tm.transform, "floor rumble");
        // The rumble source starts silent, with the "floor rumble" clip already set on it by
        // Source.
        tm.floorRumbleSource.volume = 0f;
        // Builds a pool of 12 rows of 4 tiles. Each row is parked at (-1000, -1000, -1000) until
        // TileManager places it. Tile x positions are -9 + 6 * i, which gives -9, -3, 3 and 9.
        for (int r = 0; r < 12; r++)
        {
            TileRow row = Comp<TileRow>("tile row", tm.transform);
            row.transform.position = V(-1000, -1000, -1000);
            row.tiles = new SingleTile[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject tile = Model("tile", row.transform, V(-9 + 6 * i, 0, 0), floor).gameObject;
                // Every tile gets a kinematic, gravity-free Rigidbody from Body, so nothing moves
                // until code changes it.
                Body(tile);
                row.tiles[i] = tile.AddComponent<SingleTile>();
                row.tiles[i].trans = tile.transform;
            }
            row.debris = Comp<ParticleSystem>("debris", row.transform);
            row.dust = Comp<ParticleSystem>("dust", row.transform);
            // Only the pooled rows reach TileManager. The loop creates no other link to them.
            tm.tileRowPool.Add(row);
        }
        gm.tileManager = tm;

        // ---- tutorial ----
        TutorialManager tut = Comp<TutorialManager>("TutorialManager");
        tut.red = red;
        tut.blue = blue;
        // The four instruction labels are created inactive. The blue and red instruction texts
        // start empty and are filled in when the tutorial shows them.
        tut.instructionsLeft = Label("instructions left", hud, "blue", false);
        tut.instructionsLeftGO = tut.instructionsLeft.gameObject;
        tut.instructionsRight = Label("instructions right", hud, "red", false);
        tut.instructionsRightGO = tut.instructionsRight.gameObject;
        tut.blueInstructionsText = Label("blue instructions", hud, "", false);
        tut.blueInstructions = tut.blueInstructionsText.gameObject;
        tut.redInstructionsText = Label("red instructions", hud, "", false);
        tut.redInstructions = tut.redInstructionsText.gameObject;
        tut.hazardInstructions = Label("door instructions", hud, "hit both colors together to smash the door", false).gameObject;
        tut.scaleToFloat = 1.1f;
        gm.tutorialManager = tut;

        // ---- enemies and spawning ----
        SpawnManager sm = Comp<SpawnManager>("SpawnManager");
        // Spawned x positions are bounded by -7 and 7, inside the tile row span of -9 to 9.
        sm.minX = -7f;
        sm.maxX = 7f;
        // Each chained assignment stores one material as both the current and the default, so code
        // that swaps suits still holds the starting ones.
        sm.redSuit = sm.redSuitDefault = Mat("red suit", Color.red);
        sm.blueSuit = sm.blueSuitDefault = Mat("blue suit", Color.blue);
        sm.redSuitColorblind = sm.redSuitColorblindDefault = Mat("red suit striped", Color.red);
        sm.blueSuitColorblind = sm.blueSuitColorblindDefault = Mat("blue suit dotted", Color.blue);
        sm.redLock = Mat("red lock", Color.red);
        sm.blueLock = Mat("blue lock", Color.blue);
        sm.redLockColorblind = Mat("red lock striped", Color.red);
        sm.blueLockColorblind = Mat("blue lock dotted", Color.blue);
        sm.groundMaterial = floor;
        // The floor texture is set on the shared floor material and kept as the default. The dark
        // texture is kept beside it as the alternative.
        sm.groundTextureDefault = floor.mainTexture = new Texture("floor stones");
        sm.groundTextureDark = new Texture("floor stones dark");
        // The normal enemy prefab is built inactive with the blue suit, and its copies inherit
        // that.
        sm.normalHumanEnemy = Enemy("EnemyHuman", "enemy", sm.blueSuit, false);
        // Eight copies of the inactive prefab are made up front for the pool. Like the prefab,
        // they start inactive.
        for (int i = 0; i < 8; i++)
            sm.pooledEnemies.Add(Object.Instantiate(sm.normalHumanEnemy.gameObject).GetComponent<Enemy>());
        sm.environmentalHazard = Door(sm);
        // All five types have equal zMin and zMax of 20, so the gap between spawns has one value.
        // Only the two HazardHeavy types set hazardHeavy.
        sm.spawnTypes = new[] {
            Spawn(SpawnTypeName.Normal, EnemiesMatchButtons.Match, false),
            Spawn(SpawnTypeName.AllEnemiesOnLeft, EnemiesMatchButtons.Mixed, false),
            Spawn(SpawnTypeName.AllEnemiesOnRight, EnemiesMatchButtons.Mixed, false),
            Spawn(SpawnTypeName.AllEnemiesOnLeft_HazardHeavy, EnemiesMatchButtons.Mixed, true),
            Spawn(SpawnTypeName.AllEnemiesOnRight_HazardHeavy, EnemiesMatchButtons.Mixed, true),
        };
        // Each string has ten letters. Order maps B to Blue and any other letter to Red, so
        // "BBRRBBRRBB" gives Blue, Blue, Red, Red, and so on. Only the last order is flagged
        // random, and it uses the same letters as alternate.
        SpawnColorOrder alternate = Order("alternate", sm.transform, "BRBRBRBRBR", false);
        SpawnColorOrder pairs = Order("pairs", sm.transform, "BBRRBBRRBB", false);
        SpawnColorOrder mixed = Order("mixed", sm.transform, "BRRBRBBRRB", false);
        SpawnColorOrder random = Order("random", sm.transform, "BRBRBRBRBR", true);
        // On whole scores the three ranges, 0 to 19, 20 to 59 and 60 to 100000, do not overlap. A
        // score of 25 falls in the second section only. Only the last section takes every value of
        // SpawnTypeName, including the hazard-heavy ones, and it drops the alternate order.
        sm.spawnSections = new[] {
            Section(0, 19, new[] { SpawnTypeName.Normal }, alternate, random),
            Section(20, 59, new[] { SpawnTypeName.Normal, SpawnTypeName.AllEnemiesOnLeft, SpawnTypeName.AllEnemiesOnRight }, alternate, pairs, random),
            Section(60, 100000, (SpawnTypeName[])System.Enum.GetValues(typeof(SpawnTypeName)), pairs, mixed, random),
        };

        // ---- scenery ----
        EnvironmentManager em = Comp<EnvironmentManager>("EnvironmentManager");
        var sets = new List<EnvironmentSet>();
        // One environment set is made per EnvironmentName value. Only Original starts active.
        foreach (EnvironmentName n in System.Enum.GetValues(typeof(EnvironmentName)))
        {
            // The lowercased enum name is used in the object, material and statue names.
            string look = n.ToString().ToLower();
            EnvironmentSet set = Comp<EnvironmentSet>("environment " + look, em.transform);
            set.gameObject.SetActive(n == EnvironmentName.Original);
            set.environmentName = n;
            set.groundPieces = new Ground[3];
            Material land = Mat(look + " landscape");
            for (int i = 0; i < 3; i++)
            {
                // The three ground pieces lie 100 apart, at z 0, 100 and 200, one unit below the
                // floor.
                Ground g = Model("landscape", set.transform, V(0, -1, 100 * i), land).gameObject.AddComponent<Ground>();
                g.frequencyOfRareObjects = 1;
                // Only the middle piece gets a rare statue, at local (14, 0, 20). The other pieces
                // get an empty array rather than null.
                g.rareObjects = i == 1 ? new[] { Rare(look + " statue", g.transform, V(14, 0, 20)) } : new RareObject[0];
                set.groundPieces[i] = g;
            }
            sets.Add(set);
        }
        em.environments = sets.ToArray();

        // The parent rock pile holds an empty mesh and a MeshCombiner. Its three children each
        // hold a four-vertex mesh, at local (0, 0, 0), (2, 0, 1) and (4, 0, 2).
        MeshRenderer rocks = Model("rock pile", null, V(-16, 0, 30), Mat("rock"));
        rocks.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        rocks.gameObject.AddComponent<MeshCombiner>();
        for (int i = 0; i < 3; i++)
            Go("rock", rocks.transform, V(2 * i, 0, i)).AddComponent<MeshFilter>().sharedMesh =
                new Mesh { vertices = new[] { V(0, 0, 0), V(1, 0, 0), V(0, 1, 0), V(0, 0, 1) } };

        // ---- pickups ----
        PickupsManager pm = Comp<PickupsManager>("PickupsManager");
        // scoreThreshold is set to 3.
        pm.scoreThreshold = 3;
        // One coin is made for each attack color, blue and then red.
        pm.pickups = new[] { Coin("blue coin", pm.transform, AttackColor.Blue), Coin("red coin", pm.transform, AttackColor.Red) };
        pm.uiIndicatorObject = Panel("pickup indicator", hud);
        // The chained assignment makes uiIndicatorText and pickupsText the same Text component on
        // the indicator panel.
        pm.uiIndicatorText = pm.pickupsText = Txt(pm.uiIndicatorObject, "");
        pm.uiIndicatorIcon = Ui("pickup icon", pm.uiIndicatorObject.transform).AddComponent<Image>();

        // ---- effects, sound, light ----
        EffectManager fx = Comp<EffectManager>("EffectManager");
        fx.bloodSplatter = Comp<ParticleSystem>("blood splatter", fx.transform);
        fx.parryHit = Comp<ParticleSystem>("parry hit", fx.transform);
        fx.fireworkParent = Go("fireworks", fx.transform, V(0, 0, 0)).transform;
        // Three fireworks are placed at x -4, 0 and 4, at height 8, under one parent.
        fx.fireworks = new Firework[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject f = Go("firework", fx.fireworkParent, V(-4 + 4 * i, 8, 0));
            f.AddComponent<ParticleSystem>();
            fx.fireworks[i] = f.AddComponent<Firework>();
        }
        SlashEffect slash = Comp<SlashEffect>("slash effect", fx.transform);
        // The slash effect starts inactive.
        slash.gameObject.SetActive(false);
        slash.slashTransform = Go("slash", slash.transform, V(0, 2, 0)).transform;
        // The two swipes are mirror images, a roll of -35 degrees for right and +35 for left.
        slash.rightSwipeRotation = V(0, 0, -35);
        slash.leftSwipeRotation = V(0, 0, 35);
        slash.redTexture = new Texture("red slash");
        slash.blueTexture = new Texture("blue slash");
        slash.materialToSwap = Mat("slash");
        fx.slashEffect = slash;

        AudioManager am = Comp<AudioManager>("AudioManager");
        // Only the music source gets a clip here. Source leaves the clip unset for the sfx and
        // voice-over sources because their clip argument is null.
        am.sfxAudioSource = Source("sfx", am.transform, null);
        am.musicAudioSource = Source("music", am.transform, "music");
        am.voiceOverAudioSource = Source("voice over", am.transform, null);
        am.slashSuccessClips = Clips("slash 1", "slash 2", "slash 3");
        am.parryClips = Clips("parry 1", "parry 2");
        am.smashDoorClips = Clips("door smash 1", "door smash 2");
        am.fireworkClips = Clips("firework 1", "firework 2");
        am.enemyImpactClips = Clips("impact 1", "impact 2");
        am.voiceOverGoodClips = Clips("voice: nice", "voice: splendid", "voice: jolly good");
        am.voiceOverBadClips = Clips("voice: oh dear", "voice: blast");
        am.uiButtonOpen = new AudioClip("ui open");
        am.uiButtonClose = new AudioClip("ui close");
        am.newCostumeUnlocked = new AudioClip("costume unlocked");
        am.newHighScore = new AudioClip("new high score");
        am.floorImpact = new AudioClip("floor impact");
        am.gameplayStart = new AudioClip("gameplay start");
        am.gameplayEnd = new AudioClip("gameplay end");
        am.pickup = new AudioClip("pickup");
        am.gameStart = new AudioClip("game start");
        am.uiPopIn = new AudioClip("ui pop in");
        am.introScream = new AudioClip("intro scream");
        // Every per-clip volume starts at 1, full level, through chained assignment.
        am.slashSuccessVolume = am.parryVolume = am.smashDoorVolume = am.fireworkVolume = am.enemyImpactVolume = 1f;
        am.voiceOverGoodVolume = am.voiceOverBadVolume = am.uiButtonOpenVolume = am.uiButtonCloseVolume = 1f;
        am.newCostumeUnlockedVolume = am.newHighScoreVolume = am.floorImpactVolume = am.gameplayStartVolume = 1f;
        am.gameplayEndVolume = am.pickupVolume = am.gameStartVolume = am.uiPopInVolume = am.introScreamVolume = 1f;

        LightManager lm = Comp<LightManager>("LightManager");
        lm.mainLight = Comp<Light>("directional light", lm.transform);
        // The light starts at a rotation of (30, 150, 0). The gameplay rotation of (50, -30, 0) is
        // only stored in mainLightRotationGameplay.
        Turn(lm.mainLight.transform, 30, 150, 0);
        lm.costumeLight = Comp<Light>("costume light", lm.transform);
        lm.costumeLightEnd = Comp<Light>("costume light end", lm.transform);
        lm.costumeLightEnd.gameObject.SetActive(false);
        // A mask of -1 has all 32 bits set. ~(1 << 8) clears bit 8 alone (value -257), which
        // leaves out the ninja's layer 8.
        lm.everything = -1;
        lm.everythingButPlayer = ~(1 << 8);
        lm.gameplaylightColor = new Color(1f, 0.95f, 0.85f);
        lm.mainLightRotationGameplay = V(50, -30, 0);
        // GameManager gets the same transform that LightManager turns.
        gm.directionalLight = lm.mainLight.transform;

        // ---- loading, leaderboards, share ----
        LeaderboardsAndAchievements boards = Comp<LeaderboardsAndAchievements>("LeaderboardsAndAchievements");
        // The loading screen is an active label with LoadingScreen added to the same object.
        boards.loadingScreen = Label("loading screen", null, "loading...").gameObject.AddComponent<LoadingScreen>();

        NativeShare share = Comp<NativeShare>("NativeShare");
        // The cast cannot fail, because Ui always creates its objects with a RectTransform.
        share.uiParent = (RectTransform)Ui("share panel", null, false).transform;
        share.screenshotUIImage = Ui("screenshot", share.uiParent, false).AddComponent<Image>();
        // The click goes through NativeShare.Instance rather than the local share.
        Btn("share", share.uiParent, () => NativeShare.Instance.ShareScreenshotWithText("I cut down a whole row of enemies on a crumbling floor. Can you beat my best?"));

        // ---- start screen ----
        Transform title = Ui("title screen", null).transform;
        UIObject titleObject = Panel("title", title);
        um.gameTitleText = Label("title word", titleObject.transform, "");
        // A local x scale of 0 gives the strike-through no width until something scales it up.
        um.strikeThrough = (RectTransform)Ui("strike through", titleObject.transform, false).transform;
        um.strikeThrough.localScale = V(0, 1, 1);
        um.newTitle = Label("new title", titleObject.transform, "", false);
        Label("title ninja", titleObject.transform, "Ninja");
        ui.bestScoreObject = Panel("best score", title);
        // The best score text starts as "best:0".
        ui.highScoreText = Txt(ui.bestScoreObject, "best:0");
        ui.startScreenObjects = new[] { titleObject, ui.bestScoreObject };
        ui.titleScreenUI = title.gameObject;
        ui.titleObject = titleObject.gameObject;
        // Play passes false to PlayButtonHit.
        ui.playButton = NavButton("play", title, () => UIManager.Instance.PlayButtonHit(false));
        ui.endScoreObject = Panel("end score", title);
        ui.endScoreText = Txt(ui.endScoreObject, "");
        // The ad counter sits under the end score, so it goes when play hides the end score.
        ui.playsUntilAdTextObject = Panel("ad counter", ui.endScoreObject.transform);
        ui.playsUntilAdText = Txt(ui.playsUntilAdTextObject, "");
        // The splash is an inactive CanvasGroup, so it can be faded as a whole.
        ui.splash = Ui("splash", null, false).AddComponent<CanvasGroup>();

        Transform nav = Ui("bottom nav", null).transform;
        // The lambdas for settings and close settings capture this variable rather than its value.
        // It is assigned further down, before any click can happen, so the clicks see the real
        // panel.
        PanelSettings panelSettings = null;
        UIObject settingsButton = NavButton("settings", nav, () => panelSettings.Show(false));
        UIObject boardsButton = NavButton("leaderboards", nav, () => LeaderboardsAndAchievements.Instance.ShowLeaderboards());
        ui.unlocksButton = NavButton("costumes", nav, () => UnlockManager.Instance.ShowUnlocksUI(-1));
        // The NEW marker is a child of the costumes button, so it shows and hides with it.
        um.newUnlockIconToDirectPlayer = new[] { Label("new unlock icon", ui.unlocksButton.transform, "NEW", false).gameObject };
        ui.bottomNav = new[] { settingsButton, boardsButton, ui.unlocksButton };

        // ---- gameplay UI ----
        UIObject score = Panel("score", hud);
        ui.scoreText = Txt(score, "0");
        // The score panel and the pause button are grouped as gameplayObjects. Both are inactive
        // UIObjects at first.
        ui.gameplayObjects = new[] { score, NavButton("pause", hud, () => UIManager.Instance.PauseButtonHit()) };
        ui.skipCinematicButton = NavButton("skip", hud, () => GameManager.Instance.SkipCinematic());
        ui.instructionsCanvasGroup = Ui("instructions", hud).AddComponent<CanvasGroup>();
        Txt(ui.instructionsCanvasGroup, "blue: tap the left half or press LeftArrow / red: tap the right half or press RightArrow");
        ui.controlButtons = new[] { red, blue };
        // The high score indicator is an active WorldCanvasText with an empty Text on the same
        // object.
        ui.highscoreIndicator = Ui("highscore indicator", null).AddComponent<WorldCanvasText>();
        Txt(ui.highscoreIndicator, "");
        ui.nextUnlockUI = Ui("next unlock", null, false).AddComponent<UINextUnlock>();
        // These private fields can only be set through SetPrivate, and their names must match the
        // declared fields exactly. The positions move from x -900 in to -60 and 60 and out to 900,
        // all at y 700.
        SetPrivate(ui.nextUnlockUI, "descriptionText", Label("next unlock text", ui.nextUnlockUI.transform, ""));
        SetPrivate(ui.nextUnlockUI, "startPosition", new Vector2(-900, 700));
        SetPrivate(ui.nextUnlockUI, "middlePositionLeft", new Vector2(-60, 700));
        SetPrivate(ui.nextUnlockUI, "middlePositionRight", new Vector2(60, 700));
        SetPrivate(ui.nextUnlockUI, "endPosition", new Vector2(900, 700));

        PanelPause pause = Ui("pause menu", null, false).AddComponent<PanelPause>();
        // The pause panel's UIObject sits on its own object, so showing it shows the whole menu.
        pause.uiObject = pause.gameObject.AddComponent<UIObject>();
        Label("paused", pause.transform, "paused");
        Btn("resume", pause.transform, () => UIManager.Instance.TogglePause());
        Btn("restart", pause.transform, () => UIManager.Instance.RestartGameFromPause());
        ui.pauseMenu = pause;

        // ---- settings and its panels ----
        ui.settingsMenu = Panel("settings menu", null);
        // PanelSettings goes on the settings menu's own object. The same instance goes to
        // UIManager and to the captured local used by the settings and close buttons.
        panelSettings = ui.panelSettings = ui.settingsMenu.gameObject.AddComponent<PanelSettings>();
        Transform s = ui.settingsMenu.transform;
        Label("settings title", s, "settings");
        ui.audioButton = Btn("mute", s, () => UIManager.Instance.ToggleMute());
        ui.hapticFeedbackButton = Btn("haptics", s, () => UIManager.Instance.ToggleHapticFeedback());
        ui.colorblindButton = Btn("colorblind", s, () => UIManager.Instance.TogglColorblindMode());
        Button fps = Btn("fps", s, () => UIManager.Instance.ToggleFPS());
        ui.fpsButton = fps.gameObject;
        // The fps label is a child of its button and starts as "60 fps".
        ui.fpsText = Label("fps text", fps.transform, "60 fps");
        Btn("credits", s, () => UIManager.Instance.ShowCredits());
        Btn("delete data", s, () => UIManager.Instance.DeleteData());
        Btn("twitter", s, () => UIManager.Instance.GoToTwitter());
        ui.removeAdsButton = Btn("remove ads", s, () => purchaser.BuyRemoveAds());
        ui.removeAdsButtonText = Label("remove ads text", ui.removeAdsButton.transform, "remove ads");
        ui.restorePurchasesButton = Btn("restore", s, () => purchaser.RestorePurchases());
        // The environment label is a child of its button. It starts as "lvl: Original", matching
        // the only environment set that starts active.
        ui.environmentButtonText = Label("environment text", Btn("environment", s, () => UIManager.Instance.OnEnvironmentButton()).transform, "lvl: Original");
        Btn("unlock all", s, () => UIManager.Instance.UnlockAllCostumes());
        Btn("reset", s, () => UIManager.Instance.ResetGame());
        Btn("close settings", s, () => panelSettings.Hide(false));
        ui.twitterUrl = "https://twitter.com/";
        // totalPlaysUntilAd is set to 3.
        ui.totalPlaysUntilAd = 3;
        ui.hapticFeedbackOn = true;
        ui.audioOn = new Sprite("sound on");
        ui.audioOff = new Sprite("sound off");
        ui.colorblindOn = new Sprite("switch on");
        ui.colorblindOff = new Sprite("switch off");

        PanelColorblindChoice choice = Ui("colorblind choice", null, false).AddComponent<PanelColorblindChoice>();
        choice.uiObject = choice.gameObject.AddComponent<UIObject>();
        Label("colorblind question", choice.transform, "choose a colorblind mode");
        // The two colorblind choices pass mode numbers 1 and 2.
        Btn("colorblind 1", choice.transform, () => choice.SelectColorblindMode(1));
        Btn("colorblind 2", choice.transform, () => choice.SelectColorblindMode(2));
        ui.panelColorblindChoice = choice;

        ui.creditsPanel = Panel("credits panel", null);
        Label("credits text", ui.creditsPanel.transform, "game design, code and art by the studio / music and sound licensed");
        Btn("close credits", ui.creditsPanel.transform, () => UIManager.Instance.HideCredits());

        PanelRateApp rate = Ui("rate app", null, false).AddComponent<PanelRateApp>();
        rate.uiObject = rate.gameObject.AddComponent<UIObject>();
        Label("rate question", rate.transform, "enjoying the game? please rate it");
        // Rate and Close are passed as method groups, which convert to UnityAction.
        Btn("rate", rate.transform, rate.Rate);
        Btn("close rate", rate.transform, rate.Close);
        ui.panelRateApp = rate;

        // Unlike the other panels made with Ui(..., false), the offer's object is created active.
        PanelRemoveAds offer = Ui("remove ads offer", null).AddComponent<PanelRemoveAds>();
        offer.uiObject = offer.gameObject.AddComponent<UIObject>();
        // The offer gets the same purchaser that the settings buttons use.
        offer.purchaser = purchaser;
        Label("offer text", offer.transform, "tired of ads? remove them for good");
        Btn("buy", offer.transform, offer.BuyRemoveAds);
        Btn("close offer", offer.transform, offer.Hide);
        ui.panelRemoveAds = offer;
        // The purchase notice is an inactive label kept as a plain GameObject.
        ui.purchaseInProgress = Label("purchase in progress", null, "purchase in progress...", false).gameObject;

        // Awake hides the error message until a tip or error shows it.
        ErrorMessage error = Ui("error message", null).AddComponent<ErrorMessage>();
        error.gameObject.AddComponent<UIObject>();
        error.title = Label("error title", error.transform, "");
        error.body = Label("error body", error.transform, "");
        Btn("close tip", error.transform, () => ErrorMessage.Instance.HideErrorMessage());

        PanelPopupMessage popup = Ui("popup", null).AddComponent<PanelPopupMessage>();
        // The popup's message Text sits on its inner panel, not on the popup object.
        popup.uiObject = Panel("popup message", popup.transform);
        popup.messageText = Txt(popup.uiObject, "");

        // ---- costume screen and costumes ----
        Transform costumes = Ui("costume screen", null).transform;
        UIObject description = Panel("costume description", costumes);
        // The description panel's Image becomes the background whose sprite switches between the
        // locked and unlocked sprites set below.
        um.descriptionBackground = description.gameObject.AddComponent<Image>();
        um.unlockDescriptionText = Label("description", description.transform, "");
        um.newUnlockIconOnDescription = Label("new costume icon", description.transform, "NEW", false).gameObject;
        // The lock icon starts inactive with an empty Image.
        um.lockIcon = Ui("lock icon", description.transform, false);
        um.lockIcon.AddComponent<Image>();
        // Scroll(true) is wired to the left arrow and Scroll(false) to the right.
        UIObject left = NavButton("left", costumes, () => UnlockManager.Instance.Scroll(true));
        UIObject right = NavButton("right", costumes, () => UnlockManager.Instance.Scroll(false));
        UIObject select = NavButton("select", costumes, () => UnlockManager.Instance.Select());
        um.selectButtonText = Label("select text", select.transform, "select");
        UIObject back = NavButton("back", costumes, () => UnlockManager.Instance.Back());
        // One array is shared by UnlockManager.uiObjects and UIManager.unlockObjects.
        um.uiObjects = ui.unlockObjects = new[] { description, left, right, select, back };
        um.arrows = new[] { left, right };
        um.desBackgroundLocked = new Sprite("description locked");
        um.desBackgroundUnlocked = new Sprite("description unlocked");
        um.normalMaterial = ninjaSuit;
        um.ninjaMesh = ninjaMesh;
        // The head and pelvis anchors are children of the ninja, at heights 3.2 and 1.6, so
        // costume hats and pelvis items follow it.
        um.hatPosition = Go("head", ninja.transform, V(0, 3.2f, 0)).transform;
        um.pelvisPosition = Go("pelvis", ninja.transform, V(0, 1.6f, 0)).transform;
        um.weaponLeftPosition = player.leftSwordTransform;
        um.weaponRightPosition = player.rightSwordTransform;
        // The silhouette unlock is built directly, not through Costume, so it has no criteria and
        // a black material.
        um.silhouetteUnlock = new Unlock { unlockName = "???", unlockID = "silhouette", costumeMaterial = Mat("silhouette", Color.black) };

        // Costumes are earned in this order; their parts wait far away under the UnlockManager.
        Vector3 away = V(-1000, -1000, -1000);
        // The statements that follow address costumes by index: 0 Classic, 2 Samurai, 3 Banker, 5
        // Chef, 14 Master. Inserting or reordering entries means updating those indexes.
        Unlock[] u = um.unlocks = new[] {
            Costume("Classic", UnlockCriteriaType.KillsTotal, 0, "the original ninja"),
            Costume("Apprentice", UnlockCriteriaType.KillsTotal, 10, "cut down 10 enemies"),
            Costume("Samurai", UnlockCriteriaType.BlueInOneRun, 5, "cut down 5 blue enemies in one run"),
            Costume("Banker", UnlockCriteriaType.Pickups, 5, "collect 5 coins in one run"),
            Costume("Doorman", UnlockCriteriaType.DoorsTotal, 2, "smash 2 doors"),
            Costume("Chef", UnlockCriteriaType.KillsInOneRun, 20, "cut down 20 enemies in one run"),
            Costume("Sprinter", UnlockCriteriaType.TopThird, 10, "stay in the top third for 10 seconds"),
            Costume("Regular", UnlockCriteriaType.TotalGamesPlayed, 10, "play 10 games"),
            Costume("Cardinal", UnlockCriteriaType.RedTotal, 50, "cut down 50 red enemies"),
            Costume("Marathon", UnlockCriteriaType.GamesPlayedInOneSession, 5, "play 5 games in one session"),
            Costume("Admiral", UnlockCriteriaType.BlueTotal, 100, "cut down 100 blue enemies"),
            Costume("Crimson", UnlockCriteriaType.RedInOneRun, 15, "cut down 15 red enemies in one run"),
            Costume("Locksmith", UnlockCriteriaType.DoorsInOneRun, 2, "smash 2 doors in one run"),
            Costume("Veteran", UnlockCriteriaType.KillsTotal, 500, "cut down 500 enemies"),
            Costume("Master", UnlockCriteriaType.KillsInOneRun, 100, "cut down 100 enemies in one run"),
            Costume("Legend", UnlockCriteriaType.KillsTotal, 1000, "cut down 1000 enemies"),
            Costume("Ghost", UnlockCriteriaType.NotUnlockable, 1, "coming soon"),
        };
        // Classic starts unlocked, and its costume material is cleared after Costume set it.
        u[0].startsUnlocked = u[0].unlocked = true;
        u[0].costumeMaterial = null;
        u[2].hat = Model("samurai helmet", um.transform, away, Mat("lacquer")).gameObject;
        u[2].pelvisItem = Model("obi sash", um.transform, away, Mat("silk")).gameObject;
        u[2].weaponLeft = Model("katana", um.transform, away, Mat("folded steel")).gameObject;
        u[2].weaponRight = Model("katana", um.transform, away, Mat("folded steel")).gameObject;
        u[3].pickupType = PickupType.Coin;
        u[5].enemyRedMaterial = Mat("red egg", Color.red);
        u[5].enemyBlueMatieral = Mat("blue egg", Color.blue);
        // Chef's custom enemy is a second EnemyHuman prefab built with egg splits and the blue egg
        // material.
        u[5].customEnemy = Enemy("EnemyEgg", "egg enemy", u[5].enemyBlueMatieral, true);
        u[5].enemyRedMaterialColorblind = Mat("red egg striped", Color.red);
        u[5].enemyBlueMatieralColorblind = Mat("blue egg dotted", Color.blue);
        // shouldForceOnPlayer is set only for Master.
        u[14].shouldForceOnPlayer = true;
    }

    // ---- pieces of the scene ----

    static ControlsButton Control(string name, Transform parent, string hint)
    {
        // The button, its Image and its hint label share one UI object. The hint label starts
        // inactive.
        GameObject go = Ui(name, parent);
        ControlsButton c = go.AddComponent<ControlsButton>();
        c.image = go.AddComponent<Image>();
        c.text = Label(name + " hint", go.transform, hint, false);
        c.buttonPressed = new Sprite(name + " pressed");
        // The chained assignment makes the not-pressed sprite also the image's starting sprite.
        c.buttonNotPressed = c.image.sprite = new Sprite(name);
        c.buttonPressedColorblind = new Sprite(name + " pressed colorblind");
        c.buttonNotPressedColorblind = new Sprite(name + " colorblind");
        return c;
    }

    /// <summary>An inactive enemy prefab: model with the suit, animator, and its splits.</summary>
    static EnemyHuman Enemy(string name, string body, Material suit, bool egg)
    {
        // The prefab root is created inactive, so clones made from it with Instantiate start
        // inactive as well.
        GameObject go = Go(name, null, V(0, 0, 0), false);
        EnemyHuman e = go.AddComponent<EnemyHuman>();
        e.trans = go.transform;
        // The enemy's own Rigidbody is kinematic and gravity-free, like every body made by Body.
        e.rigidbody = Body(go);
        e.shouldBePooled = true;
        e.walkSpeed = 2f;
        e.dashSpeed = 40f;
        e.dashEaseType = Ease.OutQuad;
        e.attackDistanceThreshold = 8f;
        e.meshToRematerial = Model<SkinnedMeshRenderer>(body, go.transform, V(0, 0, 0), suit);
        e.modelTransform = e.meshToRematerial.transform;
        e.animator = e.meshToRematerial.gameObject.AddComponent<Animator>();
        e.alertIcon = Go("alert icon", go.transform, V(0, 5, 0), false);
        // The high score marker floats 6 above the enemy's origin, one unit above the inactive
        // alert icon.
        e.positionForHighscoreIndicator = Go("highscore marker", go.transform, V(0, 6, 0)).transform;
        // Every split piece's MeshToRematerial is collected in this list. The human enemy ends
        // with four pieces, two per split, and the egg ends with three.
        var pieces = new List<MeshToRematerial>();
        if (egg)
        {
            // The egg uses a single inactive split as defaultSplit and sets neither
            // horizontalSplit nor verticalSplit.
            EnemySplitEgg split = Comp<EnemySplitEgg>("egg split", go.transform);
            split.gameObject.SetActive(false);
            split.splitPieces = new[] {
                EggPiece(Piece("egg shell left", split.transform, V(-0.5f, 1, 0), suit, pieces), SplitPosition.Left),
                EggPiece(Piece("egg shell right", split.transform, V(0.5f, 1, 0), suit, pieces), SplitPosition.Right),
                EggPiece(Piece("egg shell top", split.transform, V(0, 2, 0), suit, pieces), SplitPosition.Left),
            };
            e.defaultSplit = split;
        }
        else
        {
            e.horizontalSplit = HumanSplit("horizontal split", go.transform, SplitType.Horizontal, "enemy top half", "enemy legs", suit, pieces);
            e.verticalSplit = HumanSplit("vertical split", go.transform, SplitType.Vertical, "enemy left half", "enemy right half", suit, pieces);
        }
        e.splitMeshesToMaterial = pieces.ToArray();
        return e;
    }

    /// <summary>
    /// Builds an inactive split of two pieces, each at the split's local origin, with force ranges
    /// from (200, 300, 100) to (400, 500, 300) and a y range of 1 to 3.
    /// </summary>
    static EnemySplitHumanDefault HumanSplit(string name, Transform parent, SplitType type, string leftPiece, string rightPiece, Material suit, List<MeshToRematerial> pieces)
    {
        EnemySplitHumanDefault split = Comp<EnemySplitHumanDefault>(name, parent);
        split.gameObject.SetActive(false);
        split.splitType = type;
        split.forceDirectionMin = V(200, 300, 100);
        split.forceDirectionMax = V(400, 500, 300);
        split.yPosRange = new Vector2(1, 3);
        split.splitPieceLeft = Piece(leftPiece, split.transform, V(0, 0, 0), suit, pieces).transform;
        split.splitPieceRight = Piece(rightPiece, split.transform, V(0, 0, 0), suit, pieces).transform;
        return split;
    }

    /// <summary>
    /// Adds a rendered piece to the given list so its material can later be swapped along with the
    /// others, and returns its kinematic body.
    /// </summary>
    static Rigidbody Piece(string name, Transform parent, Vector3 position, Material suit, List<MeshToRematerial> pieces)
    {
        MeshRenderer piece = Model(name, parent, position, suit);
        pieces.Add(piece.gameObject.AddComponent<MeshToRematerial>());
        return Body(piece.gameObject);
    }

    /// <summary>
    /// Pairs a piece's body with the side it belongs to.
    /// </summary>
    static EggSplitPiece EggPiece(Rigidbody body, SplitPosition side) => new EggSplitPiece { rigidbody = body, splitPosition = side };

    /// <summary>The door hazard: broken by both colours at once; its locks swap to colorblind materials.</summary>
    static EnemyEnvironmental Door(SpawnManager sm)
    {
        // The door root starts inactive like the enemy prefabs. Its frame, both doors and
        // materialToFade share one wood material.
        GameObject go = Go("EnemyEnvironmental", null, V(0, 0, 0), false);
        EnemyEnvironmental d = go.AddComponent<EnemyEnvironmental>();
        d.trans = go.transform;
        d.attackColor = AttackColor.Both;
        d.doorEaseType = Ease.OutBack;
        Material wood = Mat("door wood");
        d.materialToFade = new[] { wood };
        d.modelTransform = Model("door frame", go.transform, V(0, 0, 0), wood).transform;
        // The doors sit at x -2.5 and 2.5, each turned 180 degrees around y. The blue lock is on
        // the left and the red lock on the right, both 0.5 toward -z at height 2.
        d.leftDoor = Turn(Model("left door", go.transform, V(-2.5f, 0, 0), wood).transform, 0, 180, 0);
        d.rightDoor = Turn(Model("right door", go.transform, V(2.5f, 0, 0), wood).transform, 0, 180, 0);
        d.leftLockRigidbody = Lock("blue lock", go.transform, V(-0.6f, 2, -0.5f), sm.blueLock, sm.blueLockColorblind);
        d.rightLockRigidbody = Lock("red lock", go.transform, V(0.6f, 2, -0.5f), sm.redLock, sm.redLockColorblind);
        d.splatPosition = Go("splat position", go.transform, V(0, 2, -1)).transform;
        d.positionForHighscoreIndicator = Go("highscore marker", go.transform, V(0, 8, 0)).transform;
        return d;
    }

    /// <summary>
    /// Makes a lock that holds both materials through ColorblindMesh, turned 180 degrees to match
    /// the doors, and returns its body.
    /// </summary>
    static Rigidbody Lock(string name, Transform parent, Vector3 position, Material normal, Material colorblind)
    {
        MeshRenderer r = Model(name, parent, position, normal);
        Turn(r.transform, 0, 180, 0);
        ColorblindMesh c = r.gameObject.AddComponent<ColorblindMesh>();
        c.materialNormal = normal;
        c.materColorblind = colorblind;
        // Only a normal material whose name begins with "blue" turns on shouldChangeOutline, so
        // the blue lock sets it and the red lock does not.
        c.shouldChangeOutline = normal.name.StartsWith("blue");
        return Body(r.gameObject);
    }

    /// <summary>
    /// A coin is parked at (-1000, -1000, -1000) until placed. Its colorblind material copies the
    /// normal material's color.
    /// </summary>
    static Pickup Coin(string name, Transform parent, AttackColor color)
    {
        Pickup p = Comp<Pickup>(name + " pickup", parent);
        p.transform.position = V(-1000, -1000, -1000);
        p.trans = p.transform;
        // Any color other than Red gets a blue material.
        Material normal = Mat(name, color == AttackColor.Red ? Color.red : Color.blue);
        MeshRenderer model = Model(name, p.transform, V(0, 1, 0), normal);
        ColorblindMesh c = model.gameObject.AddComponent<ColorblindMesh>();
        c.materialNormal = normal;
        c.materColorblind = Mat(name + " marked", normal.color);
        p.modelTrans = model.transform;
        p.pickupType = PickupType.Coin;
        p.pickupSpawnChance = 30;
        p.icon = new Sprite("coin icon");
        p.attackColor = color;
        return p;
    }

    /// <summary>
    /// The rare object keeps the statue's shared material and its own transform.
    /// </summary>
    static RareObject Rare(string name, Transform parent, Vector3 position)
    {
        MeshRenderer r = Model(name, parent, position, Mat(name));
        RareObject rare = r.gameObject.AddComponent<RareObject>();
        rare.material = r.sharedMaterial;
        rare.trans = r.transform;
        return rare;
    }

    /// <summary>
    /// unlockID is the lowercased name, so "Classic" becomes "classic". showProgress is true for
    /// any criteria type whose name contains "Total", which includes TotalGamesPlayed and
    /// KillsTotal, and for GamesPlayedInOneSession. For KillsInOneRun it is false.
    /// </summary>
    static Unlock Costume(string name, UnlockCriteriaType type, int count, string description) => new Unlock {
        unlockName = name, unlockID = name.ToLower(), unlockDescription = description,
        unlockCriteriaType = type, unlockCriteriaCount = count, costumeMaterial = Mat(name.ToLower() + " suit"),
        showProgress = type.ToString().Contains("Total") || type == UnlockCriteriaType.GamesPlayedInOneSession,
    };

    /// <summary>
    /// Every spawn type gets equal zMin and zMax of 20.
    /// </summary>
    static SpawnType Spawn(SpawnTypeName name, EnemiesMatchButtons match, bool hazardHeavy) =>
        new SpawnType { name = name, zMin = 20f, zMax = 20f, enemiesMatchButtons = match, hazardHeavy = hazardHeavy };

    /// <summary>
    /// The range is stored as a Vector2 of (from, to). The orders parameter takes any number of
    /// color orders.
    /// </summary>
    static SpawnSection Section(float from, float to, SpawnTypeName[] types, params SpawnColorOrder[] orders) =>
        new SpawnSection { scoreRange = new Vector2(from, to), spawnTypes = types, spawnOrders = orders };

    /// <summary>A colour order of ten spawns written as B and R.</summary>
    static SpawnColorOrder Order(string name, Transform parent, string colors, bool random)
    {
        // The array length follows the string, so a longer string gives a longer order.
        SpawnColorOrder o = Comp<SpawnColorOrder>("color order " + name, parent);
        o.random = random;
        o.colorOrder = new AttackColor[colors.Length];
        for (int i = 0; i < colors.Length; i++) o.colorOrder[i] = colors[i] == 'B' ? AttackColor.Blue : AttackColor.Red;
        return o;
    }

    static AudioSource Source(string name, Transform parent, string clip)
    {
        AudioSource a = Comp<AudioSource>(name, parent);
        // A null clip name leaves the source without a clip.
        if (clip != null) a.clip = new AudioClip(clip);
        return a;
    }

    static AudioClip[] Clips(params string[] names)
    {
        // Returns one clip per name, in the order given.
        var clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip(names[i]);
        return clips;
    }

    // ---- helpers ----

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    static Material Mat(string name) => new Material(name);
    /// <summary>
    /// This overload also sets the material's color.
    /// </summary>
    static Material Mat(string name, Color color) => new Material(name) { color = color };

    static GameObject Go(string name, Transform parent, Vector3 localPosition, bool active = true)
    {
        var go = new GameObject(name);
        // Unity's implicit bool conversion treats a null parent as false, so a null parent leaves
        // the object at the scene root. Passing false to SetParent keeps the local values, so the
        // localPosition set next is relative to the parent.
        if (parent) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        // Setting the active flag last means that an object meant to be inactive, such as a prefab
        // root, starts that way.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Always adds T to a new active object at local origin. Non-UI components go under the given
    /// parent or the scene root, not under the canvas.
    /// </summary>
    static T Comp<T>(string name, Transform parent = null) where T : Component => Go(name, parent, V(0, 0, 0)).AddComponent<T>();

    /// <summary>
    /// Returns the same transform so the call can be nested in an assignment.
    /// </summary>
    static Transform Turn(Transform t, float x, float y, float z)
    {
        t.localRotation = Quaternion.Euler(x, y, z);
        return t;
    }

    static Rigidbody Body(GameObject go)
    {
        // Kinematic with gravity off, so physics moves these bodies only when code turns that off
        // or moves them itself.
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        return rb;
    }

    static MeshRenderer Model(string name, Transform parent, Vector3 localPosition, Material material) =>
        Model<MeshRenderer>(name, parent, localPosition, material);

    /// <summary>
    /// Works for any renderer type. Callers use MeshRenderer through the overload above and
    /// SkinnedMeshRenderer for the ninja and enemy bodies.
    /// </summary>
    static T Model<T>(string name, Transform parent, Vector3 localPosition, Material material) where T : Renderer
    {
        T r = Go(name, parent, localPosition).AddComponent<T>();
        r.sharedMaterial = material;
        return r;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // A missing parent falls back to the shared canvas, so Build must set canvas before this
        // runs.
        go.transform.SetParent(parent ? parent : canvas, false);
        go.SetActive(active);
        return go;
    }

    static Text Txt(Component on, string text)
    {
        // Adds the Text to the component's own GameObject, not to a new child.
        Text t = on.gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Creates a new UI object and puts a Text on it. Passing false makes a hidden label.
    /// </summary>
    static Text Label(string name, Transform parent, string text, bool active = true) => Txt(Ui(name, parent, active).transform, text);

    /// <summary>An inactive UI element that shows and hides itself.</summary>
    static UIObject Panel(string name, Transform parent) => Ui(name, parent, false).AddComponent<UIObject>();

    /// <summary>
    /// Adds an Image so the button has a graphic, then wires the click as the button's onClick
    /// listener.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction click, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    /// <summary>A button that is also a UIObject, inactive until the UI shows it.</summary>
    static UIObject NavButton(string name, Transform parent, UnityAction click) =>
        Btn(name, parent, click, false).gameObject.AddComponent<UIObject>();

    /// <summary>Sets a [SerializeField] private field, as the scene file would.</summary>
    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
