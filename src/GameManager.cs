/*
 * Counts the public time value down by each frame's deltaTime, with no lower limit.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public float time;
    void Update()
    {
        time -= Time.deltaTime;
    }
}
