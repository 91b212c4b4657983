/*
 * Drives one purchasable room in the building. Each frame, Update handles first-ownership setup,
 * refreshes the open or closed UI panel, accrues time-based profit, and checks for a tap that
 * starts a manual production cycle. Progress is stored in the room's save data as a count of
 * production cycles in percentComplete. GenerateProfits adds elapsed seconds divided by the cycle
 * time to this count and pays out each completed cycle. The cycle time comes from base time and
 * speed multipliers, and it is cached. Start wires the upgrade lists' events to the Generate
 * methods, which write cost, profit and speed multipliers back into the save data. NPCs are
 * spawned per room and tracked by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using IcyUtils;
using PopUps;
using Notifications;

public class Room : MonoBehaviour
{
    [SerializeField]
    private RoomType roomType;

    [SerializeField]
    private string roomName;

	[Header("Room Images")]
	[SerializeField]
	private GameObject TapToOpen;

    [SerializeField]
    private SpriteRenderer StoreImage;

    [SerializeField]
    private GameObject closedImageAlpha;


    [SerializeField]
    private GameObject dividerWall;


    [Header("SidePillars")]
    [SerializeField]
    private Transform leftWall;

    [SerializeField]
    private Transform rightWall;


    [SerializeField]
    private RoomUIPanel openRoomUI;

    [SerializeField]
    private RoomUIPanel closedRoomUI;


    [SerializeField]
    private GameObject builderAnimations;

    /// <summary>
    /// Fraction of the current cycle that is complete, shown on the slider. GenerateProfits sets
    /// it, and the next frame's RefreshUI displays it.
    /// </summary>
    private float sliderVal;



    private CostMulti costMulti = CostMulti.OneTimes;

	[SerializeField] // the flash bang that shows when we hit a unlock threshold
	private GameObject flashObject;
    

    public RoomType RoomType
    {
        get
        {
            return roomType;
        }
    }

    public string RoomName
    {
        get
        {
            return roomName;
        }
    }


    private CostGenerator costGenerator { get { return CostGenerator.Instance; } }
    private PlayerData playerData { get { return PlayerData.Instance; } }


	public Transform LeftWall { get { return leftWall; } }
	public Transform RightWall { get { return rightWall; } }



    public RoomPlayerData RoomSaveData
    {
        get
        {
            return playerData.GetRoomPlayerData(roomType);
        }
    }

    public RoomGameData RoomGameData
    {
        get
        {
            return playerData.GetRoomGameData(roomType);
        }
    }



    public enum NPCType {

        Peon1,
        Peon2,
        Boss,


    }

    /// <summary>
    /// IDs are the upper-cased room name plus a suffix, for example "Cafe" gives "CAFEPEON1".
    /// </summary>
    public string Peon1ID { get { return (roomName.ToUpper() + "Peon1").ToUpper(); } }
    public string Peon2ID { get { return (roomName.ToUpper() + "Peon2").ToUpper(); } }
    public string BossID { get { return (roomName.ToUpper() + "Boss").ToUpper(); } }

    /// <summary>
    /// Reports NPCs only while the room owns at least one building.
    /// </summary>
    public bool HasNPCs
    {
        get {

            if (RoomSaveData.RoomsOwnedBonus > 0) return npcs.Count > 0;

            return false;

        }
    }


    public bool CanSpawnSpeechBubble { get { return HasNPCs && npcs.Count > speechBubbleCount; } }

    /// <summary>
    /// Activates a bubble on one randomly chosen NPC whose bubble is not already showing. It does
    /// nothing when every NPC already has one.
    /// </summary>
    public void SpawnSpeechBubble() {

        if (speechBubbleCount >= npcs.Count) return;

        NPC[] idleNPCs = npcs.Values.Where(npc => !npc.SpeechBubbleActive).ToArray();

        if (idleNPCs.Length < 1) return;

        NPC npcToActivate = idleNPCs.RandomArrayElement();

        npcToActivate.ActivateSpeechBubble();

    }


    public int speechBubbleCount
    {
        get
        {
            if (!HasNPCs) return 0;

            return npcs.Values.Where(npc => npc.SpeechBubbleActive).Count();
        }
    }

    private void SpawnAllNPCS()
    {
        
        foreach (NPCType type in Enum.GetValues(typeof(NPCType)).Cast<NPCType>())
        {
            SpawnNPC(type);
        }
    }

    /// <summary>
    /// NPCTypeToID decides whether this type is allowed yet. An ID that is already in the
    /// dictionary is skipped, so repeated calls do not spawn duplicates.
    /// </summary>
    public void SpawnNPC(NPCType type) {

        string ID = NPCTypeToID(type);

        if (npcs.ContainsKey(ID)) return;

        NPC npc = NPCLoader.Instance.SpawnNPC(ID, StoreImage.transform);

        if (npc != null)
        {

            if (type == NPCType.Boss) npc.ActivateSpinner();

            npc.SetSpeechBubbleAction(() => {

                OnClickedSpeechBubble(npc);


            });

            npc.room = this;

            npcs.Add(ID, npc);
        }
    }


    /// <summary>
    /// Spawned NPCs keyed by their ID string, so each type exists at most once per room.
    /// </summary>
    private Dictionary<string, NPC> npcs = new Dictionary<string, NPC>();




    [SerializeField]
    private GameObject spriteExploder;

    [SerializeField]
    private GameObject floatingMoney;


    /// <summary>
    /// Popping a bubble plays an explosion effect at the NPC and credits a random flat profit to
    /// the player. It also shows that amount as a floating label.
    /// </summary>
    private void OnClickedSpeechBubble(NPC npc) {

        npc.CheckForBackFlip();

        GameObject exploder = Instantiate(spriteExploder, openRoomUI.transform.parent);
        exploder.transform.position = npc.front.position;

        FloatingMoney money = Instantiate(floatingMoney, openRoomUI.transform.parent).GetComponent<FloatingMoney>();

        double amount = RandomEvents.RandomEventManager.GenerateLowFlatProfit();

        SoundController.Instance.PlaySoundOneShot(SoundType.BalloonPop);

        PlayerData.Instance.UpdateMoney(amount);

        money.SetMoney(amount);

        money.setPos(npc.front.position);

        
    }


    public void SpawnBuilders() {

        NPCLoader.Instance.SpawnBuilder(BuilderType.builderLeft, StoreImage.transform, this);
        NPCLoader.Instance.SpawnBuilder(BuilderType.builderMiddle, StoreImage.transform, this);
        NPCLoader.Instance.SpawnBuilder(BuilderType.builderRight, StoreImage.transform, this);

        // Deactivating then reactivating the object re-triggers its enable, so its animations
        // start again.
        builderAnimations.SetActive(false);

        builderAnimations.SetActive(true);
    }

	/// <summary>
	/// Peon1 needs at least one building and Peon2 needs 100. The Boss needs at least one building
	/// and auto-buy. When the condition is not met, an empty ID is returned.
	/// </summary>
	private string NPCTypeToID(NPCType type) {

		switch (type) {

			case NPCType.Peon1:
				if (RoomSaveData.RoomsOwnedBonus > 0) return Peon1ID;

				break;
			case NPCType.Peon2:
				if (RoomSaveData.RoomsOwnedBonus >= 100) return Peon2ID;

				break;
			case NPCType.Boss:
				if (RoomSaveData.RoomsOwnedBonus > 0 && RoomSaveData.autoBuy) return BossID;
				break;


		}

		return string.Empty;
	}


	/// <summary>
	/// A free upgrade skips both the money check and the payment. Otherwise the cost is charged
	/// through PurchaseProduct, and a failed charge returns false.
	/// </summary>
	public bool PurchaseUpgrade(Upgrade upgrade, bool free) {

        Debug.Log("trying to purchase an upgrade");

		if (playerData.Money >= upgrade.Upgrade_Cost || free) {

            if (!free)
            {
                if (!playerData.PurchaseProduct(upgrade.Upgrade_Cost))
                {

                    Debug.Log("could not purchase");

                    return false;
                }
            }

            // autoBuy must be set before SpawnNPC, because NPCTypeToID only yields the Boss ID
            // when auto-buy is on.
            if (upgrade.upgrade_type == UpgradeType.AutoBuy) {
                RoomSaveData.autoBuy = true;

                Debug.Log("about to spawn auto buy penguin");
			    SpawnNPC(NPCType.Boss);
			}

            Debug.Log("purchasing upgrade");
			RoomSaveData.PurchasedUpgrade(upgrade);

            return true;

		}

        Debug.Log("player money was less than upgrade cost");

        return false;
    }


    /// <summary>
    /// Adds elapsed seconds divided by the cycle time to percentComplete. For example, 10 s with a
    /// 4 s cycle adds 2.5. Returns the money paid out this call.
    /// </summary>
    public double GenerateProfits()
    {
        double amount = 0;

        DateTime time = DateTime.Now;

        if (storeOpen)
        {
            double timeTaken = TimeTaken;
            // With auto-buy on, cycles shorter than a second are treated as one second, so at most
            // one cycle pays per second.
            if (TimeTaken < 1 && RoomSaveData.autoBuy) {
                timeTaken = 1;
            }

            try {
                RoomSaveData.percentComplete += (time.Subtract(RoomSaveData.dateTimeLastOpened).TotalSeconds / timeTaken);
            }
            catch(Exception e) {
                if (e.ToString().Contains("Overflow")) {
                    RoomSaveData.percentComplete = double.MaxValue;
                }
            }

            // gain profit if saved time is longer than profit time
            if (RoomSaveData.percentComplete >= 1) {

				bool openedDuringAdBoost = false;

                if (RoomSaveData.dateTimeLastOpened != DateTime.MinValue && RoomSaveData.dateTimeLastOpened < playerData.AdBoostEnd) {
                    openedDuringAdBoost = true;
                }


                long extraCount = 1;
                // For cycles of a second or less the slider is shown full. Otherwise it shows the
                // fractional part, which is 0.5 in the 2.5 example.
                sliderVal = (TimeTaken <= 1) ? 1 : ((float)RoomSaveData.percentComplete) % 1;

                DateTime lastOpened = RoomSaveData.dateTimeLastOpened;

                if (RoomSaveData.autoBuy) {

                    try {
                        // Auto-buy pays every whole cycle, 2 in the example, and keeps the
                        // remainder. A negative cast result is treated as overflow and becomes
                        // long.MaxValue.
                        extraCount = (long)RoomSaveData.percentComplete;

                        if (extraCount < 0) {
                            extraCount = long.MaxValue;
                        }
                    }

                    catch (Exception e) {
                        if (e.ToString().Contains("Overflow")) {
                            extraCount = long.MaxValue;
                        }
                    }
                }
                else {
                    // A manual room pays one cycle, then resets and closes until it is tapped
                    // again.
                    RoomSaveData.percentComplete = 0;
                    RoomSaveData.open = false;
                }

				// Boosted cycles are paid double. By default all cycles count as boosted. If the
				// boost started after the last open or ends before now, only the seconds in the
				// overlapping window are divided by the cycle time.
				if (openedDuringAdBoost) {

					long adBoostCount = extraCount;

					if (playerData.AdBoostStart > lastOpened || playerData.AdBoostEnd < time) {

						DateTime start = (playerData.AdBoostStart < lastOpened) ? lastOpened : playerData.AdBoostStart;
						DateTime end = (playerData.AdBoostEnd < time) ? playerData.AdBoostEnd : time;
                        try
                        {
                            adBoostCount = (long)(end.Subtract(start).TotalSeconds / timeTaken);
                        }

                        catch (Exception e) {

                            if (e.ToString().Contains("Overflow")) {
                                adBoostCount = long.MaxValue;
                            }
                        }
					}

					// Boosted cycles never exceed the total, and the rest are paid at the normal
					// rate.
					adBoostCount = Math.Min(adBoostCount, extraCount);
					extraCount -= adBoostCount;

					amount += GainReturns(adBoostCount, true);

				}

				if (extraCount > 0) {
					amount += GainReturns(extraCount, false);
                }

                if (RoomSaveData.autoBuy == false) {
					openRoomUI.SpawnMoneyText(amount);
                }
			}

            else
            {
                

                // No cycle finished yet. Instant rooms, with a cycle of one second or less, still
                // show a full slider and a scrolling material.
                bool instantComplete = TimeTaken <= 1;

                sliderVal = instantComplete ? 1 : (((float)RoomSaveData.percentComplete) % 1);


                if (instantComplete) {
                    openRoomUI.ApplyScrollMaterial();
                }
            }
		}

        else {
            sliderVal = 0;
        }


        // Keeps only the partial cycle and stamps the current time, so the next call measures only
        // the time since this one.
        RoomSaveData.percentComplete %= 1;

        RoomSaveData.dateTimeLastOpened = time;

        return amount;
    }


    
	/// <summary>
	/// Sets up both panels for this room type and hides the closed panel once the room is owned.
	/// Both buy buttons route to BuyButton.
	/// </summary>
	private void Awake() {

        openRoomUI.SetRoomType(roomType);
        closedRoomUI.SetRoomType(roomType);
        RefreshUI();

        if (RoomSaveData.RoomsOwnedBonus > 0) {
            closedRoomUI.SetActive(false);
        }

        openRoomUI.BuyButtonOnClick(BuyButton);
		closedRoomUI.BuyButtonOnClick(BuyButton);
        

	}


	private void RefreshRoomsOwned()
	{

		openRoomUI.UpdateRoomName(roomName.ToUpper());
		openRoomUI.UpdateBuildingCount(RoomSaveData.RoomsOwnedBonus);
		openRoomUI.UpdateSlider(sliderVal);

        // Seconds left in the cycle, rounded up. For example, a slider of 0.3 with a 10 s cycle
        // shows 7.
        openRoomUI.UpdateTimeTaken(Math.Ceiling((1 - sliderVal) * TimeTaken));

        try {
            // Shows cash per second for instant rooms and per-cycle returns otherwise, doubled
            // while the ad boost is active.
            openRoomUI.UpdateReturnsValue(((playerData.AdBoost) ? 2 : 1) * ((TimeTaken <= 1) ? CostGenerator.Instance.GetCashPerSecond(roomType) : Returns), TimeTaken <= 1);

        }
        catch(Exception e) {

            Debug.Log("error: " + e.ToString());
            openRoomUI.UpdateReturnsValue(double.MaxValue, TimeTaken <= 1);
        }
        if (playerData.costMulti == CostMulti.Max) {

            long outPutCount;

            double cost = CostGenerator.Instance.GetCostMax(roomType, out outPutCount);

            // A max purchase that yields no buildings still displays a count of 1.
            if (outPutCount <= 0) {
                openRoomUI.UpdateBuyMax(cost, 1);
            }

            else {
                openRoomUI.UpdateBuyMax(cost, outPutCount);
            }
        }
        else {


            openRoomUI.UpdateBuyCost(BuyCost);
        }
	}

	private void RefreshNoRoomsOwned()
	{

		closedRoomUI.UpdateRoomName(roomName.ToUpper());
        if (playerData.costMulti == CostMulti.Max) {

            long outPutCount;

            double cost = CostGenerator.Instance.GetCostMax(roomType, out outPutCount);

            if (outPutCount <= 0) {
                closedRoomUI.UpdateBuyMax(cost, 1);
            }

            else {
                closedRoomUI.UpdateBuyMax(cost, outPutCount);
            }
        }
        else {

            closedRoomUI.UpdateBuyCost(BuyCost);
        }
		
	}

	/// <summary>
	/// Shows the open panel only when the room is owned, then fills in whichever panel applies. It
	/// also updates the tap overlays.
	/// </summary>
	public void RefreshUI()
	{
        bool roomOwned = RoomSaveData.RoomsOwnedBonus > 0;

        openRoomUI.gameObject.SetActive(roomOwned);

        if (roomOwned == false)
        {
            RefreshNoRoomsOwned();
        }

        else
        {
           RefreshRoomsOwned();
        }
        ShowTapToOpen();
	}

	// Use this for initialization
	void Start()
	{
        // NPCs are spawned before the multipliers are computed. Eligibility depends only on
        // building count and auto-buy.
        SpawnAllNPCS();


        // setup events
        RoomSaveData.costReductionUpgrades.valueAddedEvent = new UnityEvent();
        RoomSaveData.multiplyProfitUpgrades.valueAddedEvent = new UnityEvent();
        RoomSaveData.buildSpeedUpUpgrades.valueAddedEvent = new UnityEvent();

        RoomSaveData.costReductionUpgrades.valueAddedEvent.AddListener(GenerateCostReductionUpgrade);
        RoomSaveData.multiplyProfitUpgrades.valueAddedEvent.AddListener(GenerateMultiplyProfitUpgrade);
        RoomSaveData.buildSpeedUpUpgrades.valueAddedEvent.AddListener(GenerateTimeTaken);

        // Each multiplier is computed once here, so they are in place before later frames read
        // them.
        GenerateCostReductionUpgrade();

        GenerateTimeTaken();
        GenerateMultiplyProfitUpgrade();
    }

    private void CheckForOpenClick() {
        
        // Taps only start a cycle for owned manual rooms when no pop-up or tutorial is showing.
        if (RoomSaveData.autoBuy == false && RoomSaveData.RoomsOwnedBonus > 0 && !PopUpManager.Instance.IsPopUpPresent && !TutorialManager.IsTutorialOn) {
            if (TouchRayCastManager.HitObject(StoreImage.gameObject)) {
                OpenRoom();
            }
        }

    }

    /// <summary>
    /// Already-open rooms ignore the call, so the sound plays only when a cycle actually starts.
    /// </summary>
    public void OpenRoom() {

        if (RoomSaveData.open) return;

        SoundController.Instance.PlaySoundOneShot(SoundType.TapToOpen);

        RoomSaveData.open = true;

    }

	// Update is called once per frame
	void Update()
	{
        // Runs in this order each frame: first-ownership check, UI refresh with last frame's
        // slider value, profit accrual, then tap handling.
        OpenRoom(RoomSaveData.roomsOwned);
        RefreshUI();

        GenerateProfits();

        CheckForOpenClick();
	}

    /// <summary>
    /// The affordability check uses BuyCost, which in Max mode is the cost of the whole max batch.
    /// </summary>
    public void BuyButton() {

        if (playerData.Money >= BuyCost) {

			long previousRoomCount = RoomSaveData.RoomsOwnedBonus;

            // check if max

            if (playerData.costMulti == CostMulti.Max) {

                long roomCount;

                double cost = CostGenerator.Instance.GetCostMax(roomType, out roomCount);

                if (!playerData.PurchaseProduct(cost)) {

                    return;
                }

                // Max mode adds the building count returned by GetCostMax along with the price.
                RoomSaveData.roomsOwned += roomCount;
            }
            else { 

                if (!playerData.PurchaseProduct(BuyCost))

                    return;




                // Other modes add the enum's integer value as the number of buildings bought.
                RoomSaveData.roomsOwned += (int)playerData.costMulti;
            }

			OpenRoom(previousRoomCount);

			// Crossing 100 buildings unlocks Peon2, matching the threshold in NPCTypeToID.
			if (previousRoomCount < 100 && RoomSaveData.RoomsOwnedBonus >= 100) {

				SpawnNPC(NPCType.Peon2);

			}

			int prevLevel = Unlock.GetLevel(previousRoomCount);
			int currLevel = Unlock.GetLevel(RoomSaveData.RoomsOwnedBonus);

            if (prevLevel < currLevel) {

				double multi = 1;

                // Multiplies the modifier of every level passed. For example, going from level 2
                // to level 4 multiplies the modifiers of levels 3 and 4.
                for (int i = prevLevel + 1; i <= currLevel; i++) {
					multi *= Unlock.GetCurrentUnlockModifierByLevel(i);
                }

                string bonusText = RoomTypeToString(roomType) + " Profit";

				flashObject.SetActive(true);

                GameNotificationManager.Instance.AddNotification(MascotSprites.Instance.GetRoomLogo(roomType), bonusText, multi, roomType);
			
			}
		}
    }

    /// <summary>
    /// Runs first-ownership setup only when the old count was zero or less and the room now has at
    /// least one building. The setup is skipped while the closed panel's shutters are up.
    /// </summary>
    public void OpenRoom(long oldRoomCount) {

		// didn't own a building prior? also owns more than 0 rooms?
		if (oldRoomCount <= 0 && RoomSaveData.RoomsOwnedBonus >= 1) {

            if (closedRoomUI.AreShuttersUp)
                return;

            RoomSaveData.open = true;

			closedRoomUI.OpenClosedRoom();
			SpawnBuilders();
			SpawnNPC(NPCType.Peon1);
			if (RoomSaveData.autoBuy) {
				SpawnNPC(NPCType.Boss);
			}
		}
	}


    /// <summary>
    /// Pays Returns times the cycle count, doubled when boosted. For example, 5 per cycle with 3
    /// boosted cycles credits 30.
    /// </summary>
    private double GainReturns(long amount, bool adBoost) {

        double returnAmount = Returns;

        try {

           returnAmount *= ((adBoost)? 2 : 1) * amount;

        }
        catch (Exception e) {

            if (e.ToString().Contains("Overflow")) {
                
                returnAmount = double.MaxValue;
            }
        }

        playerData.UpdateMoney(returnAmount);



        return returnAmount;
    }

    private void ShowTapToOpen() {
        
        // The tap overlays show only for owned rooms that are not currently producing.
        if (RoomSaveData.RoomsOwnedBonus < 1) {

            TapToOpen.SetActive(false);
            closedImageAlpha.SetActive(false);
        }
        else {
			TapToOpen.SetActive(!storeOpen);
			closedImageAlpha.SetActive(!storeOpen);
        }
        

    }

	/// <summary>
	/// Display names for room types. Any type not listed returns an empty string.
	/// </summary>
	public static string RoomTypeToString(RoomType roomType) {

		switch (roomType) {

			case RoomType.Apartment:
				return "Apartment";
			case RoomType.Cafe:
				return "Cafe";
			case RoomType.Workshop:
				return "Workshop";
			case RoomType.Restaurant:
				return "Restaurant";
			case RoomType.ShoppingMall:
				return "Shopping Mall";
			case RoomType.RadioStation:
				return "Radio Station";
			case RoomType.ChemicalFactory:
				return "Chemical Factory";
			case RoomType.TVStation:
				return "TV Station";
			case RoomType.Bank:
				return "Bank";
			case RoomType.ScienceCenter:
				return "Science Center";




		}

		return string.Empty;
	}


    /// <summary>
    /// Last multipliers seen by TimeTaken, used to detect when the cached cycle time must be
    /// recomputed.
    /// </summary>
    private double oldUtilitySpeedMulti, oldSpeedUpSpeedMulti;
    private double timeTaken;

    /// <summary>
    /// Recomputes the cycle time only when either multiplier has changed since the last read. For
    /// example, a base of 60 with utility 2 and speed-up 1.5 gives 20 seconds.
    /// </summary>
    private double TimeTaken {

        get {

            

            bool changed = false;

            if (oldUtilitySpeedMulti != RoomSaveData.utilitySpeedMulti) {
                oldUtilitySpeedMulti = RoomSaveData.utilitySpeedMulti;

                changed = true;

            }

            if (oldSpeedUpSpeedMulti != RoomSaveData.speedUpSpeedMulti) {

                oldSpeedUpSpeedMulti = RoomSaveData.speedUpSpeedMulti;

                changed = true;

            }

            if (changed) {

                timeTaken = (RoomGameData.baseTimeTaken / (RoomSaveData.utilitySpeedMulti * RoomSaveData.speedUpSpeedMulti)).SimplifyFraction();

                Debug.Log("time taken: " + RoomGameData.baseTimeTaken + " / (" + RoomSaveData.utilitySpeedMulti + " * " + RoomSaveData.speedUpSpeedMulti + ") = " + timeTaken); 
            }

            return timeTaken;

        }
    }

    /// <summary>
    /// In Max mode this is the price of the largest affordable batch. Otherwise it is the price for
    /// the current multiplier.
    /// </summary>
    private double BuyCost {
        get {

            if (playerData.costMulti == CostMulti.Max) {

                long output;

                return CostGenerator.Instance.GetCostMax(roomType, out output);
            }
            else {
                return costGenerator.GetCost(roomType);

            }
        }
    }

    private double Returns {
        get {
            return costGenerator.GetReturns(roomType);
        }
    }

    /// <summary>
    /// Producing means open or auto-buy, and only when at least one building is owned.
    /// </summary>
    private bool storeOpen {

        get {

            return (RoomSaveData.open || RoomSaveData.autoBuy) && RoomSaveData.RoomsOwnedBonus > 0;

        }
    }

	/// <summary>
	/// Does nothing until a building is owned. The utility values are generated before
	/// utilitySpeedMulti is read.
	/// </summary>
	public void GenerateTimeTaken() {


		if (!(RoomSaveData.RoomsOwnedBonus > 0)) return;

		Utility.GenerateUtility(playerData.UtilityLevelBonus, RoomGameData, RoomSaveData);
        double speedUpSpeedMulti = 1;
        double speedUpProfitMulti = 1;


        double timeTaken = RoomGameData.baseTimeTaken / RoomSaveData.utilitySpeedMulti;

        foreach (Upgrade upgrade in RoomSaveData.buildSpeedUpUpgrades)
        {
			// Upgrade values are percentages. For example, 50 gives 1 / (1 − 0.5) = 2, which
			// halves the cycle time.
			double value = upgrade.value * 0.01f;

            double inverse = 1 - value;

            double fractionMultiplier = 1 / inverse;

            // Once the cycle is at or below one second, further speed upgrades raise profit
            // instead. For example, with a 4 s base and two 50% upgrades, the time drops to 2 s
            // and then 1 s, and a third upgrade doubles profit.
            if (timeTaken <= 1) {
				speedUpProfitMulti *= fractionMultiplier;
			}

            else {
				speedUpSpeedMulti *= fractionMultiplier;
				timeTaken /= fractionMultiplier;
            }


		}

		RoomSaveData.speedUpProfitMulti = speedUpProfitMulti.FixMassiveDouble();
		RoomSaveData.speedUpSpeedMulti = speedUpSpeedMulti.FixMassiveDouble();
	}

	/// <summary>
	/// Each upgrade multiplies the running value by 1 / (1 − value/100). For example, 20 gives
	/// ×1.25, and with no upgrades the value stays 1.
	/// </summary>
	public void GenerateCostReductionUpgrade() {


        double cost = 1;

        foreach (Upgrade reduction in RoomSaveData.costReductionUpgrades)
        {
            double raw = ((1 - (reduction.value * 0.01f)));

            double afterRaw = cost * raw;

            double fraction = cost / afterRaw;

            cost *= fraction;

        }

        RoomSaveData.costReductionMulti = cost;

    }

	/// <summary>
	/// Profit multiplier is the product of all upgrade values. For example, 2 and 3 give 6, and no
	/// upgrades give 1.
	/// </summary>
	public void GenerateMultiplyProfitUpgrade() {

		double profit = 1;

		foreach (Upgrade upgrade in RoomSaveData.multiplyProfitUpgrades) {
			profit *= upgrade.value;
		}

        RoomSaveData.profitMulti = profit;

    }
}
