/*
 * Schedules and spawns the game's random rewards. Two coroutines started in Awake restart
 * themselves to add NPC speech bubbles and to roll random events. Each event is either a screen
 * flyer (balloons or a flying object) or a news pop-up. PlayerData.RandomEventCount steers that
 * choice: flyers raise it and news resets it, so news grows likelier the longer only flyers
 * appear. News pop-ups reuse one shared RandomEventPopUp whose option action grants a reward
 * computed when the pop-up is built, sized by the static Generate methods from current income,
 * prestige and research costs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using IcyUtils;

namespace RandomEvents
{
    /// <summary>
    /// Kept as a single instance: Awake destroys any later copy, and OnDestroy clears the static
    /// reference.
    /// </summary>
    public class RandomEventManager : MonoBehaviour
    {
        /// <summary>
        /// Parent transform under which balloons and flyers are instantiated.
        /// </summary>
        [SerializeField]
        Transform RandomEventPanel;

        // RANDOM EVENTS //
        [Header("Random Event prefabs")]
        [SerializeField]
        GameObject RandomEventFlyer;
        [SerializeField]
        GameObject Balloon;
        [SerializeField]
        List<Sprite> balloonSprites;
        [SerializeField]
        RandomEventPopUp newsPopUp;
        [SerializeField]
        UpgradesPanel upgradePanel;
        [SerializeField]
        ProfitSinceAway welcomeBackPopUp;
        /// <summary>
        /// Inclusive gem range; GenerateFreeGems adds one to the maximum because the integer
        /// Random.Range excludes its upper bound.
        /// </summary>
        private const int minimumFreeGems = 1;
        private const int maximumFreeGems = 3;

        // ENUMS //
        public enum NewsType
        {
            Prestige,
            Upgrade,
            Research,
            FreeBuildings,
            Gems
        }

        public enum RandomEventType
        {
            ScreenFlyer,
            News,
        }
        /// <summary>
        /// Seconds waited since the last speech bubble spawned; raised before each wait and reset
        /// to zero on every spawn.
        /// </summary>
        [Header("Speech bubble waits")]
        private float timeWaited;
        /// <summary>
        /// Seconds of waiting needed per existing speech bubble before another may spawn, once at
        /// least one exists.
        /// </summary>
        [SerializeField]
        float speechBubbleMultiWait = 180;
        [SerializeField]
        private float minimumSpeechBubbleWait = 30;
        [SerializeField]
        private float maximumSpeechBubbleWait = 40;

        /// <summary>
        /// Bounds in seconds for the random delay between event rolls; Awake and each
        /// SpawnRandomEvent run draw a fresh value.
        /// </summary>
        [Header("Random Event Times")]
        [SerializeField]
        private float minimumRandomEventWait = 45;
        [SerializeField]
        private float maximumRandomEventWait = 90;

        [Header("News Event Sprites")]
        [SerializeField]
        private Sprite iapCurrencySprite;
        [SerializeField]
        private Sprite prestigeSprite;
        [SerializeField]
        private Sprite investorSprite;
        [SerializeField]
        private Sprite scienceGuySprite;

        // INSTANCE //
        private static RandomEventManager instance;
        public static RandomEventManager Instance
        {
            get { return instance; }
        }


        // GENERATION! //
        public static double GenerateLowFlatProfit()
        {
            // Minutes of income in [20, 40]; e.g. a roll of 0.5 gives 30 minutes, so at 10 cash
            // per second bigProfit is 10 × 30 × 60 = 18000.
            double minutes = 20 + (UnityEngine.Random.Range(0f, 1f) * 20);
            double bigProfit = CostGenerator.Instance.GetCashPerSecondTotal() * minutes * 60;

            // With no income yet, fall back on the upgrade-based amount alone.
            if (bigProfit == 0) return GenerateFlatProfit();

            double flatProfit = GenerateFlatProfit();
            if (flatProfit == 0) return bigProfit;

            // Takes the smaller of the two, so with 18000 of income and a flat value of 5000 the
            // result is 5000.
            return Math.Min(bigProfit, flatProfit);
        }

        public static double GenerateFlatProfit()
        {
            // Multiplier in [0.9, 1.3] applied to the value PlayerData.GetCheapestUpgrades(1)
            // returns.
            double mult = 0.9 + (UnityEngine.Random.Range(0f, 1f) * 0.4);
            return PlayerData.Instance.GetCheapestUpgrades(1) * mult;
        }

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;

            // Coroutines are started by name, the same way each run restarts itself; both get a
            // random first delay.
            StartCoroutine("SpawnRandomEvent", UnityEngine.Random.Range(minimumRandomEventWait, maximumRandomEventWait));
            StartCoroutine("SpawnSpeechBubbleOnNpc", UnityEngine.Random.Range(minimumSpeechBubbleWait, maximumSpeechBubbleWait));
        }

        IEnumerator SpawnSpeechBubbleOnNpc(float waitTime)
        {
            // The wait is counted before yielding, so timeWaited already includes this wait when
            // checked below.
            timeWaited += waitTime;
            // Real-time wait, so it is unaffected by changes to Time.timeScale.
            yield return new WaitForSecondsRealtime(waitTime);

            // With no bubble present one spawns every cycle; otherwise the needed total grows with
            // the bubble count, e.g. 2 bubbles at the default 180 need 360 seconds, about 9 to 12
            // cycles of 30–40 seconds.
            if (PlayerData.Instance.SpeechBubbles < 1) {
                PlayerData.Instance.SpawnSpeechBubble();
                timeWaited = 0;
            }
            else if (timeWaited >= speechBubbleMultiWait * PlayerData.Instance.SpeechBubbles)
            {
                PlayerData.Instance.SpawnSpeechBubble();
                timeWaited = 0;
            }


            // Starts a fresh coroutine for the next cycle instead of looping, so this run ends
            // here.
            StartCoroutine("SpawnSpeechBubbleOnNpc", UnityEngine.Random.Range(minimumSpeechBubbleWait, maximumSpeechBubbleWait));
        }

        IEnumerator SpawnRandomEvent(float waitTime)
        {
            yield return new WaitForSecondsRealtime(waitTime);

            // No events appear until the tutorial is past ProfitExplanationCheck, but the loop
            // keeps rescheduling.
            if (PlayerData.Instance.TutorialPhase > TutorialPhase.ProfitExplanationCheck)
                GenerateRandomEvent();

            StartCoroutine("SpawnRandomEvent", UnityEngine.Random.Range(minimumRandomEventWait, maximumRandomEventWait));
        }

        public void GenerateRandomEvent(RandomEventType eventType)
        {
            switch (eventType) {
                case RandomEventType.News:
                {
                    // Choosing news resets the counter that GenerateRandomEvent() uses to make
                    // news likelier.
                    PlayerData.Instance.RandomEventCount = 0;
                        List<NewsType> potentialTypes = new List<NewsType>();
                        // Prestige and Gems are never filtered out, so the candidate list always
                        // holds at least two types.
                        foreach (NewsType type in Enum.GetValues(typeof(NewsType)))
                        {
                            // generate multiple buildings // 
                            if (type == NewsType.FreeBuildings && PlayerData.Instance.TotalRooms <= 0) {
                                continue;
                            }
                            // generate upgrade //
                            if (type == NewsType.Upgrade && PlayerData.Instance.Upgrades.Count <= 0)
                            {
                                continue;
                            }
                            // generate research //
                            if (type == NewsType.Research && PlayerData.Instance.Researching)
                            {
                                continue;
                            }
                            potentialTypes.Add(type);
                        }
                        NewsType chosenNews = Utilities.RandomArrayElement(potentialTypes);
                        DisplayNewsEvent(chosenNews);
                }

                break;

                case RandomEventType.ScreenFlyer:
                    // Each flyer raises the counter, pushing later rolls towards news.
                    PlayerData.Instance.RandomEventCount++;
                // Integer Range excludes 2, so balloons and the flying event each have a 1 in 2
                // chance.
                int rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0) GenerateBalloons();
                else GenerateFlyingEvent();
                break;
            }
        }

        public void GenerateBalloons()
        {
            // 5 to 10 balloons, since the upper bound is exclusive.
            int totalBalloons = UnityEngine.Random.Range(5, 11);
            // The total reward is split evenly, e.g. 6000 across 6 balloons gives 1000 each.
            double balloonCash = GenerateLowFlatProfit() / totalBalloons;

            for (int i = 0; i < totalBalloons; i++)
            {
                // Each balloon gets its own randomly picked sprite.
                Instantiate(Balloon, RandomEventPanel)
                    .GetComponent<BalloonRandomEvent>()
                    .SetBalloon(Utilities.RandomArrayElement(balloonSprites), balloonCash);
            }
        }

        public void GenerateFlyingEvent()
        {
            // The flyer is handed the welcome-back pop-up for its double profits offer.
            Instantiate(RandomEventFlyer, RandomEventPanel).GetComponent<FlyingRandomEvent>()
                .SetDoubleProfitsPopUp(welcomeBackPopUp);
        }

        /// <summary>
        /// Reward for a FreeBuildings news event: the room type and how many rooms are added to its
        /// roomsOwned.
        /// </summary>
        public struct FreeBuildings
        {
            public RoomType type;
            public long amount;
            public FreeBuildings(RoomType _type, long _amount)
            {
                type = _type;
                amount = _amount;
            }
        }

        /// <summary>
        /// Each case fills the shared newsPopUp with a sprite, text and reward action, then shows
        /// it. The reward amount is computed first and captured by the lambda, so the number shown
        /// in the option text is the one granted.
        /// </summary>
        private void DisplayNewsEvent(NewsType type)
        {
            switch (type)
            {
                case NewsType.FreeBuildings:
                    FreeBuildings free = GenerateFreeBuildings();
                    Debug.Log("free building amount: " + free.amount);
                    newsPopUp.SetSprite(MascotSprites.Instance.GetMascot(free.type));
                    newsPopUp.SetTopText("Wow! The " + Room.RoomTypeToString(free.type) + " has won a competition, Claim your prize!");
                    newsPopUp.SetRandomOptionAction(() => {
                        PlayerData.Instance.GetRoomPlayerData(free.type).roomsOwned += free.amount;
                    }, MascotSprites.Instance.GetRoomLogo(free.type));
                    newsPopUp.SetSecondOptionText(free.amount
                        + " FREE " + Room.RoomTypeToString(free.type).ToUpper());
                    newsPopUp.SetActive(true);
                    break;

                case NewsType.Gems:
                    int gems = GenerateFreeGems();
                    newsPopUp.SetTopText("Everyone has been working so hard! Take this bonus!");
                    newsPopUp.SetSprite(scienceGuySprite);
                    newsPopUp.SetRandomOptionAction(() => {
                        PlayerData.Instance.GetGems(gems);
                    }, iapCurrencySprite);
                    newsPopUp.SetSecondOptionText(gems
                        + " FREE GEM" + (gems > 1 ? "S" : string.Empty));
                    newsPopUp.SetActive(true);
                    break;

                case NewsType.Prestige:
                    double prestige = GenerateFreePrestige();
                    newsPopUp.SetTopText("Hey Boss, There's a new round of investments. Here's your options!");
                    newsPopUp.SetSprite(investorSprite);
                    newsPopUp.SetRandomOptionAction(() => {
                        PlayerData.Instance.AddExtraPrestige(prestige);
                    }, prestigeSprite);
                    newsPopUp.SetSecondOptionText(Utilities.LargeNum(prestige) + " FREE PRESTIGE POINTS");
                    newsPopUp.SetActive(true);
                    break;

                case NewsType.Research:
                    RoomType roomtype = Utilities.RandomArrayElement(Enum.GetValues(typeof(RoomType)).Cast<RoomType>().ToList());
                    newsPopUp.SetTopText("Sales are through the roof! Take your share!");
                    ResearchType freeResearch = GenerateFreeResearch();
                    newsPopUp.SetSprite(scienceGuySprite);
                    newsPopUp.SetRandomOptionAction(() => {
                        PlayerData.Instance.StartResearch(freeResearch);
                        PlayerData.Instance.EndResearch(0);
                    }, MascotSprites.Instance.GetMascot(freeResearch));
                    // The shown level is ResearchLevelBonus plus 2, read when the pop-up is built.
                    newsPopUp.SetSecondOptionText("FREE " + freeResearch.ToString().ToUpper() + " LVL "
                        + (PlayerData.Instance.ResearchLevelBonus(freeResearch) + 2));
                    newsPopUp.SetActive(true);
                    break;

                case NewsType.Upgrade:
                    // Index 0 exists here because Upgrade is only offered when Upgrades.Count is
                    // above zero; the text describes this first upgrade, while the reward itself
                    // comes from upgradePanel.GetFreeUpgrade().
                    Upgrade upgrade = PlayerData.Instance.Upgrades[0];

                    newsPopUp.SetSprite(MascotSprites.Instance.GetMascot(upgrade.room_type));
                    newsPopUp.SetTopText("The " + Room.RoomTypeToString(upgrade.room_type) + " profits are amazing! Here's your bonus!");
                    newsPopUp.SetRandomOptionAction(() => {
                        upgradePanel.GetFreeUpgrade();
                    }, MascotSprites.Instance.GetRoomLogo(upgrade.room_type));
                    newsPopUp.SetSecondOptionText(
                        "FREE UPGRADE - " + Room.RoomTypeToString(upgrade.room_type) + " " + upgrade.Level);
                    newsPopUp.SetActive(true);
                    break;

                default:
                    return;
            }
        }
        /// <summary>
        /// Picks the event kind for one scheduled roll. Nothing happens below 5 total rooms, and a
        /// flyer is forced while another pop-up is open so the news pop-up is not opened over it.
        /// Otherwise RandomEventCount decides: at 5 or below a flyer, at 10 or more news, and in
        /// between news with chance count/9, e.g. a count of 7 wins on rolls 1–7 of 1–9.
        /// </summary>
        public void GenerateRandomEvent()
        {
            if (PlayerData.Instance.TotalRooms < 5) return;
            const int guaranteedNewsCount = 10;

            if (PopUps.PopUpManager.Instance.IsPopUpPresent)
            {
                GenerateRandomEvent(RandomEventType.ScreenFlyer);
                return;
            }

            int halfPoint = guaranteedNewsCount / 2;
            int currentNumber = PlayerData.Instance.RandomEventCount;
            if (currentNumber > halfPoint)
            {
                if (currentNumber >= guaranteedNewsCount)
                {
                    GenerateRandomEvent(RandomEventType.News);
                }
                else 
                {
                    // Integer Range excludes guaranteedNewsCount, so rolls run 1–9 and a count of
                    // 9 always yields news.
                    int roll = UnityEngine.Random.Range(1, guaranteedNewsCount);
                    if (roll <= currentNumber) GenerateRandomEvent(RandomEventType.News);
                    else GenerateRandomEvent(RandomEventType.ScreenFlyer);
                }
            }
            else GenerateRandomEvent(RandomEventType.ScreenFlyer);
        }

        public static double GenerateFreePrestige()
        {
            // 5% of prestige rounded up with a floor of 10, e.g. 1000 gives 50, while 100 gives 5
            // and is raised to 10.
            double freePrestige = Math.Ceiling(PlayerData.Instance.Prestige * 0.05);
            if (freePrestige < 10) freePrestige = 10;
            return freePrestige;
        }

        public static int GenerateFreeGems()
        {
            return UnityEngine.Random.Range(minimumFreeGems, maximumFreeGems + 1);
        }

        public static ResearchType GenerateFreeResearch()
        {
            // Next cost of each of the four research lines at the player's current level.
            double[] potentialResearch = new double[]
            {
                Utility.GenerateCost(PlayerData.Instance.UtilityLevel),
                Marketing.GenerateCost(PlayerData.Instance.MarketingLevel),
                Outsourcing.GenerateCost(PlayerData.Instance.OutsourcingLevel),
                Synergy.GenerateCost(PlayerData.Instance.SynergyLevel),
            };

            // On equal costs Array.IndexOf returns the first match, so earlier entries win ties.
            int index = Array.IndexOf(potentialResearch, potentialResearch.Min());
            // Offset by one: array position 0 maps to ResearchType value 1, so the array order
            // must follow the enum order from value 1.
            return (ResearchType)(index + 1);
        }

        public static FreeBuildings GenerateFreeBuildings()
        {
            List<RoomType> potentialTypes = new List<RoomType>();
            foreach (RoomType type in Enum.GetValues(typeof(RoomType)))
            {
                // Only room types whose RoomsOwnedBonus is above zero are candidates.
                if (PlayerData.Instance.GetRoomPlayerData(type).RoomsOwnedBonus > 0)
                {
                    potentialTypes.Add(type);
                }
            }
            RoomType chosenRoom = Utilities.RandomArrayElement(potentialTypes);
            double flatRoomProfit = GenerateFlatProfit();
            long totalBuildings = GetTotalBuildingAmount(chosenRoom, flatRoomProfit);

            return new FreeBuildings(chosenRoom, totalBuildings);
        }
        private static long GetTotalBuildingAmount(RoomType type, double money)
        {
            RoomGameData gameData = PlayerData.Instance.GetRoomGameData(type);
            RoomPlayerData playerData = PlayerData.Instance.GetRoomPlayerData(type);
            // Asks CostGenerator for the maximum count it reports for this budget, given the
            // room's game and player data.
            CostGenerator.Instance.GenerateCostMax(out long max, gameData, playerData, money);

            // If the budget yields less than one building, a random 5–10 is given instead.
            if (max < 1)
            {
                max = UnityEngine.Random.Range(5, 11);

            }

            return max;
        }

        private void OnDestroy()
        {
            // Only the live instance clears the reference, so a duplicate destroyed in Awake
            // leaves it intact.
            if (instance == this)
                instance = null;
        }
    } 
}
