/*
 * Popup for earnings made while away, reused with three looks: welcome back, time warp, and a
 * generalised look with a custom sprite. SetMoney stores the amount, shows it with the time since
 * PlayerData.TimeLastOn, and resets the bonus buttons. A video ad can then double it through
 * DoubleProfits, or 3 gems can triple it through TripleProfits. Either bonus disables both buttons
 * and swaps the bottom area to collect. When the popup closes, a cash spawner is instantiated
 * beside it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfitSinceAway : PopUps.PopUp
{
	[Header("Profit Since Away Area")]
	[SerializeField] Image upperLeftSymbol = null;
	[SerializeField] Sprite professorSprite = null;

	[SerializeField] Button adButton = null;
	[SerializeField] Button gemButton = null;

	[SerializeField] TextMeshProUGUI speechBubbleText = null;
	[SerializeField] Image title = null;

	[SerializeField] MoneyText earningsText = null;

	/// <summary>
	/// Amount currently shown as earned; the bonus methods grow it and credit the difference.
	/// </summary>
	double MoneyEarned;
	double TimeTaken;

	[Header("Time GameObjects")]
	[SerializeField] TextMeshProUGUI timeText = null;
	[SerializeField] RectTransform clockSymbol = null;


	[Header("Title Sprites")]
	[SerializeField] Sprite welcomeBackSprite = null;
	[SerializeField] Sprite timeWarpSprite = null;
	[SerializeField] Sprite generalisedSprite = null;


	[Header("Speech Bubble strings")]
	[SerializeField] string generalisedSpeechBubble = null;
	[SerializeField] string timeSinceSpeechBubble = null;

	[Header("Prefab for cash spawner")]
	[SerializeField] GameObject cashSpawner = null;

	[Header("BottomSwitchers")]
	[SerializeField] GameObject collectCashBottom = null;
	[SerializeField] GameObject collectBonusBottom = null;


    public void SetToWelcomeBack()
	{
		upperLeftSymbol.sprite = professorSprite;
		// The welcome-back and time-warp looks lift the speech bubble's bottom anchor to 0.3,
		// while the generalised look sets it back to 0 and hides the clock and time text.
		speechBubbleText.rectTransform.anchorMin = new Vector2(speechBubbleText.rectTransform.anchorMin.x, 0.3f);
		title.sprite = welcomeBackSprite;
		clockSymbol.gameObject.SetActive(true);
		speechBubbleText.text = timeSinceSpeechBubble;
	}

	public void SetToTimeWarp()
	{
		upperLeftSymbol.sprite = professorSprite;
		speechBubbleText.rectTransform.anchorMin = new Vector2(speechBubbleText.rectTransform.anchorMin.x, 0.3f);
		title.sprite = timeWarpSprite;
		clockSymbol.gameObject.SetActive(true);
		speechBubbleText.text = timeSinceSpeechBubble;
	}

	public void SetToGeneralised(Sprite sprite)
	{
		upperLeftSymbol.sprite = sprite;
		speechBubbleText.rectTransform.anchorMin = new Vector2(speechBubbleText.rectTransform.anchorMin.x, 0);
		title.sprite = generalisedSprite;
		timeText.text = string.Empty;
		clockSymbol.gameObject.SetActive(false);
		speechBubbleText.text = generalisedSpeechBubble;
	}

	protected void SpawnMoneyFromBottom()
	{
		GameObject spawner;
		RectTransform spawnerTransform;

		// The spawner is parented to this popup's parent rather than to the popup, so hiding the
		// popup does not hide it.
		spawner = Instantiate(cashSpawner, transform.parent, false);

		spawnerTransform = spawner.GetComponent<RectTransform>();

		// Puts the spawner at half the parent's rect max x; a parent 1000 wide with a centred
		// pivot gives x = 250.
		spawnerTransform.anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().rect.max.x * 0.5f, 0);
	}

    protected override void Awake()
    {
        base.Awake();
		// Registered once in Awake through the base class, so closing the popup spawns cash.
		OnClosedAddListener(SpawnMoneyFromBottom);
		adButton.onClick.AddListener(WatchVideoAd);
        gemButton.onClick.AddListener(() =>
        {
            PlayerData.Instance.SpendGems(TripleProfits, 3);
        });
    }

    public void WatchVideoAd()
	{
		VideoAdManager.Instance.PlayAd(VideoAdManager.AdType.MoneyDoubler);
	}

	private void TripleProfits()
	{
		Debug.Log("tripling profits");

        PlayerData.Instance.SpendGems(3);
        // Credits twice the stored amount, then triples the shown amount; with 100 earned it
        // credits 200 more and shows 300.
        PlayerData.Instance.UpdateMoney(MoneyEarned*2);
		MoneyEarned *= 3;
		earningsText.UpdateValue(MoneyEarned);

		adButton.interactable = false;
		gemButton.interactable = false;
		collectBonusBottom.SetActive(false);
		collectCashBottom.SetActive(true);
	}

	public void DoubleProfits()
	{
		Debug.Log("doubling profits");

		// Credits the stored amount again before doubling the shown amount; with 100 earned it
		// credits 100 more and shows 200.
		PlayerData.Instance.UpdateMoney(MoneyEarned);
		MoneyEarned *= 2;
		earningsText.UpdateValue(MoneyEarned);

		adButton.interactable = false;
		gemButton.interactable = false;
		collectBonusBottom.SetActive(false);
		collectCashBottom.SetActive(true);
	}
	

    private void Update()
    {
		// Keeps the clock left of the time text every frame, offset by half the rendered text
		// width.
		clockSymbol.anchoredPosition = new Vector2(-timeText.rectTransform.rect.position.x - (timeText.renderedWidth * 0.5f), clockSymbol.anchoredPosition.y);
	}

    public void SetTimeAway(double seconds)
    {
		IcyUtils.TimeConfiguration time = new IcyUtils.TimeConfiguration(seconds);
		timeText.text = time.TimeToString();
	}

    public void SetMoney(double money)
    {
		MoneyEarned = money;
		earningsText.UpdateValue(MoneyEarned);

		// Time away is measured from PlayerData.TimeLastOn to now, so this replaces any text set
		// earlier by SetTimeAway.
		TimeTaken = System.DateTime.Now.Subtract(PlayerData.Instance.TimeLastOn).TotalSeconds;
		IcyUtils.TimeConfiguration time = new IcyUtils.TimeConfiguration(TimeTaken);
		timeText.text = time.TimeToString();

		clockSymbol.anchoredPosition = new Vector2(timeText.rectTransform.anchoredPosition.x - (timeText.renderedWidth * 0.5f), clockSymbol.anchoredPosition.y);

		SoundController.Instance.PlaySoundOneShot(SoundType.idleCash1);
		SoundController.Instance.PlaySoundOneShot(SoundType.idleCash2);

		// A new amount re-enables both bonus buttons and shows the bonus bottom area again,
		// undoing the state left by a previous bonus.
		adButton.interactable = true;
		gemButton.interactable = true;
		collectBonusBottom.SetActive(true);
		collectCashBottom.SetActive(false);
	}
    
}
