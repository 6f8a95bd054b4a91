using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        // The free-order win sets timeScale to 0, which would otherwise freeze deltaTime in every
        // later test.
        Time.timeScale = 1;
    }

    /// <summary>
    /// Each Engine.Frame is 1/60 s by default, so 60 frames make one second of game time.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Counts winmenu stars whose sprite is the same object as starSprite; a null sprite never
    /// matches.
    /// </summary>
    static int StarsWithSprite(missionList mission) =>
        Enumerable.Range(1, 3).Count(s => mission.winmenu.transform.Find("star" + s).GetComponent<Image>().sprite == mission.starSprite);

    [Fact]
    public void FirstRunOpensOnlyLevelOneAndWritesTheDefaults()
    {
        menus menu = Program.MenuScene();
        // On empty PlayerPrefs one frame should write the defaults and lock every button but the
        // first.
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("openedlevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("firststart"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.Equal(5, PlayerPrefs.GetFloat("AccelerationSensitivity"));
        Assert.True(menu.levelButtons[0].GetComponent<Button>().enabled);
        Assert.Equal(Color.white, menu.levelButtons[0].GetComponent<Image>().color);
        foreach (GameObject locked in menu.levelButtons.Skip(1))
        {
            Assert.False(locked.GetComponent<Button>().enabled);
            for (int s = 1; s <= 3; s++)
                Assert.False(locked.transform.Find("star" + s).gameObject.activeSelf);
        }
        // The stub i6parser starts with gameFirstStart true, so false here means the menu cleared
        // it.
        Assert.False(Find<i6parser>("IAS").gameFirstStart);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void AnOpenButtonLightsTheStarsSavedUnderItsName(int stars)
    {
        // With openedlevel 3 the second button is open; with stars = 2, star1 and star2 must be
        // white and star3 not.
        PlayerPrefs.SetInt("openedlevel", 3);
        PlayerPrefs.SetInt("level (2)", stars);
        Transform button = Program.MenuScene().levelButtons[1].transform;
        Engine.Frame();
        Assert.True(button.GetComponent<Button>().enabled);
        for (int s = 1; s <= 3; s++)
            Assert.Equal(s <= stars, button.Find("star" + s).GetComponent<Image>().color == Color.white);
    }

    [Fact]
    public void MenuButtonsSaveTheLevelAndAskForTheirScene()
    {
        menus menu = Program.MenuScene();
        // No frame is needed: PlayerPrefs and the requested scene name change at the call.
        // loadLevel(2) asks for loading2, and nextLevel goes from the saved 2 to 3.
        menu.loadLevel(2);
        Assert.Equal(2, PlayerPrefs.GetInt("selectedlevel"));
        Assert.Equal("loading2", Application.loadedLevelName);
        menu.nextLevel();
        Assert.Equal(3, PlayerPrefs.GetInt("selectedlevel"));
        menu.loadJetSelect();
        Assert.Equal("jetselect", Application.loadedLevelName);
    }

    [Fact]
    public void TheSequentialMissionRevealsEachTargetInTurnAndCompletesAfterLanding()
    {
        PlayerPrefs.SetInt("selectedlevel", 1);
        PlayerPrefs.SetInt("openedlevel", 1);
        missionController mission = Program.LevelScene(false).GetComponent<missionController>();
        GameObject waypoint = mission.targets[0], enemy = mission.targets[1];
        FlightSystem jet = Find<FlightSystem>("Hercules");
        Text message = Find<Text>("message");
        GameUI ui = Find<GameUI>("Canvas");
        Engine.Frame();
        // The first frame is expected to move the jet to the spawnpoint at (0, 0, -500).
        Assert.Equal(mission.transform.Find("spawnpoint").position, jet.transform.position);
        Assert.True(waypoint.activeSelf);
        Assert.False(enemy.activeSelf);
        Assert.False(enemy.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Take off", message.text);
        jet.landed = false;
        Engine.Frame();
        Assert.Equal("Follow waypoints", message.text);
        Object.Destroy(waypoint);
        Frames(2);
        Assert.True(enemy.activeSelf);
        Assert.True(enemy.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Destroy enemy jet", message.text);
        Object.Destroy(enemy);
        Frames(2);
        Assert.Equal("Land on nearest base", message.text);
        jet.landed = true;
        jet.MoveSpeed = 100;
        // After landing from a speed of 100, Mode stays 0 for 290 frames and is 1 by frame 300,
        // about five seconds, by which time the jet has slowed below 5; winning with openedlevel 1
        // opens level 2.
        Frames(290);
        Assert.Equal(0, ui.Mode);
        Frames(10);
        Assert.True(jet.MoveSpeed < 5);
        Assert.Equal(1, ui.Mode);
        Assert.Equal(2, PlayerPrefs.GetInt("openedlevel"));
    }

    [Fact]
    public void ReplayingLevelOneNeverLowersTheOpenedLevel()
    {
        PlayerPrefs.SetInt("selectedlevel", 1);
        PlayerPrefs.SetInt("openedlevel", 3);
        missionController mission = Program.LevelScene(false).GetComponent<missionController>();
        Engine.Frame();
        foreach (GameObject target in mission.targets)
        {
            Object.Destroy(target);
            Frames(2);
        }
        // The jet never moved, so one frame after the last target is expected to give Mode 1, and
        // an openedlevel of 3 must not drop to 2.
        Engine.Frame();
        Assert.Equal(1, Find<GameUI>("Canvas").Mode);
        Assert.Equal(3, PlayerPrefs.GetInt("openedlevel"));
    }

    [Fact]
    public void TheFreeOrderMissionCountsTargetsAndIsWonAfterOneSecondLanded()
    {
        PlayerPrefs.SetInt("selectedlevel", 2);
        PlayerPrefs.SetInt("openedlevel", 2);
        missionList mission = Program.LevelScene(true).GetComponent<missionList>();
        FlightSystem jet = Find<FlightSystem>("Hercules");
        // Read before any frame, so the jet is still at the origin and eye is (0, 1, 0). The first
        // target at (0, 300, 1000) is then about 1043.7 away, shown as 1043; the second at (800,
        // 300, 2000) about 2174.7, shown as 2174.
        Vector3 eye = jet.transform.position + Vector3.up;
        Frames(90);
        Assert.Equal("2 / 2", Find<Text>("targets").text);
        Assert.Equal(((int)Vector3.Distance(eye, mission.targets[0].transform.position)).ToString(), Find<Text>("distance").text);
        Assert.False(mission.winmenu.activeSelf);
        Object.Destroy(mission.targets[0]);
        Frames(2);
        Assert.Equal("1 / 2", Find<Text>("targets").text);
        Assert.Equal(((int)Vector3.Distance(eye, mission.targets[1].transform.position)).ToString(), Find<Text>("distance").text);
        Object.Destroy(mission.targets[1]);
        // The jet has been landed since the start; 30 frames bring the land message but no win,
        // and by 70 frames the win menu shows, time stops and the jet's weapon, radar and
        // indicators are switched off.
        Frames(30);
        Assert.Equal("Enemy destroyed. Land on base!", Find<Text>("message").text);
        Assert.False(mission.winmenu.activeSelf);
        Frames(40);
        Assert.True(mission.winmenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(jet.GetComponent<WeaponController>().enabled);
        Assert.False(jet.GetComponent<RadarSystem>().enabled);
        Assert.False(jet.GetComponent<Indicator>().enabled);
        Assert.False(jet.GetComponent<ModernIndicator>().enabled);
        Assert.Equal(3, PlayerPrefs.GetInt("openedlevel"));
    }

    [Theory]
    [InlineData(20, 0, 1, 1)]
    [InlineData(80, 0, 2, 2)]
    [InlineData(200, 0, 3, 3)]
    [InlineData(20, 2, 1, 2)]
    public void TheStarsFollowTheShareOfTimeLeftAndTheSavedCountOnlyRises(float timeLeft, int savedBefore, int shown, int saved)
    {
        PlayerPrefs.SetInt("selectedlevel", 2);
        PlayerPrefs.SetInt("level (2)", savedBefore);
        missionList mission = Program.LevelScene(true).GetComponent<missionList>();
        Engine.Frame();
        ((GameManager)Object.FindObjectOfType(typeof(GameManager))).time = timeLeft;
        foreach (GameObject target in mission.targets)
            Object.Destroy(target);
        Frames(70);
        Assert.Equal(shown, StarsWithSprite(mission));
        // The last row keeps 2 saved stars though only 1 shows, so a replay never lowers the saved
        // count.
        Assert.Equal(saved, PlayerPrefs.GetInt("level (2)"));
    }

    [Theory]
    [InlineData(0, "Pull back on control stick to control jet")]
    [InlineData(1, "Tilt back device to take off")]
    public void OnLevelOneTheHintsFollowThePlayerAndThenEnd(int acceleration, string controlHint)
    {
        PlayerPrefs.SetInt("selectedlevel", 1);
        // 0 expects the control-stick hint, 1 the hint to tilt the device.
        PlayerPrefs.SetInt("acceleration", acceleration);
        Program.LevelScene(false);
        cockpitControl cockpit = Find<cockpitControl>("Canvas");
        FlightSystem jet = Find<FlightSystem>("Hercules");
        Engine.Frame();
        Text alert = Find<Text>("alert");
        cockpit.engineStarted = true;
        Engine.Frame();
        Assert.Equal("Drag throttle up to max to gain speed", alert.text);
        // 0.1 below maxValue leaves the throttle hint up; only the exact maximum moves on.
        jet.throttle.value = jet.throttle.maxValue - 0.1f;
        Engine.Frame();
        Assert.Equal("Drag throttle up to max to gain speed", alert.text);
        jet.throttle.value = jet.throttle.maxValue;
        Engine.Frame();
        Assert.Equal(controlHint, alert.text);
        jet.landed = false;
        Engine.Frame();
        Assert.Equal("Shift landing gear to raise or lower landing gear", alert.text);
        cockpit.landingState = true;
        Frames(30);
        // 30 frames after the gear is raised, the alert's window, its parent, is expected to be
        // scaled to zero.
        Assert.Equal(new Vector3(0, 0, 0), alert.transform.parent.localScale);
        jet.GetComponent<RadarSystem>().lockTimer = 0;
        Engine.Frame();
        Assert.Equal("Press FIRE button to launch weapons", alert.text);
        // The fire hint is expected to last between 290 and 310 frames, about five seconds, before
        // the alert is gone.
        Frames(290);
        // Uses the Object bool conversion, which turns false once the alert is destroyed.
        Assert.True(alert);
        Frames(20);
        // Find gives null for an object that is destroyed or inactive.
        Assert.Null(GameObject.Find("alert"));
    }

    [Fact]
    public void OffLevelOneNoHintShowsAndBeingLostWarnsUntilCleared()
    {
        PlayerPrefs.SetInt("selectedlevel", 2);
        Program.LevelScene(true);
        tutorial hints = Find<tutorial>("Canvas");
        Find<cockpitControl>("Canvas").engineStarted = true;
        Frames(2);
        Assert.Null(GameObject.Find("alert"));
        hints.lost = true;
        Frames(10);
        Assert.Equal("You are too far from objective. Look at radar!", Find<Text>("alert").text);
        // Clearing lost is expected to remove the warning within one frame.
        hints.lost = false;
        Engine.Frame();
        Assert.Null(GameObject.Find("alert"));
    }

    [Fact]
    public void TheMapLabelsEnemiesAndAirportsAndShowsOnlyLivingActiveOnes()
    {
        PlayerPrefs.SetInt("selectedlevel", 1);
        GameObject enemy = Program.LevelScene(false).GetComponent<missionController>().targets[1];
        GameObject airport = GameObject.Find("runway2");
        mapText map = Find<mapText>("map");
        Frames(2);
        // Reads every map child, the player marker included; Single picks the labels by their
        // linkedObject.
        Transform[] labels = Enumerable.Range(0, map.transform.childCount).Select(map.transform.GetChild).ToArray();
        Transform enemyLabel = labels.Single(l => l.GetComponent<mapTextTitle>().linkedObject == enemy.transform);
        Transform airportLabel = labels.Single(l => l.GetComponent<mapTextTitle>().linkedObject == airport.transform);
        Assert.Equal("target", enemyLabel.GetComponent<Text>().text);
        Assert.True(enemyLabel.GetChild(0).GetComponent<Image>().enabled);
        // Labels are expected 300 above the object they name.
        Assert.Equal(enemy.transform.position + Vector3.up * 300, enemyLabel.position);
        Assert.Equal("runway2", airportLabel.GetComponent<Text>().text);
        Assert.False(airportLabel.GetChild(0).GetComponent<Image>().enabled);
        Assert.Equal(airport.transform.position + Vector3.up * 300, airportLabel.position);
        Color clear = new Color(0, 0, 0, 0);
        // Before refreshMap the labels are clear; refreshMap is expected to whiten only labels of
        // living, active objects, so the still-inactive enemy stays clear.
        Assert.Equal(clear, airportLabel.GetComponent<Text>().color);
        map.refreshMap();
        Assert.Equal(clear, enemyLabel.GetComponent<Text>().color);
        Assert.Equal(Color.white, airportLabel.GetComponent<Text>().color);
        // Activated by the test itself, not by the mission.
        enemy.SetActive(true);
        map.refreshMap();
        Assert.Equal(Color.white, enemyLabel.GetComponent<Text>().color);
        // The label outlives its object, and the destroyed enemy reads as gone at the next
        // refresh.
        Object.Destroy(enemy);
        Engine.Frame();
        map.refreshMap();
        Assert.Equal(clear, enemyLabel.GetComponent<Text>().color);

        Transform jet = GameObject.Find("Hercules").transform;
        jet.position = new Vector3(10, 50, 20);
        jet.rotation = Quaternion.Euler(10, 30, 0);
        map.refreshMap();
        Transform marker = GameObject.Find("player marker").transform;
        // The marker is expected 500 above the jet, with its yaw following the jet's 30 degrees to
        // three decimals.
        Assert.Equal(new Vector3(10, 550, 20), marker.position);
        Assert.Equal(30, marker.eulerAngles.y, 3);
    }

    [Fact]
    public void TheWaypointKeepsThePlayersHeightAboveItsFloorAndGoesWhenReached()
    {
        PlayerPrefs.SetInt("selectedlevel", 1);
        GameObject waypoint = Program.LevelScene(false).GetComponent<missionController>().targets[0];
        Transform jet = GameObject.Find("Hercules").transform;
        Engine.Frame();
        // The waypoint follows the jet's height down to -150 but is expected to stop at -170 when
        // the jet drops to -400.
        jet.position = new Vector3(0, -150, 0);
        Engine.Frame();
        Assert.Equal(-150, waypoint.transform.position.y);
        jet.position = new Vector3(0, -400, 0);
        Engine.Frame();
        Assert.Equal(-170, waypoint.transform.position.y);
        // At z 940 the waypoint survives and at 960 it is destroyed, so its reach ends between
        // those two positions; Assert.False relies on the destroyed flag set when the frame ends.
        jet.position = new Vector3(0, 250, 940);
        Engine.Frame();
        Assert.True(waypoint);
        jet.position = new Vector3(0, 250, 960);
        Engine.Frame();
        Assert.False(waypoint);
    }
}
