// Stand-in for the aircraft package that the game took from outside: MonoBehaviours with only the
// fields that the scripts use, and no flight model.
using UnityEngine;
using UnityEngine.UI;

public class FlightSystem : MonoBehaviour
{
    public bool landed;
    public float MoveSpeed;
    public Quaternion mainRot;
    public Slider throttle;
}

public class RadarSystem : MonoBehaviour
{
    public float lockTimer;
}

public class WeaponController : MonoBehaviour { }

public class Indicator : MonoBehaviour { }

public class ModernIndicator : MonoBehaviour { }
