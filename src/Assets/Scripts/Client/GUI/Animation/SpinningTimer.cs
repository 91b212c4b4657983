/*
 * Repeatedly spins the RectTransform through a whole number of turns and then idles. Awake records
 * the starting rotation, OnEnable starts Spin, and each Spin restarts itself after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using IcyUtils;
using UnityEngine;
using UnityEngine.UI;

public class SpinningTimer : MonoBehaviour
{
    [SerializeField]
    private int rotations = 2;
    [SerializeField]
    private float rotationTime = 1.2f;
    [SerializeField]
    private float waitTime = 6f;
    [SerializeField]
    private bool directionChange;

    private float direction
    {
        // True gives +1 and false gives -1, the sign applied to the spin angle.
        get { return directionChange ? 1 : -1; }
    }

    private Vector3 startRotation;
    private RectTransform rectTransform;

    private IEnumerator Spin()
    {
        float t = 0;
        Vector3 startEuler = startRotation;
        // For example, rotations 2 gives an end angle 720 degrees past the start, so the spin ends
        // at the same orientation it began.
        Vector3 endEuler = startRotation + new Vector3(0, 0, direction * 360 * rotations);

        while(t < rotationTime)
        {
            t += Time.deltaTime;
            float scaledT = Utilities.SmootherStep(t / rotationTime);

            // Interpolating Euler angles rather than quaternions keeps the full turns; a
            // quaternion blend between equal orientations would not rotate at all.
            Quaternion rotation = Quaternion.Euler(Vector3.Lerp(startEuler, endEuler, scaledT));
            rectTransform.rotation = rotation;
            yield return null;
        }
        t = 0;
        // The idle wait uses scaled time, so it stretches or pauses with Time.timeScale.
        while (t < waitTime)
        {
            t += Time.deltaTime;
            yield return null;
        }

        StartCoroutine(Spin());
    }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startRotation = rectTransform.rotation.eulerAngles;
    }
    private void OnEnable()
    {
        StartCoroutine(Spin());
    }
}
