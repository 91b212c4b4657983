/*
 * Prestige summary panel that shows current prestige, the bonus per prestige point from the
 * Marc_Iceberg investor, their product and the prestige gained. It refreshes on enable and on each
 * OnGUI call. Its claim button closes the PopUp on the same GameObject. It then opens the prestige
 * popup or, at or below minimumPrestigeWarning, the warning popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrestigePanel : MonoBehaviour
{
	public static double claimedPrestige;

	[SerializeField] MoneyText currentPrestigeText;
	[SerializeField] MoneyText bonusPerPrestigeText;
	[SerializeField] MoneyText totalPrestigePerText;
	[SerializeField] MoneyText prestigeGainedText;


	[SerializeField] PopUps.PopUp warningPopUp;
	[SerializeField] PopUps.PopUp prestigePopUp;

	[SerializeField] Button claimButton;
	PopUps.PopUp popUp;



	[Header("Controlling prestige warnings")]
	[SerializeField] double minimumPrestigeWarning = 1.15;



	void Awake()
	{
		// Awake needs a PopUp component on this GameObject; ClaimClick hides the panel through
		// this reference.
		popUp = GetComponent<PopUps.PopUp>();
		claimButton.onClick.AddListener(ClaimClick);

   }

	public void ResetPrestige()
	{
		PlayerData.Instance.PrestigeReset(false);
		

	}
	void ClaimClick()
	{
		if(PlayerData.Instance.PrestigeSpeedIncrease >minimumPrestigeWarning)
		{
			popUp.SetActive(false);
			prestigePopUp.SetActive(true);
		}
		else
		{
			popUp.SetActive(false);
			warningPopUp.SetActive(true);
		}
	}

	void OnEnable()
	{
		RefreshUI();
	}

	#region Refresh
	void RefreshUI()
	{
		currentPrestigeText.UpdateValue(PlayerData.Instance.Prestige);
		bonusPerPrestigeText.UpdateValue(GetPrestigeBonusPerPoint());
		// Example: a bonus of 2 per point with 50 prestige shows 100.
		totalPrestigePerText.UpdateValue(GetPrestigeBonusPerPoint() * PlayerData.Instance.Prestige);

		// Extra prestige is subtracted, so only the remainder is shown as gained.
		prestigeGainedText.UpdateValue(PlayerData.Instance.GainedPrestige - PlayerData.Instance.ExtraPrestige);

	}

	double GetPrestigeBonusPerPoint()
	{
		return Investor.InvestorMulti(InvestorType.Marc_Iceberg, PlayerData.Instance.GetInvestor(InvestorType.Marc_Iceberg).count);
	}

	private void OnGUI()
	{
		RefreshUI();
	}
	#endregion
}
