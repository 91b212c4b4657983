/*
 * Repeatedly slides a UI element out from its starting anchored position and back, after a
 * real-time pause each cycle. Awake records the start position, OnEnable restarts the loop from
 * there, and each pass ends by starting a fresh coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using IcyUtils;
using UnityEngine;
using UnityEngine.UI;

public class InOutMovement : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private float waitTime = 7f;
    [SerializeField]
    private float transitionInTime = 3f;
    [SerializeField]
    private float transitionOutTime = 2.2f;

    private Vector3 startPosition;
    private Vector3 endPosition
    {
        get
        {
            // The offset is a fraction of the element's size: with the default MoveByScale (-0.5,
            // 0) and a 200-wide rect, the end lies 100 units left of the start.
            return startPosition + new Vector3(MoveByScale.x * rectTransform.sizeDelta.x, MoveByScale.y * rectTransform.sizeDelta.y);
        }
    }
    public Vector2 MoveByScale = new Vector2(-0.5f, 0);

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startPosition = rectTransform.anchoredPosition;
    }
    void Start ()
    {
		
	}

    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(AnimateMoveInOut());
    }

    IEnumerator AnimateMoveInOut()
    {
        rectTransform.anchoredPosition = startPosition;
        yield return new WaitForSecondsRealtime(waitTime);

        float t = 0;
        while(t < 1)
        {
            // The transition fields act as rates, not durations: t reaches 1 after about 1/2.2 ≈
            // 0.45 scaled seconds here.
            t += Time.deltaTime * transitionOutTime;
            float clampedT = Utilities.SmootherStep(t);

            rectTransform.anchoredPosition = Vector3.Lerp(startPosition, endPosition, clampedT);
            yield return null;
        }

        t = 0;
        while(t < 1)
        {
            t += Time.deltaTime * transitionInTime;
            float clampedT = Utilities.SmootherStep(t);

            rectTransform.anchoredPosition = Vector3.Lerp(endPosition, startPosition, clampedT);
            yield return null;
        }
        StartCoroutine(AnimateMoveInOut());
    }
}
