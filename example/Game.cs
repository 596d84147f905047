// The start: does the engine's part for the two scenes. It builds each scene's objects in code, loads the
// Splash scene and turns each line typed on standard input into one event, then runs a frame.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// BuildMenu makes this many map buttons, and BuildLevel this many level groups and spawns, so
    /// both scenes share indexes 1 to 12.
    /// </summary>
    public const int Levels = 12;

    public static void Main()
    {
        Open();
        string line;
        // Reading stops at end of input or when Engine.running turns false, which Application.Quit
        // does.
        while (Engine.running && (line = Console.ReadLine()) != null)
        {
            Send(line);
        }
    }

    public static void Open()
    {
        Engine.scenes = new[] { "Splash", "MainMenu", "GamePlay" };
        Engine.build = Build;
        // LoadLevel only queues index 0, Splash. The Frame(0) call then clears the scene, builds
        // it through Build and runs Awake and Start without advancing time.
        Application.LoadLevel(0);
        Engine.Frame(0);
    }

    public static void Send(string line)
    {
        // Repeated spaces give no empty words. A blank line leaves words empty, so words[0] throws
        // and the catch prints an error.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words[0] == "wait")
            {
                // Each step is one 0.1 s Frame. Rounding the product keeps float error from losing
                // a frame, so wait 2.9 runs 29 frames and wait 0.04 runs none. With timeScale 0,
                // frames still run Update but game time stands still.
                for (int i = 0; i < Math.Round(float.Parse(words[1]) * 10); i++) Engine.Frame(0.1f);
            }
            else if (words[0] == "set") GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2]);
            else if (words[0] == "kill") GameObject.FindGameObjectsWithTag("enemy")[0].SetActive(false);
            else if (words[0] == "show")
            {
                // Only root objects are passed in; Show walks down to the children itself, so each
                // active object is printed once, under its parent.
                foreach (GameObject g in GameObject.scene.Where(g => g.transform.parent == null)) Show(g, "");
                Console.WriteLine("timeScale " + Time.timeScale + ", AudioListener.pause " + AudioListener.pause);
            }
            else
            {
                // Any other line is a call such as MainMenu.TopPanel play: the part before the dot
                // names a component type, the part after it a public method, and the second word
                // is the argument.
                string[] call = words[0].Split('.');
                // Takes the first matching component in creation order. If none matches, First
                // throws and the catch prints an error line.
                Component script = GameObject.scene.SelectMany(g => g.components).First(c => c.GetType().Name == call[0]);
                MethodInfo method = script.GetType().GetMethod(call[1]);
                // Every parameter receives the same second word, converted to its type. A method
                // with no parameters ignores the word, and one with parameters fails when the word
                // is missing.
                object[] args = method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType)).ToArray();
                // DoNotWrapExceptions lets the script's own exception reach the catch, so the
                // printed message is its message and not a reflection wrapper's.
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
        // This frame runs even after an error: it fires due Invoke calls, runs Update and performs
        // any scene load the line queued.
        Engine.Frame(0);
    }

    static void Show(GameObject g, string indent)
    {
        if (!g.activeSelf) return;
        // A zero position is left out; spawn 7, for example, prints at (70, 0, 0).
        string line = indent + g.name + (g.transform.position.Equals(default(Vector3)) ? "" : " at " + g.transform.position);
        foreach (Component c in g.components.Where(c => !(c is MainMenu || c is GamePlayDesign)))
        {
            // Lists each public instance field declared by the component's own type as name=value,
            // then adds off when the component is disabled. The cast requires every listed
            // component to be a Behaviour.
            line += " " + c.GetType().Name + "(" + string.Join(" ", c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(f => f.Name + "=" + f.GetValue(c))) + ")" + (((Behaviour)c).enabled ? "" : " off");
        }
        Console.WriteLine(line);
        foreach (Transform child in g.transform.children) Show(child.gameObject, indent + "  ");
    }

    public static void Build(string scene)
    {
        // Splash builds nothing and only queues MainMenu; Engine.Frame keeps loading while a load
        // is queued, so the menu is built in the same frame. Any other name builds the level.
        if (scene == "Splash") Application.LoadLevel("MainMenu");
        else if (scene == "MainMenu") BuildMenu();
        else BuildLevel();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        // The constructor registers the object in GameObject.scene. Passing active as false hides
        // the object and, through activeInHierarchy, all its children.
        GameObject g = new GameObject(name) { activeSelf = active, tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform);
        return g;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Button MakeButton(string name, GameObject parent)
    {
        // The Image sits on the button's own object because Button.image looks it up there.
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        return button;
    }

    static Sprite[] Sprites(params string[] names)
    {
        // A sprite carries only a name, which is what the tests and the show listing compare.
        return names.Select(n => new Sprite { name = n }).ToArray();
    }

    static void BuildMenu()
    {
        // Only newGamPanel starts active, so the menu opens on that panel.
        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.newGamPanel = Make("newGamPanel");
        menu.LevelPanel = Make("LevelPanel", null, false);
        menu.QuitPanel = Make("QuitPanel", null, false);
        menu.MapPanel = Make("MapPanel", null, false);
        menu.shopPanel = Make("shopPanel", null, false);
        menu.SettingPanel = Make("SettingPanel", null, false);
        menu.loadingPanel = Make("loadingPanel", null, false);
        // The buttons share one container, so the map's child 0 is levels, and that container's
        // child i is the button for level i + 1.
        GameObject map = Make("levels", menu.MapPanel);
        for (int n = 1; n <= Levels; n++) MakeButton("level " + n, map).interactable = false;
        // Two buttons share the name music; menu.music[0] is on newGamPanel and menu.music[1] on
        // SettingPanel.
        menu.music = new[] { MakeButton("music", menu.newGamPanel).gameObject, MakeButton("music", menu.SettingPanel).gameObject };
        menu.musicoN = Sprites("music on", "music on");
        menu.musicoFF = Sprites("music off", "music off");
        menu.AutomAim = Sprites("aim off", "aim on");
        menu.AutoAimButton = MakeButton("autoaim", menu.SettingPanel);
        menu.sensitivity = Add<Slider>("sensitivity", menu.SettingPanel);
        menu.sensitivity.maxValue = 5;
        menu.GoldText = Add<Text>("gold");
        menu.green = new Color(0, 1, 0, 1);
        // The AudioSource object's child 0 is music and its child 1 is click, and the tests read
        // them by index.
        GameObject audio = Make("AudioSource");
        Add<AudioSource>("music", audio);
        Add<AudioSource>("click", audio);
    }

    static void BuildLevel()
    {
        GamePlayDesign game = Add<GamePlayDesign>("GamePlay");
        game.LevelsToEnable = Make("LevelsToEnable");
        for (int n = 1; n <= Levels; n++)
        {
            // Each level group starts inactive, so the kill command finds no enemy in it until the
            // group is enabled. Level n holds n + 2 enemies, so level 7 holds 9.
            GameObject level = Make("level " + n, game.LevelsToEnable, false);
            for (int k = 0; k < n + 2; k++) Make("enemy", level, true, "enemy");
        }
        game.Environments = Make("Environments");
        for (int e = 0; e < 3; e++) Make("environment " + e, game.Environments, false);
        game.MousePad = Make("MousePad");
        game.MousePad.AddComponent<vp_UITouchLook>();
        game.PausePanel = Make("PausePanel", null, false);
        game.LevelFailPanel = Make("LevelFailPanel", null, false);
        game.LevelCompletePanel = Make("LevelCompletePanel", null, false);
        game.slider = Add<Slider>("slider", game.PausePanel);
        game.slider.maxValue = 5;
        game.HUD = new[] { Make("HUD"), Make("controls", null, false) };
        game.enemiesTargetText = Add<Text>("enemies", game.HUD[0]);
        Make("damage", game.HUD[0]);
        Make("ammo", game.HUD[0]);
        // Health is the fourth child of HUD[0], after enemies, damage and ammo, so GetChild(3)
        // reaches it.
        Slider health = Add<Slider>("health", game.HUD[0]);
        health.maxValue = 100;
        game.Knob = Make("Knob", null, false);
        game.Guns = Make("Guns");
        game.player = Make("player", null, false);
        game.player.AddComponent<vp_NGUISimpleHUDMobile>();
        game.player.AddComponent<vp_Respawner>();
        game.PlayerTransformationPosition = Make("spawns");
        // Spawn n lies at x = n * 10, so level 7's spawn is at 70, and spawn n is child n - 1 of
        // spawns.
        for (int n = 1; n <= Levels; n++) Make("spawn " + n, game.PlayerTransformationPosition).transform.position = new Vector3(n * 10, 0, 0);
        // Index 0 of this array and of RewardText is on the fail panel, and index 1 is on the
        // complete panel.
        game.enemyKilledRewardText = new[] { Add<Text>("kills", game.LevelFailPanel), Add<Text>("kills", game.LevelCompletePanel) };
        game.RewardText = new[] { Add<Text>("gold", game.LevelFailPanel), Add<Text>("gold", game.LevelCompletePanel) };
        game.AutoAim = Make("crosshair");
        game.AutoAim.AddComponent<vp_NGUICrosshair>();
        game.AutoAimButton = MakeButton("autoaim", game.PausePanel);
        game.AutomAim = Sprites("aim off", "aim on");
        game.TimerText = Add<Text>("timer", game.LevelFailPanel);
        game.RewardPanel = Make("RewardPanel", game.LevelFailPanel);
        game.rewardButton = Make("rewardButton", game.RewardPanel);
        game.contButton = Make("contButton", game.LevelFailPanel, false);
        // The two SpawnPoint-tagged objects, at z 5 and -5, are the points vp_Respawner picks
        // between at random.
        Make("SpawnPoint", null, true, "SpawnPoint").transform.position = new Vector3(0, 0, 5);
        Make("SpawnPoint", null, true, "SpawnPoint").transform.position = new Vector3(0, 0, -5);
    }
}
