/*
 * Tracks whether a UI element is held through pointer down and up events, exposing isPressed for
 * polling and swapping the up and down images to show it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isPressed;
    public GameObject upImage;
    public GameObject downImage;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        upImage.SetActive(false);
        downImage.SetActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
        upImage.SetActive(true);
        downImage.SetActive(false);
    }
}
