/*
 * Places a map label above every object tagged Enemy or AirPort when the scene starts, parents
 * each label to this object and links it to its source. Later it asks every label tagged maptext
 * to update itself. Enemy labels read "target" and show their child icon, while airport labels
 * show the airport's name.
 */
using UnityEngine;
using UnityEngine.UI;
public class mapText : MonoBehaviour
{
    public GameObject textPrefab;
    private void Start()
    {
        GameObject[] targets = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject target in targets)
        {
            // Each label sits 300 units above its object and is turned 90 degrees about x so it
            // lies flat in the horizontal plane.
            GameObject label = Instantiate(textPrefab, target.transform.position + Vector3.up * 300, Quaternion.Euler(90, 0, 0)) as GameObject;
            label.GetComponent<Text>().text = "target";
            label.transform.GetChild(0).GetComponent<Image>().enabled = true;
            label.transform.SetParent(transform);
            // mapTextTitle.Refresh reads linkedObject to decide whether this label is shown.
            label.GetComponent<mapTextTitle>().linkedObject = target.transform;
        }
        GameObject[] airports = GameObject.FindGameObjectsWithTag("AirPort");
        foreach (GameObject airport in airports)
        {
            GameObject label = Instantiate(textPrefab, airport.transform.position + Vector3.up * 300, Quaternion.Euler(90, 0, 0)) as GameObject;
            label.GetComponent<Text>().text = airport.name;
            label.transform.SetParent(transform);
            label.GetComponent<mapTextTitle>().linkedObject = airport.transform;
        }
        
    }
    public void refreshMap()
    {
        GameObject[] textTags = GameObject.FindGameObjectsWithTag("maptext");
        foreach (GameObject textTag in textTags)
        {
            textTag.GetComponent<mapTextTitle>().Refresh();
        }

    }
}
