/*
 * Places a UI element at a random point inside its parent's rect. Awake must run first, computing
 * the allowed area once from the parent's width fractions xMin and xMax, inset by half the
 * element's own size so it stays fully inside.
 */
using UnityEngine;

public class BuildAnimationScript : MonoBehaviour {
    RectTransform parent;
    RectTransform rectTransform;

	private Vector2 min;
	private Vector2 max;

    [SerializeField]
    private float xMin;
    [SerializeField]
    private float xMax;

    private void Awake() {
        parent = transform.parent.GetComponent<RectTransform>();
        rectTransform = GetComponent<RectTransform>();

        float w = (parent.rect.max - parent.rect.min).x;
		min = parent.rect.min + (new Vector2(w * xMin, 0)) + new Vector2(rectTransform.rect.width / 2f, rectTransform.rect.height / 2f);
        // xMax is a fraction of parent width; 0.8 trims the right 20% before the inset.
        max = parent.rect.max - (new Vector2(w * (1 - xMax), 0))- new Vector2(rectTransform.rect.width / 2f, rectTransform.rect.height /2f);
    }

    public void RandomPosition() {
        float x = Random.Range(0f, 1f);
        float y = Random.Range(0f, 1f);

        // x and y are uniform in 0 to 1, so every point between min and max is equally likely.
        rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(min.x, max.x, x), Mathf.Lerp(min.y, max.y, y));
    }

    void Update() {

    }

    public void PrintOnEvent() {
        Debug.Log("triggering animation script print");
    }
}
