/*
 * Wraps a required Button and tracks pointer events so callers can poll whether it is being held
 * down. Pointer down/up and enter/exit set two flags, and Pressed combines them with the button's
 * interactable state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class PressedDownButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    private Button _button;

    public Button button
    {
        get
        {
            // Looked up on first use and cached for later calls.
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }
            return _button;
        }
    }

    public UnityEvent onClick
    {
        get
        {
            return button.onClick;
        }
    }

    public bool interactable
    {
        get
        {
            return button.interactable;
        }
        set
        {
            button.interactable = value;
        }
    }

    private bool pressedDown;
    private bool hoverOver;

    public bool Hover
    {
        get { return hoverOver; }
    }

    public bool Pressed
    {
        get
        {
            // Dragging off the button while holding reads as not pressed until the pointer
            // re-enters, and releasing clears it until the next press.
            return pressedDown && hoverOver && button.interactable;
        }
    }

    void Awake()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressedDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressedDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hoverOver = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hoverOver = true;
    }
}
