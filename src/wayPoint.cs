/*
 * Holds a waypoint marker at the player's altitude, but no lower than -170, turned to face the
 * player. The marker removes itself once the player comes within 50 units.
 */
using UnityEngine;

public class wayPoint : MonoBehaviour
{

    Transform player;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;

    }

    void Update()
    {

        if (player)
        {
            transform.position = new Vector3(transform.position.x, player.position.y, transform.position.z);
            transform.LookAt(player.position);
            if (transform.position.y < -170)
                transform.position = new Vector3(transform.position.x, -170, transform.position.z);
            // The distance is taken after the height match, so it is mostly horizontal.
            if (Vector3.Distance(transform.position, player.position) < 50)
            {
                Destroy(gameObject);
            }
        }
    }
}
