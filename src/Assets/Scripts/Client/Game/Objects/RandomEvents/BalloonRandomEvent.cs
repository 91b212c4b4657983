/*
 * A tappable balloon that floats from just below its parent's bottom edge to just above its top,
 * weaving sideways. Awake picks the duration and starting spot and starts two coroutines. MoveY
 * sets the height and keeps the current x, and MoveX moves x, so the two can run together. Tapping
 * it pays out its cash, shows floating money and a burst effect, plays a sound and destroys the
 * balloon. It is also destroyed when the rise ends untapped.
 */
using System.Collections;
using System.Collections.Generic;
using IcyUtils;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class BalloonRandomEvent : PressedDownButton
{
    [SerializeField]
    private GameObject FloatingCash;

    [SerializeField]
    private GameObject spriteExploder;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Image image;

    private RectTransform parent;

    private RectTransform Parent
    {
        // Looks up the parent RectTransform on first use and caches it; Awake already relies on
        // it.
        get
        {
            if (parent == null)
            {
                parent = transform.parent.GetComponent<RectTransform>();
            }
            return parent;
        }
    }

    private float RectWidth
    {
        get { return rectTransform.rect.size.x; }
    }
    private float scaledWidth
    {
        // The distance from the pivot to the left edge; with pivot 0.5 this is half the width.
        get { return RectWidth * rectTransform.pivot.x; }
    }
    private float RectHeight
    {
        get { return rectTransform.rect.size.y; }
    }
    private float scaledHeight
    {
        get { return RectHeight * rectTransform.pivot.y; }
    }

    private Vector2 startPos;
    private float endY
    {
        // One pivot-to-edge height above the parent's top, so the balloon rises out of view.
        get { return Parent.rect.height + scaledHeight; }
    }

    private const float timeTakenMin = 7f;
    private const float timeTakenMax = 15f;
    private float timeTaken;

    private double cash;

    private void Awake()
    {
        // The rise takes 7 to 15 seconds.
        timeTaken = Random.Range(timeTakenMin, timeTakenMax);
        BalloonSetUp();
    }

    private void Update()
    {
        // Pressed comes from the PressedDownButton base class, and is checked every frame.
        if(Pressed)
        {
            OnClick();
        }
    }

    private void OnClick()
    {
        GameObject exploder = Instantiate(spriteExploder, transform);
        // The burst is created at the balloon, then moved to its parent so it outlives the
        // balloon's Destroy below.
        exploder.transform.SetParent(transform.parent);

        FloatingMoney money = Instantiate(FloatingCash, transform).GetComponent<FloatingMoney>();

        PlayerData.Instance.UpdateMoney(cash);
        // The payout goes to PlayerData and to the floating label.
        money.SetMoney(cash);

        money.setPos(money.transform.position);
        // The label is created under the balloon to take its position, then moved up a level so it
        // survives the balloon's destruction.
        money.transform.SetParent(transform.parent);

        SoundController.Instance.PlaySoundOneShot(SoundType.BalloonPop);

        Destroy(gameObject);
    }

    /// <summary>
    /// Called after Awake has started the movement; cash is read only when the balloon is tapped.
    /// </summary>
    public void SetBalloon(Sprite balloon, double _cash)
    {
        image.sprite = balloon;
        cash = _cash;
    }

    private void BalloonSetUp()
    {
        // x is chosen so the balloon starts inside the parent's width, and y starts the balloon
        // one pivot-to-edge height below the bottom.
        startPos = new Vector2(Random.Range(scaledWidth, Parent.rect.width - scaledWidth), -scaledHeight);
        rectTransform.anchoredPosition = startPos;

        StartCoroutine(MoveY());
        StartCoroutine(MoveX());
    }

    private IEnumerator MoveY()
    {
        float t = 0;
        while(t < timeTaken)
        {
            t += Time.deltaTime;
            // Only y is interpolated; x is copied from the current position so MoveX's changes are
            // kept.
            rectTransform.anchoredPosition = Vector2.Lerp(new Vector2(rectTransform.anchoredPosition.x, startPos.y), new Vector2(rectTransform.anchoredPosition.x, endY), Utilities.SmootherStep(t / timeTaken));
            yield return null;
        }
        // A balloon still here when the rise finishes is removed without paying out.
        Destroy(gameObject);
    }

    private IEnumerator MoveX()
    {
        float speed = 250;
        // Starts left or right with equal chance.
        float direction = Random.Range(0, 2) == 0 ? 1 : -1;
        while (true)
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + (direction * speed * Time.deltaTime), rectTransform.anchoredPosition.y);
            // Past either side limit, the direction turns back toward the middle at 250 units per
            // second.
            if(rectTransform.anchoredPosition.x > Parent.rect.size.x - scaledWidth)
            {
                direction = -1;
            }
            else if(rectTransform.anchoredPosition.x < scaledWidth)
            {
                direction = 1;
            }
            yield return null;
        }
    }
}
