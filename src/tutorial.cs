/*
 * Drives a step-by-step tutorial overlay on level 1. A text window and an arrow pointer are
 * spawned under this object. Each frame a state counter advances when the player finishes the
 * current step, and the pointer moves to the matching control. The steps are engine start, full
 * throttle, takeoff, landing gear, and a fire prompt once the radar lock timer reads zero. Other
 * levels skip the tutorial, but the lost flag still raises a warning whenever no window exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class tutorial : MonoBehaviour
{
    public GameObject window;
    GameObject alert;
    public GameObject arrow;
    GameObject pointer;
    GameObject player;
    /// <summary>
    /// Values 0 to 5 are tutorial steps, and 6 or more means finished.
    /// </summary>
    int state;

    public bool lost;

    void Start()
    {
        //Text
        alert = GameObject.Instantiate(window, transform.position, Quaternion.identity) as GameObject;
        alert.transform.SetParent(transform);
        alert.transform.localScale = Vector2.one;
        //Image
        pointer = GameObject.Instantiate(arrow, transform.position, Quaternion.identity) as GameObject;
        pointer.transform.SetParent(transform);
        // Local positions are in the parent's units.
        pointer.transform.localPosition = new Vector2(105, -432);
        pointer.transform.localRotation = Quaternion.Euler(0, 0, 45);
        pointer.transform.localScale = Vector2.one;

        player = GameObject.FindGameObjectWithTag("Player");

        // Any level other than 1 jumps straight to the finished state and removes both widgets.
        if (PlayerPrefs.GetInt("selectedlevel") != 1)
        {
            state = 6;
            Destroy(alert);
            Destroy(pointer);
        }
        // Runs on every level: devices with fewer than four processor cores drop to the lowest
        // quality level.
        if (SystemInfo.processorCount < 4)
        {
            QualitySettings.SetQualityLevel(0);
       }

    }

    void Update()
    {
        if (player)
        {
            switch (state)
            {
                case 0:
                    if (GetComponent<cockpitControl>().engineStarted)
                    {
                        alert.transform.Find("alert").GetComponent<Text>().text = "Drag throttle up to max to gain speed";
                        alert.transform.localPosition = new Vector2(0, 305);
                        pointer.transform.position = GameObject.Find("throttle").transform.position;
                        pointer.transform.localRotation = Quaternion.Euler(0, 0, 90);
                        state++;
                    }
                    break;
                case 1:
                    // The step advances only when the slider sits exactly at its maximum.
                    if (player.GetComponent<FlightSystem>().throttle.value == player.GetComponent<FlightSystem>().throttle.maxValue)
                    {
                        // "acceleration" 0 selects stick control, and anything else selects tilt.
                        // Parking the pointer at 10000, 10000 puts it far outside the view when
                        // there is nothing to point at.
                        if (PlayerPrefs.GetInt("acceleration") == 0)
                        {
                            alert.transform.Find("alert").GetComponent<Text>().text = "Pull back on control stick to control jet";
                            pointer.transform.position = GameObject.Find("scroll").transform.position;
                            pointer.transform.localRotation = Quaternion.Euler(0, 0, 180);
                        }
                        else
                        {
                            alert.transform.Find("alert").GetComponent<Text>().text = "Tilt back device to take off";
                            pointer.transform.localPosition = new Vector2(10000, 10000);
                        }
                        state++;
                    }
                    break;
                case 2:
                    // The gear hint appears only while airborne, before the gear state is set.
                    if (!player.GetComponent<FlightSystem>().landed)
                    {
                        if (!GetComponent<cockpitControl>().landingState)
                        {
                            alert.transform.Find("alert").GetComponent<Text>().text = "Shift landing gear to raise or lower landing gear";
                            pointer.transform.position = GameObject.Find("landingGear").transform.position;
                        }
                    }
                    // The step ends as soon as landingState turns true, whether airborne or not.
                    if (GetComponent<cockpitControl>().landingState)
                        state++;

                    break;
                case 3:
                    // Scale zero hides the window without destroying it. Because alert stays
                    // non-null, the lost warning cannot appear here, and step 4 can show the
                    // window again.
                    alert.transform.localScale = Vector2.zero;
                    pointer.transform.localPosition = new Vector2(10000, 10000);
                    state++;

                    break;
                case 4:
                    // Waits for the radar's lockTimer to read exactly 0.
                    if (player.GetComponent<RadarSystem>().lockTimer == 0)
                    {
                        alert.transform.localScale = Vector2.one;
                        alert.transform.Find("alert").GetComponent<Text>().text = "Press FIRE button to launch weapons";
                        pointer.transform.position = GameObject.Find("attack").transform.position;

                        // The fire prompt and pointer remove themselves after 5 seconds.
                        Destroy(alert, 5);
                        Destroy(pointer, 5);
                        state++;
                    }
                    break;
                case 5:
                    // This turns true once the delayed Destroy has run, moving state to 6.
                    if (alert == null)
                    {
                        state++;
                    }
                    break;
            }
        }
        // Whenever no window exists and lost is true, a new warning window and an arrow at local
        // 480, 350 are spawned. Since this makes alert non-null, it happens once until they are
        // destroyed again.
        if (alert == null)
        {
            if (lost)
            {
                alert = GameObject.Instantiate(window, transform.position, Quaternion.identity) as GameObject;
                alert.transform.SetParent(transform);

                alert.transform.localPosition = new Vector2(0, 305);
                alert.transform.localScale = Vector2.one;
                alert.transform.Find("alert").GetComponent<Text>().text = "You are too far from objective. Look at radar!";
                //Image
                pointer = GameObject.Instantiate(arrow, transform.position, Quaternion.identity) as GameObject;
                pointer.transform.SetParent(transform);
                pointer.transform.localPosition = new Vector2(480, 350);
                pointer.transform.localRotation = Quaternion.Euler(0, 0, 270);
            }
        }
        else
        {
            // After the tutorial, clearing lost destroys the warning widgets. During steps 0 to 5
            // they are left alone.
            if (!lost)
                if (state > 5)
                {
                    Destroy(alert);
                    Destroy(pointer);
                }
        }

    }
}
