/*
 * Holds two flags, engineStarted and landingState, with no behaviour; the example sets them as
 * player input.
 */
using UnityEngine;

public class cockpitControl : MonoBehaviour
{
    public bool engineStarted;
    public bool landingState;
}
