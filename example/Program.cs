// The start: plays the engine's part. It builds in code the objects that the scripts look up, adds
// the real scripts of src/ to them, runs frames through the engine stand-in's loop and plays the
// game as its player does, printing each HUD text when it changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Grey that MenuScene gives every button and star before any script runs; PrintLevels counts a
    /// star as lit only when its colour is exactly white, so any other colour reads as unlit.
    /// </summary>
    static readonly Color unlit = new Color(0.3f, 0.3f, 0.3f, 1);
    /// <summary>
    /// Last text printed for each HUD name, so Play prints a line only when a text changes; a HUD
    /// object that is missing is stored as null, which makes its next appearance print again.
    /// </summary>
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main()
    {
        Console.WriteLine("== level select");
        menus menu = MenuScene();
        // One frame runs the menu's Awake and Start before PrintLevels reads the buttons.
        Play(1);
        PrintLevels(menu);
        Step("presses level 1");
        menu.loadLevel(1);
        // A scene request only raises a flag; this frame then ends in Engine.Clear, which unloads
        // every menu object, so the level built next is the only scene left for Find and tag
        // lookups.
        Play(1);
        Console.WriteLine("scene asked for: " + Application.loadedLevelName);

        Console.WriteLine("== level 1: sequential mission");
        GameObject mission = LevelScene(false);
        cockpitControl cockpit = GameObject.Find("Canvas").GetComponent<cockpitControl>();
        FlightSystem jet = GameObject.Find("Hercules").GetComponent<FlightSystem>();
        Play(1);
        Step("starts the engine");
        cockpit.engineStarted = true;
        Play(1);
        Step("pushes the throttle to its maximum");
        // The level 1 hints in the tests move on only at exactly maxValue; 0.1 below keeps the
        // throttle hint up.
        jet.throttle.value = jet.throttle.maxValue;
        Play(1);
        Step("takes off");
        jet.landed = false;
        jet.MoveSpeed = 100;
        Play(1);
        Step("raises the gear");
        cockpit.landingState = true;
        Play(1);
        Step("flies to the waypoint");
        // Stands the jet 40 above and 20 short of the waypoint. Two frames, because an object
        // removed during a frame is only destroyed when Engine.Frame ends, so scripts that react
        // to its loss can do so only in the next frame.
        jet.transform.position = GameObject.FindGameObjectWithTag("waypoint").transform.position + new Vector3(0, 40, -20);
        Play(2);
        Step("opens the map");
        GameObject.Find("map").GetComponent<mapText>().refreshMap();
        // The player marker is tagged maptext too but has no Text, so the check skips it; a label
        // whose colour is anything but white counts as hidden.
        foreach (GameObject label in GameObject.FindGameObjectsWithTag("maptext"))
            if (label.GetComponent<Text>())
                Console.WriteLine("map label " + label.GetComponent<Text>().text + (label.GetComponent<Text>().color == Color.white ? ": shown" : ": hidden"));
        Step("locks the enemy and destroys it");
        // LevelScene starts lockTimer at 1; the tests take zero as a lock, which brings up the
        // fire hint on level 1.
        jet.GetComponent<RadarSystem>().lockTimer = 0;
        Play(1);
        // Tag lookups skip inactive objects, so this finds the enemy only once it has been
        // revealed; before that it gets null and Destroy does nothing.
        Object.Destroy(GameObject.FindGameObjectWithTag("Enemy"));
        Play(2);
        Step("lands");
        jet.landed = true;
        GameUI ui = GameObject.Find("Canvas").GetComponent<GameUI>();
        // In the tests completion comes between 290 and 300 frames after landing from a speed of
        // 100; the 1000-frame cap in PlayUntil ends the wait if the flag never sets.
        PlayUntil(() => ui.missioncomplete);
        Console.WriteLine("mission complete: GameUI.Mode " + ui.Mode + ", openedlevel " + PlayerPrefs.GetInt("openedlevel"));

        Step("presses next level");
        // nextLevel raises selectedlevel by one and asks for a scene, so the next frame clears
        // this level.
        mission.GetComponent<missionController>().winmenu.GetComponent<menus>().nextLevel();
        Play(1);
        Console.WriteLine("== level " + PlayerPrefs.GetInt("selectedlevel") + ": free-order mission");
        mission = LevelScene(true);
        jet = GameObject.Find("Hercules").GetComponent<FlightSystem>();
        missionList list = mission.GetComponent<missionList>();
        Play(1);
        Step("takes off");
        jet.landed = false;
        Play(1);
        foreach (GameObject enemy in list.targets)
        {
            Step("destroys " + enemy.name);
            Object.Destroy(enemy);
            Play(2);
        }
        Step("lands and stays landed");
        jet.landed = true;
        // The tests expect the win menu between 30 and 70 frames after the last target goes with
        // the jet landed, and timeScale set to 0 then, which this program leaves in place, so
        // every later frame has a deltaTime of zero.
        PlayUntil(() => list.winmenu.activeSelf);
        int stars = 0;
        // A star counts when its sprite is the same object as starSprite; an unset sprite is null
        // and never matches.
        for (int s = 1; s <= 3; s++)
            if (list.winmenu.transform.Find("star" + s).GetComponent<Image>().sprite == list.starSprite)
                stars++;
        Console.WriteLine("win menu: " + stars + " stars");

        Step("presses back to the jet select");
        list.winmenu.GetComponent<menus>().loadJetSelect();
        Play(1);
        Console.WriteLine("scene asked for: " + Application.loadedLevelName);
        Console.WriteLine("== level select");
        // PlayerPrefs is a static store that Engine.Clear leaves alone, so this menu sees the
        // opened level and the stars saved during the two missions.
        menu = MenuScene();
        Play(1);
        PrintLevels(menu);
    }

    /// <summary>
    /// Three buttons named level (1) to level (3), each with three star children; the tests save a
    /// level's stars in PlayerPrefs under the button's name.
    /// </summary>
    public static menus MenuScene()
    {
        Make("IAS").AddComponent<i6parser>();
        Make("analytics").AddComponent<GoogleAnalytics>();
        menus menu = Make("menu").AddComponent<menus>();
        menu.levelButtons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject button = Make("level (" + (i + 1) + ")");
            button.AddComponent<Button>();
            button.AddComponent<Image>().color = unlit;
            for (int s = 1; s <= 3; s++)
                Make("star" + s, button.transform).AddComponent<Image>().color = unlit;
            menu.levelButtons[i] = button;
        }
        return menu;
    }

    /// <summary>
    /// Builds a level: a sequential mission (a waypoint, then an enemy with a child) or a
    /// free-order one (two enemies). Prefabs sit under an inactive holder, as assets would.
    /// </summary>
    public static GameObject LevelScene(bool freeOrder)
    {
        // As children of an inactive object, the prefabs never run in Engine.Frame and are skipped
        // by Find and tag searches; Instantiate clones get no parent and keep their own
        // activeSelf, so they come out live.
        GameObject prefabs = Make("prefabs");
        prefabs.SetActive(false);
        GameObject window = Make("window", prefabs.transform);
        Make("alert", window.transform).AddComponent<Text>();
        // The map's text prefab: a Text, a mapTextTitle and an icon child that starts disabled,
        // which the tests expect enabled on enemy labels only.
        GameObject label = Make("label", prefabs.transform, "maptext");
        label.AddComponent<Text>();
        label.AddComponent<mapTextTitle>();
        Make("icon", label.transform).AddComponent<Image>().enabled = false;

        GameObject canvas = Make("Canvas");
        canvas.AddComponent<cockpitControl>();
        canvas.AddComponent<GameUI>();
        tutorial hints = canvas.AddComponent<tutorial>();
        hints.window = window;
        hints.arrow = Make("arrow", prefabs.transform);
        // Play polls these names each frame; it also polls alert, which lives only inside clones
        // of the window prefab.
        foreach (string hud in new[] { "message", "fps", "targets", "distance" })
            Make(hud, canvas.transform).AddComponent<Text>();
        Slider throttle = Make("throttle", canvas.transform).AddComponent<Slider>();
        Make("scroll", canvas.transform);
        Make("landingGear", canvas.transform);
        Make("attack", canvas.transform);
        Make("ads", canvas.transform);
        GameObject winmenu = Make("winmenu", canvas.transform);
        // An empty array rather than null, since this menus has no level buttons to set up.
        winmenu.AddComponent<menus>().levelButtons = new GameObject[0];
        for (int s = 1; s <= 3; s++)
            Make("star" + s, winmenu.transform).AddComponent<Image>();
        winmenu.SetActive(false);
        Make("IAS").AddComponent<i6parser>();

        GameObject player = Make("Hercules", null, "Player");
        FlightSystem flight = player.AddComponent<FlightSystem>();
        flight.throttle = throttle;
        flight.landed = true;
        // Starts with no lock; the example and the tests set it to zero to signal one.
        player.AddComponent<RadarSystem>().lockTimer = 1;
        player.AddComponent<WeaponController>();
        player.AddComponent<Indicator>();
        player.AddComponent<ModernIndicator>();
        // 300 is the full time the tests measure stars against: 20, 80 and 200 seconds left give
        // one, two and three stars.
        Make("GameManager").AddComponent<GameManager>().time = 300;
        // The tests expect the map to label an AirPort object with its own name.
        Make("runway2", null, "AirPort");
        GameObject map = Make("map");
        map.AddComponent<mapText>().textPrefab = label;
        Make("player marker", map.transform, "maptext").AddComponent<mapTextTitle>().isPlayer = true;

        GameObject mission = Make("mission");
        // The tests expect the jet moved here on the first frame of the sequential mission.
        Make("spawnpoint", mission.transform).transform.position = new Vector3(0, 0, -500);
        if (freeOrder)
        {
            missionList list = mission.AddComponent<missionList>();
            list.targets = new[] { Make("enemy jet 1", null, "Enemy"), Make("enemy jet 2", null, "Enemy") };
            list.targets[0].transform.position = new Vector3(0, 300, 1000);
            list.targets[1].transform.position = new Vector3(800, 300, 2000);
            list.winmenu = winmenu;
            list.starSprite = new Sprite();
        }
        else
        {
            missionController controller = mission.AddComponent<missionController>();
            GameObject waypoint = Make("waypoint", null, "waypoint");
            waypoint.AddComponent<wayPoint>();
            waypoint.transform.position = new Vector3(0, 100, 1000);
            GameObject enemy = Make("enemy jet", null, "Enemy");
            enemy.transform.position = new Vector3(0, 300, 3000);
            Make("escort", enemy.transform);
            // The tests expect the enemy and its escort child hidden until the waypoint is
            // destroyed.
            controller.targets = new[] { waypoint, enemy };
            controller.winmenu = winmenu;
        }
        return mission;
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        // worldPositionStays is true here, so a new child keeps world position zero: the escort
        // made under the enemy at (0, 300, 3000) gets a localPosition of (0, -300, -3000).
        made.transform.SetParent(parent);
        return made;
    }

    static void Step(string what)
    {
        Console.WriteLine("> the player " + what);
    }

    static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            foreach (string hud in new[] { "message", "targets", "distance", "fps", "alert" })
            {
                // Find skips inactive objects, so the alert inside the prefab holder is never
                // found; a missing or destroyed object gives null.
                GameObject found = GameObject.Find(hud);
                string text = found ? found.GetComponent<Text>().text : null;
                if (text != null && (!shown.TryGetValue(hud, out string old) || old != text))
                    Console.WriteLine(hud + ": " + text);
                shown[hud] = text;
            }
        }
    }

    static void PlayUntil(Func<bool> done)
    {
        // done is checked before each frame, so a condition that is already true plays nothing;
        // 1000 frames is the cap.
        for (int i = 0; i < 1000 && !done(); i++)
            Play(1);
    }

    static void PrintLevels(menus menu)
    {
        foreach (GameObject button in menu.levelButtons)
        {
            int lit = 0;
            for (int s = 1; s <= 3; s++)
            {
                Transform star = button.transform.Find("star" + s);
                // A star is lit only if it is active and white; the tests expect every star of a
                // locked button to be inactive.
                if (star.gameObject.activeSelf && star.GetComponent<Image>().color == Color.white)
                    lit++;
            }
            Console.WriteLine(button.name + ": " + (button.GetComponent<Button>().enabled ? "open" : "locked") + ", " + lit + " stars");
        }
    }
}
