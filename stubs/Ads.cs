// Stand-in for the ad service that the game took from outside: no ads are shown, each call only
// writes a line naming itself.
using UnityEngine;

public class i6parser : MonoBehaviour
{
    public bool gameFirstStart = true;
}

public class IAS_Manager
{
    public static IAS_Manager Instance { get; } = new IAS_Manager();
    public void ResetMainBanners() { Debug.Log("IAS_Manager.ResetMainBanners"); }
    public void ResetBackscreenBanners() { Debug.Log("IAS_Manager.ResetBackscreenBanners"); }
}
