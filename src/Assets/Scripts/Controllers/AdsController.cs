using UnityEngine;

// The game's hand-off to the ad service, which is not part of this project: only the flags that the game sets.
public class AdsController : MonoBehaviour
{
    public static bool fail;
    public static bool oldNoAds;
}
