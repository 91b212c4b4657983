/*
 * Sets an orthographic camera's size once at startup, scaling it linearly with the screen's
 * height-to-width ratio.
 */
using UnityEngine;

public class CameraResizer : MonoBehaviour {
    [SerializeField]
    private float width;
    [SerializeField]
    private float height;

    private Camera cam;

    [SerializeField]
    private float aspectRatio = 1f;

    [SerializeField]
    private float min = 1500;
    [SerializeField]
    private float max = 1800;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        ResizeCamera();
    }

    private void ResizeCamera()
    {
        width  = Screen.width;
        height = Screen.height;

        aspectRatio = height / width;

        // Unclamped, so size can fall outside min–max; e.g. 1920×1080 gives ratio 0.5625, t =
        // −0.4375, size 1368.75, while square gives 1500 and 2:1 portrait gives 1800.
        cam.orthographicSize = Mathf.LerpUnclamped(min, max, aspectRatio - 1f);

    }

}
