using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's texts, on the "Canvas"-tagged object.
/// </summary>
public class UIController : MonoBehaviour
{
    public Text hptext, scoretext, missontext, ammotext;
}
