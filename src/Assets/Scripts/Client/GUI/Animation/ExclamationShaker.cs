/*
 * Wobbles the object about its z axis in a repeating cycle: Shake resets the rotation, pauses,
 * swings with a size that ramps up and back down, then starts itself again. Update advances the
 * shared phase sineVal, which Shake reads as a sine each frame. OnEnable and Enable restart the
 * cycle, while Disable only clears a flag read after the pause.
 */
using System.Collections;
using System.Collections.Generic;
using IcyUtils;
using UnityEngine;
using UnityEngine.UI;

public class ExclamationShaker : MonoBehaviour
{
    [SerializeField]
    private float rotationSize;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private float shakeTime = 1f;
    [SerializeField]
    private float waitTime = 2f;
    private float sineVal;

    private RectTransform rectTransform;

    private bool shakeEnabled = true;
    private Vector3 originalRotation = Vector3.zero;

    private IEnumerator Shake()
    {
        transform.rotation = Quaternion.identity;
        // The pause runs in real time and ignores Time.timeScale, but the swing below advances
        // with scaled Time.deltaTime.
        yield return new WaitForSecondsRealtime(waitTime);
        // A cycle already past this check finishes its swing; a disabled one ends here without
        // scheduling another.
        if (!shakeEnabled) yield break;

        float t = 0;
        bool accomplished = false;
        // t climbs to shakeTime, then accomplished flips and t counts back to 0, so with shakeTime
        // 1 one swing lasts about two seconds.
        while(!accomplished || t > 0)
        {
            t += (accomplished ? -1 : 1) * Time.deltaTime;
            if (t > shakeTime)
            {
                t = Mathf.Clamp(t, 0, shakeTime);
                accomplished = true;
            }

            // Mathf.Lerp clamps, which keeps modT within 0 to 1.
            float modT = Mathf.Lerp(0, 1, t / shakeTime);
            float angle = Mathf.Sin(sineVal) * Utilities.SmootherStep(0, rotationSize, modT);
            transform.rotation = Quaternion.Euler(0, 0, angle);
            yield return null;
        }
        StartCoroutine(Shake());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    private void OnEnable()
    {
        // Resets the phase so each enable starts its sine at 0.
        sineVal = 0;
        StopAllCoroutines();
        StartCoroutine(Shake());
    }
    private void Update()
    {
        sineVal += Time.deltaTime * rotationSpeed;
    }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void Disable()
    {
        if (!shakeEnabled) return;
        shakeEnabled = false;
    }
    public void Enable()
    {
        if (shakeEnabled) return;
        shakeEnabled = true;
        StopAllCoroutines();
        StartCoroutine(Shake());
    }
}
