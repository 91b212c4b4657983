/*
 * Bobs a UI element up and down. A coroutine started on enable advances a sine wave, and
 * LateUpdate applies it as an offset around a stored base height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VerticalOscillator : MonoBehaviour
{
    [SerializeField]
    private float OscillationSize = 2f;
    [SerializeField]
    private float speed = 1f;

    private RectTransform rectTransform;

    private float oscillation = 0;
    private float originalPos = 0;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetOriginalVerticalPosition(float pos)
    {
        originalPos = pos;
    }

    private void OnEnable()
    {
        StartCoroutine(Oscillate());
    }

    IEnumerator Oscillate()
    {
        float t = 0;

        while (gameObject.activeInHierarchy)
        {
            // Phase grows by speed radians per second, so with speed 1 one full cycle takes about
            // 6.28 seconds.
            t += (Time.deltaTime * speed);
            oscillation = Mathf.Sin(t);
            yield return null;
        }
    }

    private void LateUpdate()
    {
        
        var pos = rectTransform.anchoredPosition;
        // Sine stays within -1 to 1, so a size of 2 keeps the element between base minus 2 and
        // base plus 2.
        pos.y = originalPos + (oscillation * OscillationSize);
        rectTransform.anchoredPosition = pos;

    }
}
