/*
 * Each frame, places the cap object at the top-centre of the sprite renderer's world-space bounds.
 */
using UnityEngine;

public class HardCapMover : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sRenderer;

    [SerializeField]
    private GameObject cap;
    void Update ()
    {
        cap.transform.position = sRenderer.bounds.center + new Vector3(0, sRenderer.bounds.extents.y, 0);
	}
}
