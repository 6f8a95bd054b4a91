/*
 * Holds a Mode number and a missioncomplete flag, with no behaviour of its own.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public int Mode;
    public bool missioncomplete;
}
