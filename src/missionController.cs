using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Sequential mission. Only targets[index] is active, and destroying it (it becomes null) reveals
/// the next one with all its children.
/// </summary>
public class missionController : MonoBehaviour
{
    public GameObject[] targets;
    int index;
    Text message;
    FlightSystem player;
    bool completed;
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

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float fps;
    private string format;
    public bool showFPS = true;
    private Text fpsText;
    cockpitControl engineButton;

    void Awake()
    {
        message = GameObject.Find("message").GetComponent<Text>();
        fpsText = GameObject.Find("fps").GetComponent<Text>();
        engineButton = GameObject.Find("Canvas").GetComponent<cockpitControl>();
    }
    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<FlightSystem>();
        player.mainRot = transform.Find("spawnpoint").rotation;
        player.transform.position = transform.Find("spawnpoint").position;
        // Starts at 1, so target 0 stays active. The others, and their children, stay hidden until
        // their turn.
        for (int i = 1; i < targets.Length; i++)
        {
            if (targets[i].transform.childCount > 0)
            {
                for (int j = 0; j < targets[i].transform.childCount; j++)
                {
                    targets[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
            targets[i].SetActive(false);
        }
        index = 0;

    }

    // Update is called once per frame
    void Update()
    {
        // Moves forward at most one target per frame. Once index passes the last entry, the
        // mission is complete.
        if (index < targets.Length)
            if (targets[index] == null)
            {
                index++;
                if (index < targets.Length)
                {
                    targets[index].SetActive(true);
                    if (targets[index].transform.childCount > 0)
                    {
                        for (int j = 0; j < targets[index].transform.childCount; j++)
                        {
                            targets[index].transform.GetChild(j).gameObject.SetActive(true);
                        }
                    }
                }
                else
                    completed = true;
            }

        if (!player.landed)
        {
            if (!completed)
            {
                if (index < targets.Length)
                {
                    // Entries tagged "waypoint" show the follow hint. Any other entry is named as
                    // the thing to destroy.
                    if (targets[index].tag == "waypoint")
                    {
                        message.text = "Follow waypoints";
                    }
                    else
                    {
                        message.text = "Destroy " + targets[index].name;
                    }
                }
            }
            else
            {
                message.text = "Land on nearest base";

            }
        }
        else
        {
            if (!completed)
            {
                message.text = "Take off";
            }
            else
            {

                // After landing with the mission done, the engine is forced off every frame. Speed
                // then drops by 1% per frame, so 100 falls below 5 after about 298 frames, which
                // depends on frame rate.
                engineButton.engineStarted = false;
                if (!engineButton.engineStarted)
                {
                    player.MoveSpeed *= 0.99f;
                }

                // The missioncomplete flag makes the unlock and the mode switch run only once.
                if (player.MoveSpeed < 5 && !GameObject.Find("Canvas").GetComponent<GameUI>().missioncomplete)
                {
                    // The next level is unlocked only when the selected level is at least
                    // openedlevel. For example, selected 3 with opened 3 gives 4, while replaying
                    // level 1 never lowers it.
                    if (PlayerPrefs.GetInt("selectedlevel") > PlayerPrefs.GetInt("openedlevel") - 1)
                    {
                        PlayerPrefs.SetInt("openedlevel", PlayerPrefs.GetInt("selectedlevel") + 1);
                    }
                    GameObject.Find("Canvas").GetComponent<GameUI>().missioncomplete = true;
                    GameObject.Find("Canvas").GetComponent<GameUI>().Mode = 1;
                }

            }

        }

        timeleft -= Time.deltaTime;
        // Each frame adds its own frame rate, scaled by timeScale, so an interval with a
        // fractional number of frames still averages correctly.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {

            // display two fractional digits (f2 format)
            fps = accum / frames;
            format = string.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }

        // timeleft starts at 0, so the first frame already fills format before it is shown.
        fpsText.text = format;
       
    }
}
