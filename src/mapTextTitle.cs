/*
 * Keeps one map label in step with its linked object. The player's label follows the player's
 * position and heading, while any other label shows white only while its object is active and is
 * fully transparent otherwise.
 */
using UnityEngine;

using UnityEngine.UI;
public class mapTextTitle : MonoBehaviour
{
    public Transform linkedObject;
    public bool isPlayer;
    private void Start()
    {
        if (isPlayer)
        {
            linkedObject = GameObject.FindGameObjectWithTag("Player").transform;
        }
        else
        {
            // Non-player labels start invisible until a Refresh finds their object active.
            GetComponent<Text>().color = new Color(0, 0, 0, 0);
        }
    }

    public void Refresh()
    {
        if (isPlayer)
        {
            // Only the yaw is copied, so the flat label turns with the player's heading while
            // floating 500 units above.
            transform.rotation = Quaternion.Euler(90, linkedObject.eulerAngles.y, 0);
            transform.position = linkedObject.position + Vector3.up * 500;
            Debug.Log("player rotation: " + linkedObject.rotation);
        }
        else if (linkedObject != null)
        {
            if (linkedObject.gameObject.activeSelf)
              GetComponent<Text>().color = Color.white;
            else
              GetComponent<Text>().color = new Color(0, 0, 0, 0);
        }
        else
        {
            GetComponent<Text>().color = new Color(0, 0, 0, 0);
        }
    }
}
