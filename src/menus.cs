/*
 * Builds the level-select screen from saved progress and starts the chosen level. Awake unlocks
 * buttons up to the saved "openedlevel", lights each level's earned stars and writes first-run
 * defaults. The load methods store the choice in "selectedlevel" before loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class menus : MonoBehaviour
{
    public GameObject[] levelButtons;
    void Awake()
    {
        int openLevel = PlayerPrefs.GetInt("openedlevel");
        // GetInt returns 0 for a key never stored, so a fresh install treats level 1 as opened.
        if (openLevel == 0)
        {
            PlayerPrefs.SetInt("openedlevel", 1);
            openLevel = 1;
        }
        for (int i = 0; i < levelButtons.Length; i++)
        {
            // Button i stands for level i+1. With openLevel 3, buttons 0 to 2 are unlocked, and
            // button 3 onward is disabled with its stars hidden.
            if (openLevel < (i + 1))
            {
                levelButtons[i].GetComponent<Button>().enabled = false;
                levelButtons[i].transform.Find("star1").gameObject.SetActive(false);
                levelButtons[i].transform.Find("star2").gameObject.SetActive(false);
                levelButtons[i].transform.Find("star3").gameObject.SetActive(false);
            }
            else
            {
                levelButtons[i].GetComponent<Image>().color = Color.white;
                // The star count is read under the button's own name, so that name must match the
                // key the mission script writes, such as "level (2)". Values outside 1 to 3 leave
                // the stars unchanged.
                switch (PlayerPrefs.GetInt(levelButtons[i].name))
                {
                    case 1:
                        levelButtons[i].transform.Find("star1").GetComponent<Image>().color = Color.white;
                        break;
                    case 2:
                        levelButtons[i].transform.Find("star1").GetComponent<Image>().color = Color.white;
                        levelButtons[i].transform.Find("star2").GetComponent<Image>().color = Color.white;
                        break;
                    case 3:
                        levelButtons[i].transform.Find("star1").GetComponent<Image>().color = Color.white;
                        levelButtons[i].transform.Find("star2").GetComponent<Image>().color = Color.white;
                        levelButtons[i].transform.Find("star3").GetComponent<Image>().color = Color.white;
                        break;

                }
            }
        }
        // The firststart flag makes the defaults (sound on, acceleration sensitivity 5) get
        // written only once.
        if (PlayerPrefs.GetInt("firststart") == 0)
        {
            PlayerPrefs.SetInt("firststart", 1);
            PlayerPrefs.SetInt("sound", 1);
            PlayerPrefs.SetFloat("AccelerationSensitivity", 5);

        }
        // Needs an object named IAS carrying an i6parser component, or this line throws.
        GameObject.Find("IAS").GetComponent<i6parser>().gameFirstStart = false;
    }
    public void loadLevel(int number)
    {
        PlayerPrefs.SetInt("selectedlevel", number);
        Application.LoadLevel("loading2");
        IAS_Manager.Instance.ResetMainBanners();
        IAS_Manager.Instance.ResetBackscreenBanners();
        if (GoogleAnalytics.Instance)
        {
            GoogleAnalytics.Instance.LogScreen("Level " + number + " selected");
        }


    }
    public void nextLevel()
    {
        // Advances selectedlevel by one and reloads the scene that is currently loaded.
        PlayerPrefs.SetInt("selectedlevel", PlayerPrefs.GetInt("selectedlevel") + 1);
        Application.LoadLevel(Application.loadedLevel);
        IAS_Manager.Instance.ResetMainBanners();
        IAS_Manager.Instance.ResetBackscreenBanners();
    }
    public void loadJetSelect()
    {
        Application.LoadLevel("jetselect");
        IAS_Manager.Instance.ResetMainBanners();
        IAS_Manager.Instance.ResetBackscreenBanners();
    }
}
