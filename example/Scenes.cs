using System;
using System.Linq;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as Unity would load them: every object is made under an
/// inactive root with its fields set, then the root is activated. Objects are named after their
/// component, and a field that a scene leaves to its art gets a new object named after the field.
/// </summary>
public static class Scenes
{
    public static void Load (int index)
    {
        if (index == 1) {
            Menu ();
        } else {
            Gameplay ();
        }
    }

    /// <summary>
    /// Scene 1, the menu's store.
    /// </summary>
    public static void Menu ()
    {
        var scene = new GameObject ("Scene");
        scene.SetActive (false);
        Common (scene.transform);
        scene.SetActive (true);
    }

    /// <summary>
    /// Scene 2, the gameplay of SessionManager.currentLevel.
    /// </summary>
    public static void Gameplay ()
    {
        var scene = new GameObject ("Scene");
        scene.SetActive (false);
        Transform root = scene.transform;
        HeaderFooter header = Common (root);
        Add<EnemyManager> (root);
        Add<FPSDisplay> (root).gameObject.AddComponent<Text> ();
        FarSetting far = Add<FarSetting> (root);
        far.cam = far.gameObject.AddComponent<Camera> ();
        far.farAngles = Enumerable.Range (0, SessionManager.totalLevels).Select (i => 300f + 50 * i).ToArray ();

        UIHandler ui = Add<UIHandler> (root);
        Transform hud = New ("gamePlayCanvas", ui.transform).transform;
        ui.gamePlayCanvas = hud.gameObject;
        ui.fpControls = Enumerable.Range (0, 19).Select (i => New ("fpControl" + i, hud)).ToArray ();
        ui.extraControls = Enumerable.Range (0, 2).Select (i => New ("extraControl" + i, hud)).ToArray ();
        ui.tpControls = new GameObject[0];
        ui.resumeText = New ("resumeText", hud);
        ui.resumeText.AddComponent<Text> ();
        Clips (ui.resumeText.AddComponent<Animation> (), "ResumeCountdown");
        ui.warningBar = New ("warningBar", hud);
        Clips (ui.warningBar.AddComponent<Animation> (), "GoWarningBar");
        ui.wallHealthFiller = Add<Image> (New ("wallHealthBar", hud).transform, "wallHealthFiller");
        ui.wavesCountText = Add<Text> (New ("wavesPanel", hud).transform, "wavesCountText");
        ui.dots = New ("dots", hud).transform;
        for (int i = 0; i < 3; i++) {
            New ("dot" + i, ui.dots).SetActive (false);
        }
        Fill (ui, hud);
        foreach (GameObject g in new[] { ui.pauseDialogue, ui.levelFailDialogue, ui.levelCompleteDialogue, ui.resumeText,
            ui.watchVideoToSkipLevelButton, ui.warningBar, ui.headShotBar, ui.bodyShotBar, ui.crossHairScan,
            ui.crossHairTargetImage.gameObject, ui.tutorialCompletionHeading, ui.missionAccomplishedHeading }) {
            g.SetActive (false);
        }

        LevelController level = Add<LevelController> (root);
        level.uiHandler = ui;
        level.headerFooter = header.gameObject;
        level.objectivePanel = header.objectiveText.transform.parent.gameObject;
        level.loadingScreen = UnityEngine.Object.FindObjectsOfType<Loading> (true).First ().gameObject;
        if (SessionManager.isFreeMode) {
            FreeMode free = level.freeMode = Add<FreeMode> (root);
            Transform prefabs = New ("Prefabs", root).transform;
            free.paths = Enumerable.Range (0, 3).Select (i => Path ("Path" + i, root, new Vector3 (-20 + 20 * i, 0, 80), new Vector3 (-10 + 10 * i, 0, 0))).ToArray ();
            free.enemies = new[] { "SoldierBadNPC_A", "SoldierBadNPC_B" }.Select (n => Enemy (n, prefabs, null).transform.parent).ToArray ();
            foreach (Transform prefab in free.enemies) {
                prefab.gameObject.SetActive (false);
            }
            free.maxEnemies = 3;
            free.maxEscapeEnemies = 3;
            free.spawnTimeForNextEnemy = 2;
        } else {
            level.targets = Enumerable.Range (1, SessionManager.EnemyDeathCount ()).Select (i =>
                Enemy ("SoldierBadNPC" + i, root, Path ("Path" + i, root, new Vector3 (10 * i, 0, 60), new Vector3 (10 * i, 0, 20))).transform).ToArray ();
        }
        scene.SetActive (true);
    }

    /// <summary>
    /// What both scenes hold: the sound, the header, the store helper and the loading screen.
    /// </summary>
    static HeaderFooter Common (Transform root)
    {
        Fill (Add<SoundManager> (root));
        HeaderFooter header = Add<HeaderFooter> (root);
        Transform objective = New ("ObjectivePanel", header.transform).transform;
        header.objectiveText = Add<Text> (objective, "objectiveText");
        header.successRewardText = Add<Text> (objective, "successRewardText");
        Fill (header);
        header.settings.SetActive (false);
        header.coinDialog.SetActive (false);
        Fill (Add<PELDERIXAdSdkHelper> (root));
        Add<Loading> (root);
        return header;
    }

    /// <summary>
    /// An enemy under its own root: legacy Animation with a clip per state, health, a path follower,
    /// hit handling, a muzzle flash that its shooting turns off, and the path's events. A big enemy
    /// has 300 health and a health bar.
    /// </summary>
    public static EnemyAI Enemy (string name, Transform parent, PathManager path, bool big = false)
    {
        GameObject enemy = New (name, New (name + "Root", parent).transform);
        EnemyAI ai = enemy.AddComponent<EnemyAI> ();
        ai.animation_ = enemy.AddComponent<Animation> ();
        foreach (EnemyAI.State state in Enum.GetValues (typeof (EnemyAI.State))) {
            if (state != EnemyAI.State.none) {
                Clips (ai.animation_, state.ToString ());
                typeof (EnemyAI).GetField (state + "Prefix").SetValue (ai, state.ToString ());
            }
        }
        ai.currentState = EnemyAI.State.walk;
        ai.walkSpeed = 2;
        ai.runSpeed = 6;
        EnemyHealth health = enemy.AddComponent<EnemyHealth> ();
        health.health = health.totalHealth = big ? 300 : 100;
        health.isEnemyCanvasAttach = big;
        health.healthBarFiller = big ? Add<Image> (enemy.transform, "healthBarFiller") : null;
        enemy.AddComponent<splineMove> ().pathContainer = path;
        enemy.AddComponent<DamageManager> ().isBigEnemy = big;
        MuzzleHandler muzzle = enemy.AddComponent<MuzzleHandler> ();
        muzzle.muzzleFlash = New ("muzzleFlash", enemy.transform);
        enemy.AddComponent<TurnOffComponents> ().shootingComponents = new Behaviour[] { muzzle };
        enemy.AddComponent<SplineMoveEvents> ();
        return ai;
    }

    public static PathManager Path (string name, Transform parent, params Vector3[] points)
    {
        PathManager path = Add<PathManager> (parent, name);
        path.waypoints = points.Select (p => {
            Transform t = New ("Waypoint", path.transform).transform;
            t.position = p;
            return t;
        }).ToArray ();
        return path;
    }

    static void Clips (Animation animation, params string[] names)
    {
        foreach (string n in names) {
            animation.AddClip (new AnimationClip { name = n }, n);
        }
    }

    static GameObject New (string name, Transform parent)
    {
        var g = new GameObject (name);
        g.transform.parent = parent;
        return g;
    }

    static T Add<T> (Transform parent, string name = null) where T : Component
    {
        return New (name ?? typeof (T).Name, parent).AddComponent<T> ();
    }

    /// <summary>
    /// Gives each unset public field a new object named after it (under parent, or the component's
    /// own object), with the component it needs (an Image for a plain object, as a UI panel has);
    /// sprites get a blank placeholder.
    /// </summary>
    static void Fill (Component c, Transform parent = null)
    {
        foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance).Where (f => f.GetValue (c) == null)) {
            if (f.FieldType == typeof (Sprite)) {
                f.SetValue (c, new Sprite { name = f.Name });
            } else if (f.FieldType == typeof (GameObject)) {
                f.SetValue (c, Add<Image> (parent ?? c.transform, f.Name).gameObject);
            } else if (typeof (Component).IsAssignableFrom (f.FieldType)) {
                GameObject g = New (f.Name, parent ?? c.transform);
                f.SetValue (c, f.FieldType == typeof (Transform) ? g.transform : g.AddComponent (f.FieldType));
            }
        }
    }
}
