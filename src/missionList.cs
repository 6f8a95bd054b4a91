/*
 * Runs a destroy-all-targets mission frame by frame. It counts the targets still alive and tracks
 * the nearest one for the distance readout. Once none remain, it waits for the player to stay
 * landed for a second. It then saves level progress and a one-to-three star rating, judged by
 * game.time against its value at Awake. Finally it disables the player's combat and HUD
 * components, pauses time and shows the win menu.
 */
using UnityEngine;
using UnityEngine.UI;
public class missionList : MonoBehaviour
{
    public GameObject[] targets;
    bool completed;
    FlightSystem player;
    Text message;
    public GameObject winmenu;

    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.
    //
    // It is also fairly accurate at very low FPS counts (<10).
    // We do this not by simply counting frames per interval, but
    // by accumulating FPS for each frame. This way we end up with 
    // correct overall FPS even if the interval renders something like
    // 5.5 frames.

    public float updateInterval = 0.5f;

    /// <summary>
    /// Seconds accumulated on the ground after all targets are gone; the win sequence starts once
    /// this reaches 1.
    /// </summary>
    private float landedTime;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float fps;
    private string format;
    public bool showFPS = true;
    /// <summary>
    /// totalTargets is fixed at Awake from the array length, while leftTargets is recounted every
    /// frame.
    /// </summary>
    int totalTargets, leftTargets;
    Transform closestTarget;
    float closestDistance;
    Transform airPort;

    Text targetsInfo, distanceInfo;
    GameManager game;
    float startTime;
    public Sprite starSprite;
    void Awake()
    {
        game = (GameManager)FindObjectOfType(typeof(GameManager));
        player = GameObject.Find("Hercules").GetComponent<FlightSystem>();
        message = GameObject.Find("message").GetComponent<Text>();
        totalTargets = targets.Length;
        airPort = GameObject.Find("runway2").transform;
        targetsInfo = GameObject.Find("targets").GetComponent<Text>();
        distanceInfo = GameObject.Find("distance").GetComponent<Text>();
        // This snapshot of game.time is the reference for the star thresholds.
        startTime = game.time;
    }

    // Update is called once per frame
    void Update()
    {

        if (!player.landed)
        {
            message.text = "Destroy enemies!";
        }
        else
        {
            message.text = "Take off";
        }

        // completed starts true each frame, and any surviving target clears it. Destroyed objects
        // compare equal to null, so they drop out of the count. An empty targets array counts as
        // completed at once.
        completed = true;
        leftTargets = 0;
        // 1000000 acts as "nothing found". The readout only updates below 100000, so with no
        // targets left it keeps its last value until the win sequence sets 0.
        closestDistance = 1000000;
        foreach (GameObject target in targets)
        {
            if (target != null)
            {
                // Measured from one unit above the player's pivot.
                float distance = Vector3.Distance(player.transform.position + Vector3.up, target.transform.position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestTarget = target.transform;
                }
                completed = false;
                leftTargets++;
            }
        }
        if (completed)
        {
            message.text = "Enemy destroyed. Land on base!";
            if (player.landed)
            {
                // With landedTime at 0.98 and a 0.03 s frame, it becomes 1.01, and the next landed
                // frame starts the win sequence.
                if (landedTime < 1)
                {
                    landedTime += Time.deltaTime;
                }
                else if (player.gameObject != null)
                {


                    closestDistance = 0;
                    Debug.Log("time landed: " + landedTime);
                    // The win menu's active state guards this block, so progress is saved and the
                    // game paused only once.
                    if (!winmenu.activeSelf)
                    {
                        // Only finishing the highest opened level unlocks another. Selected 3 with
                        // opened 3 gives 3 > 2, so opened becomes 4. Replaying level 1 afterwards
                        // leaves it at 4.
                        if (PlayerPrefs.GetInt("selectedlevel") > PlayerPrefs.GetInt("openedlevel") - 1)
                        {
                            PlayerPrefs.SetInt("openedlevel", PlayerPrefs.GetInt("selectedlevel") + 1);
                        }
                        // With startTime 300, game.time below 30 gives one star, below 90 gives
                        // two, and anything else three. Each branch only raises the saved "level
                        // (n)" rating, never lowers it.
                        if (game.time < startTime * 0.1f)
                        {
                            winmenu.transform.Find("star1").GetComponent<Image>().sprite = starSprite;
                            if (PlayerPrefs.GetInt("level (" + PlayerPrefs.GetInt("selectedlevel") + ")") < 1)
                            {
                                PlayerPrefs.SetInt("level (" + PlayerPrefs.GetInt("selectedlevel") + ")", 1);
                            }

                        }
                        else if (game.time < startTime * 0.3f)
                        {
                            winmenu.transform.Find("star1").GetComponent<Image>().sprite = starSprite;
                            winmenu.transform.Find("star2").GetComponent<Image>().sprite = starSprite;
                            if (PlayerPrefs.GetInt("level (" + PlayerPrefs.GetInt("selectedlevel") + ")") < 2)
                            {
                                PlayerPrefs.SetInt("level (" + PlayerPrefs.GetInt("selectedlevel") + ")", 2);
                            }
                        }
                        else
                        {
                            winmenu.transform.Find("star1").GetComponent<Image>().sprite = starSprite;
                            winmenu.transform.Find("star2").GetComponent<Image>().sprite = starSprite;
                            winmenu.transform.Find("star3").GetComponent<Image>().sprite = starSprite;
                            if (PlayerPrefs.GetInt("level (" + PlayerPrefs.GetInt("selectedlevel") + ")") < 3)
                            {
                                PlayerPrefs.SetInt("level (" + PlayerPrefs.GetInt("selectedlevel") + ")", 3);
                            }
                        }
                        // Each component is checked first so a player lacking one does not throw.
                        if (player.GetComponent<Indicator>())
                            player.GetComponent<Indicator>().enabled = false;
                        if (player.GetComponent<ModernIndicator>())
                            player.GetComponent<ModernIndicator>().enabled = false;
						if (player.GetComponent<WeaponController>())
							player.GetComponent<WeaponController>().enabled = false;
                        if (player.GetComponent<RadarSystem>())
                            player.GetComponent<RadarSystem>().enabled = false;

                        // A time scale of zero freezes scaled time and physics while the win menu
                        // is up.
                        Time.timeScale = 0;
                        GameObject.Find("ads").transform.localScale = new Vector3(1.3f, 1.3f, 1);
                        winmenu.SetActive(true);
                    }




                }                
            }

        }
        // Prefixing string.Empty turns the sum into string concatenation, for example "3 / 5".
        targetsInfo.text = string.Empty + leftTargets + " / " + totalTargets;
        if (closestDistance < 100000)
            distanceInfo.text = string.Empty + (int)closestDistance;
        // Averages per-frame FPS over updateInterval seconds. At 20 fps for 0.5 s, ten frames each
        // add 20, so accum / frames gives 20.00.
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {

            // display two fractional digits (f2 format)
            fps = accum / frames;
            format = string.Format("{0:F2} FPS", fps);

            // timeleft starts at 0, so the very first frame closes an interval at once.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }

    }
}
