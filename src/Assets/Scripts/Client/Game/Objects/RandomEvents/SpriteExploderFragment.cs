/*
 * Animates one fragment as a projectile in UI space: Update moves it by its velocity, applies a
 * downward gravity, and fades the image. Nothing happens until SetSprite enables the image, and
 * SetVelocity supplies the launch speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteExploderFragment : MonoBehaviour
{
    private float t;

    private Vector2 currentVelocity = new Vector2(0, 0);

    [SerializeField]
    private Vector2 initialVelocity;

    [SerializeField]
    private Image img;

    [SerializeField]
    private RectTransform rectTransform;

    private float destroyTime = 0.8f;
    private Vector2 gravity = new Vector2(0, -1981);

    public void SetSprite(Sprite sprite)
    {
        img.sprite = sprite;
        img.enabled = true;

        rectTransform.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));
    }

    public void SetVelocity(Vector2 initial)
    {
        initialVelocity = initial;
        currentVelocity = initialVelocity;
    }

    private void Update()
    {
        if (img.enabled)
        {
            Color newColor = img.color;
            newColor.a = 1 - (t / destroyTime);
            img.color = newColor;

            rectTransform.anchoredPosition += Time.deltaTime * currentVelocity;

            currentVelocity += Time.deltaTime * gravity;

            // The fade clock starts only once the fragment falls faster than 198.1 units/s, so it
            // stays opaque through the rise; about 0.8 s after that it is destroyed.
            if (currentVelocity.y < gravity.y * 0.1f)
            {
                t += Time.deltaTime;
            }
            if (t > destroyTime)
            {
                Destroy(gameObject);
            }
        }
    }

    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
