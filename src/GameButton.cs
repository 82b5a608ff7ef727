/*
 * Holding a press on this UI element keeps the player's if_shoot flag true; releasing it sets the
 * flag false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class GameButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Player player;

    void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        player.if_shoot = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        player.if_shoot = false;
    }
}
