/*
 * Records the pointer hold state in isPressed for other scripts to poll; buttonName is stored here
 * but never read by this code.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHandlerMenu : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isPressed;
    public string buttonName = string.Empty; 

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
}
