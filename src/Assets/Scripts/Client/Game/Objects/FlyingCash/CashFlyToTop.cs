/*
 * Sends a burst of sprites flying from the spawner toward the top of the screen. CashFlyToTop
 * creates CashFlyObject children at short intervals and waits until every child has destroyed
 * itself. It then optionally shows a profit popup and destroys itself. Cash bursts start from
 * Start when IsCash is set. Gem bursts start only through StartSpawningGems. Each child reads
 * IsCash to choose its target and whether it flashes the money display on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using IcyUtils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves one sprite from where it spawned to a target near the top, swinging sideways on the way,
/// and destroys itself when done.
/// </summary>
public class CashFlyObject : MonoBehaviour
{
    private float t;
    private float speed;
    private float divertLength;

    private Image image;
    private RectTransform rectTransform;

    private Vector2 startPos;
    private Vector2 endPos;

    private Sprite sprite;

    private bool isCash;

    /// <summary>
    /// Must be called right after the object is placed, since it records the current
    /// anchoredPosition as the start.
    /// </summary>
    public void SetSprite(Sprite _sprite, bool _isCash)
    {
        isCash = _isCash;
        sprite = _sprite;
        image.sprite = sprite;
        image.enabled = true;

        startPos = rectTransform.anchoredPosition;
        // The target comes from the rect of the spawner's parent, two levels up from this object.
        RectTransform parent = rectTransform.parent.parent.GetComponent<RectTransform>();

        endPos = parent.rect.max;

        if (isCash)
        {
            // Cash aims at half the top-right x; other sprites aim 50 units left of it.
            endPos.x = endPos.x * 0.5f;
        }
        else
        {
            endPos.x = endPos.x - 50;
        }

        // Subtracts the spawner's offset so the target uses the same coordinates as this object's
        // anchoredPosition.
        endPos -= rectTransform.parent.GetComponent<RectTransform>().anchoredPosition;
    }

    private float speedMinRange = 2f;
    private float speedMaxRange = 3f;
    private float divertRange = 200;

    private void Awake()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        t = 0f;
        // t grows by speed per second, so a flight lasts about 1/3 to 1/2 second.
        speed = Random.Range(speedMinRange, speedMaxRange);
        // The sideways swing reaches up to 200 units either way.
        divertLength = Random.Range(-divertRange, divertRange);
    }

    private CanvasScaler UpperMostCanvasScale()
    {
        Transform trans = transform;
        CanvasScaler scaler = null;
        while (trans != null)
        {
            scaler = trans.GetComponent<CanvasScaler>();
            if (scaler != null) break;
            trans = trans.parent;
        }
        return scaler;
    }

    private void Update()
    {
        image.sprite = sprite; 
        t += Time.deltaTime * speed;
        float y = Mathf.Lerp(startPos.y, endPos.y, t.PowerClamp(2));

        // Diversion and Easing
        float tVert = (t >= 0.5f) ? 1 - ((t - .5f) * 2f) : t * 2f;
        float x = Mathf.Lerp(startPos.x, endPos.x, t.PowerClamp(2)) + (Utilities.SmootherStep(tVert) * divertLength);

        rectTransform.anchoredPosition = new Vector2(x, y);

        // Destroying the child lowers the spawner's childCount, which ends the spawner's waiting
        // loop.
        if(t > 1f)
		{
            if(isCash)
			{
				TopBar.Instance.FlashMoney();
			}
            Destroy(gameObject);
		}
    }
}

public class CashFlyToTop : MonoBehaviour
{
	[SerializeField]
	private List<Sprite> flyingCashSprites;

	[SerializeField]
	private GameObject FlyingCashPrefab;

    private Sprite popUpSprite;
    private ProfitSinceAway profitSinceAwayPopUp;
    private double cash;

	private int spawnCountMin = 20;
	private int spawnCountMax = 50;
    private float minSpawnTime = 0.5f;
    private float maxSpawnTime = 1.2f;

    public bool IsCash = true;

    /// <summary>
    /// Resets the scale to 1 before spawning.
    /// </summary>
    private void Start()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
        if(IsCash)
        {
            StartCoroutine(SpawnCash());
        }
    }

    public void StartSpawningGems(int count)
    {
        // Stops a cash burst that may be running so only the gem burst continues.
        StopAllCoroutines();
        // At most 50 gems are spawned however large count is.
        count = Mathf.Min(count, 50);
        // The coroutine is started by name, with count as its single argument.
        StartCoroutine("SpawnGems", count);
    }

    private IEnumerator SpawnCash()
    {
        // Random.Range with ints excludes the upper bound, so the +1 gives 20 to 50 objects
        // inclusive.
        int spawnCount = Random.Range(spawnCountMin, spawnCountMax + 1);
        float randomWaitTime = Random.Range(minSpawnTime, maxSpawnTime);
        // The whole burst spans 0.5 to 1.2 seconds of real time; for example 40 objects over 0.8
        // seconds spawn every 0.02 seconds.
        float waitTime = randomWaitTime / spawnCount;
        
        for(int i = 0; i < spawnCount; ++i)
        {
            SpawnCashObject();
            yield return new WaitForSecondsRealtime(waitTime);
        }
        
        // Waits until every flying child has reached its target and destroyed itself.
        while(transform.childCount > 0)
        {
            yield return null;
        }

        // The popup appears only if SetProfitSinceAwayPopUp supplied one and the tutorial is off.
        if(profitSinceAwayPopUp != null && !TutorialManager.IsTutorialOn)
        {
            profitSinceAwayPopUp.SetMoney(cash);
            profitSinceAwayPopUp.SetToGeneralised(popUpSprite);
            profitSinceAwayPopUp.SetActive(true);
        }

        Destroy(gameObject);
    }

    private IEnumerator SpawnGems(int count)
    {
        float randomWaitTime = Random.Range(minSpawnTime, maxSpawnTime);
        float waitTime = randomWaitTime / count;
        for (int i = 0; i < count; ++i)
        {
            SpawnGemObject();
            yield return new WaitForSecondsRealtime(waitTime);
        }

        while (transform.childCount > 0)
        {
            yield return null;
        }

        Destroy(gameObject);
    }

	private void SpawnCashObject()
	{
		int spriteID = Random.Range(0, flyingCashSprites.Count);
		GameObject flyingCashObject = Instantiate(FlyingCashPrefab, transform, false);
		flyingCashObject.GetComponent<CashFlyObject>().SetSprite(flyingCashSprites[spriteID], IsCash);
	}

    private void SpawnGemObject()
    {
        GameObject flyingCashObject = Instantiate(FlyingCashPrefab, transform, false);
        // Gems always use the first sprite in the list.
        flyingCashObject.GetComponent<CashFlyObject>().SetSprite(flyingCashSprites[0], IsCash);
    }

    /// <summary>
    /// Only stores its values, which SpawnCash reads after all cash has landed, so it can be called
    /// any time before then.
    /// </summary>
    public void SetProfitSinceAwayPopUp(ProfitSinceAway _profitSinceAwayPopUp, double _cash, Sprite _sprite)
    {
        popUpSprite = _sprite;
        cash = _cash;
        profitSinceAwayPopUp = _profitSinceAwayPopUp;
    }
}
