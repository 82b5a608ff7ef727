// Stand-in for the after-image render effect asset: only its switch.
using UnityEngine;

public class AfterImageEffects : MonoBehaviour
{
    public bool _OpenAfterImage;
}
