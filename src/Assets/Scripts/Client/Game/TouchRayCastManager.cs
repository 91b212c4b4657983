/*
 * Reads a tap only in its first frame: the first touch in the Began phase, or else a left mouse
 * press this frame. The point is converted to world space with the main camera and tested against
 * the target's sprite bounds.
 */
using UnityEngine;

/// <summary>
/// Tells whether this frame's tap landed on a sprite of the tower
/// </summary>
public static class TouchRayCastManager
{
    public static bool HitObject(GameObject target)
    {
        Vector3 screenPoint;
        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            screenPoint = Input.touches[0].position;
        else if (Input.GetMouseButtonDown(0))
            screenPoint = Input.mousePosition;
        else
            return false;

        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPoint);
        Bounds bounds = target.GetComponent<SpriteRenderer>().bounds;
        // Only x and y are compared, so depth is ignored; points on the bounds' edges count as
        // hits.
        return worldPoint.x >= bounds.min.x && worldPoint.x <= bounds.max.x && worldPoint.y >= bounds.min.y && worldPoint.y <= bounds.max.y;
    }
}
