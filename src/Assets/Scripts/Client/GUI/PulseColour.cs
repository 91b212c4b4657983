/*
 * Fades a graphic in and out while a button is interactable. OnGUI copies the button's
 * interactable flag into Active and sets the colour from t; a change of Active starts or stops the
 * Pulse coroutine, which bounces t between 0 and 1. Awake must run first, since it captures the
 * target colour and hides the graphic.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using IcyUtils;

public class PulseColour : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private MaskableGraphic graphic;

    [SerializeField]
    private float holdTime = 1f;

    private Color originalColor;
    private Color disabledColor;
    private float t;

    private bool _active;

    public bool Active
    {
        get
        {
            return _active;
        }
        set
        {
            // UpdatePulse runs only when the value changes, so repeated OnGUI calls don't start
            // extra coroutines.
            bool before = _active;
            _active = value;
            if (before != _active)
            {
                UpdatePulse();
            }
        }
    }

    private IEnumerator Pulse()
    {
        t = 0;
        float multi = 1f;
        bool up = true;
        while (true) // We will manually stop this coroutine
        {
            // Each half of the pulse takes holdTime seconds; with holdTime 1, t goes 0 to 1 in one
            // second and back in the next.
            t = Mathf.Clamp01(t + (multi * (Time.deltaTime / holdTime)));
            // Reaching either clamp limit reverses the direction of travel.
            if (t == 0 || t == 1)
            {
                up = !up;
                multi = up ? 1 : -1;
            }

            yield return null;
        }
    }

    void OnGUI()
    {
        Active = button.interactable;

        float clampedT = Utilities.PowerClamp(t, 0.5f);
        // At t 0 the graphic uses disabledColor, which has alpha 0, and at t 1 its original
        // colour.
        graphic.color = Color.Lerp(disabledColor, originalColor, clampedT);
    }

    void UpdatePulse()
    {
        if(Active)
        {
            StartCoroutine(Pulse());
        }
        else
        {
            StopAllCoroutines();
            // Clearing t makes the next OnGUI draw the fully transparent colour.
            t = 0;
        }
    }

    void Awake()
    {
        originalColor = graphic.color;
        // The disabled colour is the original with alpha 0.
        disabledColor = originalColor;
        disabledColor.a = 0;
        graphic.color = disabledColor;
    }

    void Start()
    {

    }

    void OnDisable()
    {
        Active = false;
        graphic.color = Color.white;
    }
}
