using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loops a pulse on the object's local scale: it grows from normal to large, shrinks past normal to
/// small, settles back to normal, then waits and repeats. Enabling restarts the loop, and disabling
/// stops it and restores the normal scale.
/// </summary>
public class ScaleBounce : MonoBehaviour
{
    [SerializeField]
    private Vector3 smallScale = new Vector3(1.2f, 1.2f, 1.2f);
    [SerializeField]
    private Vector3 normalScale = new Vector3(1.5f, 1.5f, 1.5f);
    [SerializeField]
    private Vector3 largeScale = new Vector3(1.7f, 1.7f, 1.7f);

    [SerializeField]
    private float bounceTime = 0.2f;
    [SerializeField]
    private float waitTime = 1f;

    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(bounce());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        transform.localScale = normalScale;
    }

    private IEnumerator bounce()
    {
        float t = 0;
        while(t < bounceTime)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0, bounceTime);
            float tScale = t / bounceTime;

            transform.localScale = Vector3.Lerp(normalScale, largeScale, tScale);
            yield return null;
        }

        // t counts back down from bounceTime, so this lerp runs from large to small over another
        // bounceTime.
        while(t > 0)
        {
            t -= Time.deltaTime;
            t = Mathf.Clamp(t, 0, bounceTime);
            float tScale = t / bounceTime;

            transform.localScale = Vector3.Lerp(smallScale, largeScale, tScale);
            yield return null;
        }
        while(t < bounceTime * 0.5f)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0, bounceTime * 0.5f);
            // Dividing by bounceTime and then by 0.5 maps this half-length phase onto 0..1: with
            // bounceTime 0.2, t = 0.05 gives 0.5.
            float tScale = t / bounceTime / 0.5f;
             
            transform.localScale = Vector3.Lerp(smallScale, normalScale, tScale);
            yield return null;
        }
        yield return new WaitForSecondsRealtime(waitTime);

        StartCoroutine(bounce());
    }
}
