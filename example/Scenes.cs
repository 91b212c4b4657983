/*
 * Builds the game's two scenes in code. Register seeds the plug-in answers and gives SceneManager
 * one builder per scene index. Each builder creates GameObjects, adds components and wires their
 * fields through the reflection helpers Set, Get and Field. BuildGame first assigns the shared
 * static canvas and prefabs transforms that the later helpers parent objects under, so Prefab only
 * works once a game build has begun. Many references are set only after both ends exist, so the
 * order of steps in BuildGame matters. ScreenText and Path read the built hierarchy back as sorted
 * text lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdColony;
using Notifications;
using PopUps;
using RandomEvents;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EmpirePenguins
{
    /// <summary>
    /// The game's two scenes, as the Unity scene files hold them: the objects with the game's components,
    /// the references between them and to their prefabs, and the buttons' persistent listeners.
    /// Widgets and art that no line here sets are the engine stand-in's blank placeholders.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// World sizes shared by every room. Rooms stack at y = RoomHeight * (int)type, and the
        /// tower's scroll caps are multiples of RoomHeight.
        /// </summary>
        public const float RoomWidth = 1000, RoomHeight = 400;

        /// <summary>
        /// Must run before SceneManager.LoadScene, because the builders exist only once registered
        /// and the answers must be in place before any component of either scene is created.
        /// </summary>
        public static void Register()
        {
            // the phone's state, as the plug-ins answer it
            AndroidJavaObject.Answers["fromNotification"] = -1;
            AndroidJavaObject.Answers["getBannerHeight"] = 150;
            AndroidJavaObject.Answers["isBannerShown"] = true;

            // Index 0 is the scene Program loads first; BuildGame is kept under index 1 and runs
            // only when that index is loaded.
            SceneManager.Register(0, BuildLoadingScreen);
            SceneManager.Register(1, BuildGame);
        }

        /// <summary>Each active text widget, by object path.</summary>
        public static IEnumerable<string> ScreenText()
        {
            // Gathers both TextMeshPro and legacy Text widgets, drops those whose text is the
            // empty string, and prefixes each line with the object path. The ordinal sort makes
            // the output independent of creation order and culture; uppercase sorts before
            // lowercase, so "Canvas/B" comes before "Canvas/a".
            return UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != "").Select(t => Path(t.transform) + ": " + t.text)
                .Concat(UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "").Select(t => Path(t.transform) + ": " + t.text))
                .OrderBy(line => line, StringComparer.Ordinal);
        }

        public static string Path(Transform t)
        {
            // Recurses up to the root and joins the names with '/', so a TopBar object under the
            // Canvas root yields "Canvas/TopBar".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        private static void BuildLoadingScreen()
        {
            // The loading screen is only a root Canvas with one child holding StartLoadingScreen.
            Add<StartLoadingScreen>("LoadingScreen", Make("Canvas", null).transform);
        }

        /// <summary>
        /// Shared between BuildGame and the helpers: Prefab parents templates under prefabs. Both
        /// fields keep the objects of the most recent game build.
        /// </summary>
        private static Transform canvas, prefabs;

        private static void BuildGame()
        {
            // BannerAdCompensator later receives this same CanvasScaler, and the 1080 x 1920 size
            // matches the random event panel set further down.
            canvas = Make("Canvas", null).transform;
            canvas.gameObject.AddComponent<CanvasScaler>();
            Size(canvas, 1080, 1920);
            // Templates sit under this inactive root so they stay out of the active scene, and
            // ScreenText does not list their text.
            prefabs = Make("Prefabs", null, false).transform;

            // Script execution order: sound, pop-ups, purchases and costs before the player's data, then the rest
            var music = new AudioMixerGroup { name = "Music" };
            // These two mixer groups are shared instances: SoundController gets both, each
            // SoundSource gets the SoundFX group, and SettingsPanel gets both, so the settings act
            // on the same groups the sounds play through.
            var sfx = new AudioMixerGroup { name = "SoundFX" };
            var sound = Add<SoundController>("SoundController", null);
            Set(sound, "musicMixerGroup", music);
            Set(sound, "soundEffectMixerGroup", sfx);
            // One child per SoundType value, named after it. The clip already held in the source's
            // clip field is renamed rather than replaced, so that field must be non-null once the
            // component is added, or the rename throws NullReferenceException.
            foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
            {
                var source = Add<SoundSource>(type.ToString(), sound.transform);
                Set(source, "type", type);
                Set(source, "group", sfx);
                Get<AudioClip>(source, "clip").name = type.ToString();
            }

            var popUps = Add<PopUpManager>("PopUps", canvas);
            // The three layers come from PopUpManager's own fields, so they are read right after
            // adding it; every pop-up below is parented under one of them.
            Transform inGame = Get<Transform>(popUps, "InGamePopUpParent");
            Transform overlay = Get<Transform>(popUps, "ScreenOverlayPopUpParent");
            Transform advert = Get<Transform>(popUps, "AdvertPopUpParent");

            // PlayerData follows IAPContainer and CostGenerator. Its pop-up fields are filled only
            // further down, once those pop-ups exist.
            var iap = Add<IAPContainer>("IAPContainer", null);
            Add<CostGenerator>("CostGenerator", null);
            var player = Add<PlayerData>("PlayerData", null);

            // prefabs
            var spriteExploder = Prefab<SpriteExploder>("SpriteExploder");
            var fragment = Prefab<SpriteExploderFragment>("SpriteExploderFragment");
            // The fragment's rectTransform field points at its own transform. The fragment
            // template is then given to the exploder, whose possibleSprites holds a single
            // Confetti sprite.
            Set(fragment, "rectTransform", fragment.transform);
            Set(spriteExploder, "fragmentPrefab", fragment.gameObject);
            Set(spriteExploder, "possibleSprites", new[] { Sprite("Confetti") });
            var floatingMoney = Prefab<FloatingMoney>("FloatingMoney");
            var cashFly = Prefab<CashFlyObject>("FlyingCash");
            cashFly.gameObject.AddComponent<Image>();
            // Both spawners share the FlyingCash template, and the flag picks the one sprite they
            // fly: Cash for the first, Gem for the second. IAPContainer gets the gem spawner, with
            // the canvas as the parent to spawn into.
            var cashSpawner = Spawner("CashSpawner", cashFly, true);
            var gemSpawner = Spawner("GemSpawner", cashFly, false);
            Set(iap, "gemSpawner", gemSpawner);
            Set(iap, "gemSpawnParent", canvas);

            // pop-ups
            var spendGems = PopUp<SpendGemsPopUp>("SpendGemsPopUp", PopUpType.ScreenOverlay, overlay);
            var notEnoughGems = PopUp<NotEnoughGemsPopUp>("NotEnoughGemsPopUp", PopUpType.ScreenOverlay, overlay);
            var noVideo = PopUp<NoVideoAdPopUp>("NoVideoAdPopUp", PopUpType.ScreenOverlay, overlay);
            var welcomeBack = PopUp<ProfitSinceAway>("WelcomeBackPopUp", PopUpType.Prestige, inGame);
            Set(welcomeBack, "cashSpawner", cashSpawner);
            // The welcome-back pop-up reuses the cash spawner and gets its two speech lines as
            // plain strings.
            Set(welcomeBack, "generalisedSpeechBubble", "Look what you found, Boss!");
            Set(welcomeBack, "timeSinceSpeechBubble", "Welcome back, Boss! While you were away you earned:");
            var timeWarp = PopUp<DailyTimeWarpPopUp>("DailyTimeWarpPopUp", PopUpType.Prestige, inGame);
            var retrievedGem = PopUp<PopUp>("RetrievedGemPopUp", PopUpType.ScreenOverlay, overlay);
            // RetrievedGem and the daily free gem each add a second component on the pop-up
            // object. The free-gem pop-up then links to the retrieved-gem pop-up and the gem
            // spawner.
            retrievedGem.gameObject.AddComponent<RetrievedGemPopUp>();
            var freeGem = PopUp<FreeGemPopUp>("FreeGemPopUp", PopUpType.Prestige, inGame);
            freeGem.gameObject.AddComponent<DailyFreeGemPopUp>();
            Set(freeGem, "retrievedGemPopUp", retrievedGem);
            Set(freeGem, "gemSpawner", gemSpawner);
            var adBoost = PopUp<DoubleProfitPopUp>("DoubleProfitPopUp", PopUpType.Prestige, inGame);
            var news = PopUp<RandomEventPopUp>("NewsPopUp", PopUpType.Prestige, inGame);
            var quit = PopUp<PopUp>("QuitGamePrompt", PopUpType.ScreenOverlay, overlay);
            // The quit prompt's Yes button calls PopUpManager.QuitGame, and PopUpManager receives
            // the prompt through its QuitGamePrompt field below.
            Button(quit.transform, "Yes", popUps.QuitGame);
            var rateMe = PopUp<PopUp>("EnjoyingGamePopUp", PopUpType.ScreenOverlay, overlay);
            // The Rate button marks the player as asked before opening the store page, then hides
            // the prompt.
            Button(rateMe.transform, "Rate", () => { PlayerData.Instance.AskedToRate = true; PluginInterface.NativeInstance.OpenStoreToRate(); rateMe.SetActive(false); });
            var removeAds = PopUp<PopUp>("RemoveAdsPopUp", PopUpType.Advert, advert);
            // The remove-ads pop-up holds a ShopButton for IAPKey.RemoveAds; the shop's gems tab
            // builds a second button for the same key further down.
            Shop(removeAds.transform, IAPKey.RemoveAds);
            Set(popUps, "QuitGamePrompt", quit);
            Set(popUps, "enjoyingGamePopUp", rateMe);
            Set(popUps, "RemoveAdsPopUp", removeAds);
            // The interstitial loader starts inactive under the advert layer and is shared by
            // PopUpManager and VideoAdManager.
            var loader = Add<InterstitialLoading>("InterstitialLoading", advert, false);
            Set(popUps, "interstitialLoading", loader);

            // PlayerData's pop-up fields are filled only now, after those pop-ups exist.
            Set(player, "WelcomeBackPopUp", welcomeBack);
            Set(player, "spendGemsPopUp", spendGems);
            Set(player, "notEnoughGemsPopUp", notEnoughGems);

            // services
            var video = Add<VideoAdManager>("VideoAdManager", null);
            // One zone per AdType name, in declared order, with that name as both identifier and
            // reward name.
            Set(video, "androidIds", Enum.GetNames(typeof(VideoAdManager.AdType)).Select(n => new Zone { Identifier = n, RewardName = n }).ToArray());
            Set(video, "failedToRecievePopUp", noVideo);
            Set(video, "dailyTimeWarpPopUp", timeWarp);
            Set(video, "profitSinceAway", welcomeBack);
            Set(video, "interstitialLoader", loader);
            Add<MascotSprites>("MascotSprites", null);
            Add<GameNotificationManager>("GameNotifications", canvas);
            Add<AdMobIntegration>("AdMobIntegration", null);
            Add<DataController>("DataController", null);
            var tiers = Add<RoomTierManager>("RoomTierManager", null);
            // Three tiers: the first keeps its default colours, the second has a clear inside
            // colour, and the third a clear outline colour.
            Set(tiers, "tiers", new List<RoomTierData> { new RoomTierData(), new RoomTierData { insideColor = Color.clear }, new RoomTierData { outlineColor = Color.clear } });

            var npc = Prefab<NPC>("Penguin");
            var builder = Prefab<BuilderNPC>("Builder");
            var npcs = Add<NPCLoader>("NPCLoader", null);
            // NPCLoader gets the templates' GameObjects, not their components.
            Set(npcs, "npcPrefab", npc.gameObject);
            Set(npcs, "builderPrefab", builder.gameObject);

            // the camera and the tower
            var camera = Add<Camera>("Main Camera", null);
            camera.gameObject.AddComponent<CameraResizer>();
            // The camera sits at y = 1800 and z = -10, in front of the tower, whose rooms start at
            // y = 0.
            camera.transform.position = new Vector3(0, 1800, -10);
            var tower = Add<TowerTiers>("Tower", null);
            // TowerTierData is a non-public nested type. Each entry is therefore created with
            // Activator.CreateInstance and added through the non-generic IList view of the tiers
            // list, which must already be non-null.
            var towerTier = typeof(TowerTiers).GetNestedType("TowerTierData", BindingFlags.NonPublic);
            var towerTiers = (System.Collections.IList)Get<object>(tower, "tiers");
            // Two tiers, unlocked at 0 and 1e9 money. Their roof sprites are named from the
            // double's text, giving "Roof0" and "Roof1000000000".
            foreach (double money in new[] { 0d, 1e9 })
            {
                var tier = Activator.CreateInstance(towerTier);
                Set(tier, "moneyRequired", money);
                Set(tier, "top", Sprite("Roof" + money));
                towerTiers.Add(tier);
            }
            var scroll = tower.gameObject.AddComponent<TowerScrollClamp>();
            // Scroll caps in world y: hard bottom -400, soft bottom -200, soft top 4400 (11 rooms
            // up) and hard top 4800 (12 rooms up). Each moves a Transform the clamp already holds.
            Get<Transform>(scroll, "botHardCap").position = new Vector3(0, -RoomHeight, 0);
            Get<Transform>(scroll, "botSoftCap").position = new Vector3(0, -RoomHeight / 2, 0);
            Get<Transform>(scroll, "topSoftCap").position = new Vector3(0, RoomHeight * 11, 0);
            Get<Transform>(scroll, "topHardCap").position = new Vector3(0, RoomHeight * 12, 0);
            // The roof's sprite renderer is set only after all rooms exist, to the last room's
            // StoreImage.
            var roof = Add<HardCapMover>("Roof", tower.transform);

            // shops
            var rooms = new List<Room>();
            var roomUI = Make("RoomUI", canvas).transform;
            // Each room is a child of the tower at y = RoomHeight * (int)type, so a type with
            // value 3 sits at y = 1200.
            foreach (RoomType type in Enum.GetValues(typeof(RoomType)))
            {
                var room = Add<Room>(type.ToString(), tower.transform);
                room.transform.position = new Vector3(0, RoomHeight * (int)type, 0);
                Set(room, "roomType", type);
                Set(room, "roomName", Room.RoomTypeToString(type));
                Set(room, "spriteExploder", spriteExploder.gameObject);
                Set(room, "floatingMoney", floatingMoney.gameObject);
                // Size casts to RectTransform, so the StoreImage renderer's transform must be one,
                // or the cast throws InvalidCastException.
                Size(Get<SpriteRenderer>(room, "StoreImage").transform, RoomWidth, RoomHeight);
                // The walls sit at -500 and +500 locally, the room's half width, so they bound its
                // 1000-wide image.
                Get<Transform>(room, "leftWall").localPosition = new Vector3(-RoomWidth / 2, 0, 0);
                Get<Transform>(room, "rightWall").localPosition = new Vector3(RoomWidth / 2, 0, 0);
                Get<GameObject>(room, "builderAnimations").AddComponent<BuildAnimationScript>();
                var panel = Make(type.ToString(), roomUI).transform;
                RoomUIPanel open = null;
                // Two RoomUIPanel children per room, Open then Closed. Because false comes first,
                // the ?? keeps the Open panel in open, and that panel receives the TierUI.
                foreach (bool closed in new[] { false, true })
                {
                    var ui = Add<RoomUIPanel>(closed ? "Closed" : "Open", panel);
                    Set(ui, "closedRoomUI", closed);
                    Set(ui, "spriteExploderPrefab", spriteExploder.gameObject);
                    Set(ui, "MoneyPrefab", floatingMoney.gameObject);
                    Set(room, closed ? "closedRoomUI" : "openRoomUI", ui);
                    open = open ?? ui;
                }
                var tierUI = Add<TierUI>("Tier", open.transform);
                Set(tierUI, "roomType", type);
                // Four unlock ball images, Ball0 to Ball3, are created under the tier UI and
                // passed as a list.
                Set(tierUI, "unlockBallsInside", Enumerable.Range(0, 4).Select(i => Add<Image>("Ball" + i, tierUI.transform)).ToList());
                rooms.Add(room);
            }
            // PlayerData receives the rooms in RoomType order.
            Set(player, "gameRooms", rooms);
            Set(roof, "sRenderer", Get<SpriteRenderer>(rooms.Last(), "StoreImage"));

            // the screen
            var topBar = Add<TopBar>("TopBar", canvas);
            var compensator = Add<BannerAdCompensator>("BottomBar", canvas);
            Set(compensator, "canvasScaler", canvas.GetComponent<CanvasScaler>());
            Set(compensator, "bannerBottom", true);
            // The listener is added only after BuyCountButton exists, because Button takes its
            // listener before that component is created; passing null skips the helper's
            // AddListener.
            var buyCount = Button(compensator.transform, "BuyCount", null).gameObject.AddComponent<BuyCountButton>();
            buyCount.GetComponent<Button>().onClick.AddListener(buyCount.OnClick);

            // upgrades, research and investors
            var upgradesPopUp = PopUp<UpgradesPopUp>("UpgradesPopUp", PopUpType.Prestige, inGame);
            var upgrades = Add<UpgradesPanel>("UpgradesPanel", upgradesPopUp.transform);
            Set(upgrades, "spriteExploderPrefab", spriteExploder.gameObject);
            var upgradeButton = Prefab<UpgradesPanelButton>("UpgradeButton");
            // Each upgrade button template is an Image with a pressed-down Buy child, sized 1000 x
            // 200, and becomes the upgrade panel's template.
            Pressable(upgradeButton, "purchaseButton");
            Size(upgradeButton.transform, 1000, 200);
            Set(upgradeButton, "spriteExploderPrefab", spriteExploder.gameObject);
            Set(upgrades, "upgradeButtonPrefab", upgradeButton.gameObject);
            var research = Add<ResearchPanel>("ResearchPanel", upgradesPopUp.transform);
            var investors = Add<InvestorsPanel>("InvestorsPanel", upgradesPopUp.transform);
            var investorWarning = PopUp<InvestorWarning>("InvestorWarning", PopUpType.ScreenOverlay, overlay);
            Set(investorWarning, "investorPanel", investors);
            Button(investorWarning.transform, "Yes", investorWarning.PurchaseInvestor);
            var investorButton = Prefab<InvestorsPanelButton>("InvestorButton");
            Pressable(investorButton, "button");
            Size(investorButton.transform, 1000, 200);
            Set(investorButton, "spriteExploderPrefab", spriteExploder.gameObject);
            Get<MoneyText>(investorButton, "investorCost").money = false;
            Set(investors, "investorButtonPrefab", investorButton.gameObject);
            Set(investors, "spriteExploderPrefab", spriteExploder.gameObject);
            Set(investors, "InvestorWarningPopUp", investorWarning);
            Get<MoneyText>(investors, "BuyAllText").money = false;
            var upgradesTabs = Tabs(upgradesPopUp, upgrades.gameObject, research.gameObject, investors.gameObject);
            Set(upgradesPopUp, "investorsTab", upgradesTabs[2].gameObject);
            // The upgrades button opens the pop-up and carries the three alerts and the bounce
            // decoration.
            var upgradesButton = Button(canvas, "UpgradesButton", () => upgradesPopUp.SetActive(true)).transform;
            Alert<UpgradeAlert>(upgradesButton, upgradesTabs[0], "upgradesPanel", upgrades);
            Alert<ResearchAlert>(upgradesButton, upgradesTabs[1], "researchPanel", research);
            Alert<InvestorAlert>(upgradesButton, upgradesTabs[2], "investorsPanel", investors);

            // prestige
            var prestigeWarning = PopUp<PrestigeWarningPopUp>("PrestigeWarningPopUp", PopUpType.ScreenOverlay, overlay);
            var resetWithBonus = PopUp<ExtraPrestigePopUp>("ResetWithBonusPopUp", PopUpType.Prestige, inGame);
            var prestigeFinal = PopUp<PrestigeFinalPanel>("PrestigeFinalPanel", PopUpType.Prestige, inGame);
            Set(prestigeFinal, "minimumPrestigeWarning", 1.15f);
            Set(prestigeFinal, "warningPopUp", prestigeWarning);
            Set(prestigeFinal, "resetWithBonusPopUp", resetWithBonus);
            // Both the free and the gem prestige paths go through PrestigeFinalPanel; the gem
            // button is the panel's own SpendGemButton field.
            Button(prestigeFinal.transform, "Free", prestigeFinal.OnClickFree);
            Get<Button>(prestigeFinal, "SpendGemButton").onClick.AddListener(prestigeFinal.OnClickGem);
            var smallGain = PopUp<PopUp>("SmallPrestigePopUp", PopUpType.ScreenOverlay, overlay);
            // Confirming the small-gain warning hides it and opens the final prestige panel, the
            // same panel PrestigePanel holds as its prestigePopUp.
            Button(smallGain.transform, "Yes", () => { smallGain.SetActive(false); prestigeFinal.SetActive(true); });
            var prestigePopUp = PopUp<PopUp>("PrestigePopUp", PopUpType.Prestige, inGame);
            // The prestige pop-up is a plain PopUp with PrestigePanel added beside it.
            var prestige = prestigePopUp.gameObject.AddComponent<PrestigePanel>();
            Get<MoneyText>(prestige, "currentPrestigeText").money = false;
            Get<MoneyText>(prestige, "prestigeGainedText").money = false;
            Set(prestige, "warningPopUp", smallGain);
            Set(prestige, "prestigePopUp", prestigeFinal);
            Button(canvas, "PrestigeButton", () => prestigePopUp.SetActive(true));

            // shop
            var shopPopUp = PopUp<PopUp>("ShopPopUp", PopUpType.Prestige, inGame);
            shopPopUp.gameObject.AddComponent<BannerHider>();
            var gems = Add<GemsTab>("GemsTab", shopPopUp.transform);
            // One ShopButton per IAPKey value goes in the gems tab; the RemoveAds one is also
            // stored as noAdsIAP.
            foreach (IAPKey key in Enum.GetValues(typeof(IAPKey)))
            {
                var shop = Shop(gems.transform, key);
                if (key == IAPKey.RemoveAds)
                    Set(gems, "noAdsIAP", shop.gameObject);
            }
            var boosts = Make("BoostsTab", shopPopUp.transform).transform;
            // One boost button per ShopUpgrade value, each with a cost of 100.
            foreach (ShopUpgrade upgrade in Enum.GetValues(typeof(ShopUpgrade)))
            {
                var button = Add<ShopUpgradeButton>(upgrade.ToString(), boosts);
                Pressable(button, "upgradeButton");
                Set(button, "upgrade", upgrade);
                Set(button, "cost", 100);
                Set(button, "spriteExploderPrefab", spriteExploder.gameObject);
            }
            // Three consumables: a prestige claim costing 50 with 0 minutes; a one-day time warp
            // costing 20 for 24 * 60 = 1440 minutes; and a free 30-minute time warp linked to the
            // daily time-warp pop-up. The claim button is also the final panel's gem reset button.
            var gemPrestige = Consumable<ConsumablesButton>("ClaimPrestige", boosts, spriteExploder, ConsumablesButton.ConsumableType.ClaimPrestige, 50, 0);
            Consumable<ConsumablesButton>("TimeWarp1Day", boosts, spriteExploder, ConsumablesButton.ConsumableType.TimeWarp, 20, 24 * 60);
            var freeTimeWarp = Consumable<FreeTimeWarpButton>("FreeTimeWarp", boosts, spriteExploder, ConsumablesButton.ConsumableType.TimeWarp, 0, 30);
            Set(freeTimeWarp, "timeWarpPopUp", timeWarp);
            Set(prestigeFinal, "GemPrestigeResetButton", gemPrestige);
            // shopTabs[0] is the gems tab, which the side panel gets as gemPanel.
            var shopTabs = Tabs(shopPopUp, gems.gameObject, boosts.gameObject);
            Button(canvas, "ShopButton", () => shopPopUp.SetActive(true));

            // side panel
            var side = Add<SidePanelGrid>("SidePanel", canvas);
            Set(side, "freeGemPopUp", freeGem);
            Set(side, "timeWarpPopUp", timeWarp);
            Set(side, "WatchVideoPopUp", adBoost);
            Set(side, "shopPopUp", shopPopUp);
            // This GetComponent finds the manager only because Tabs added it to the shop pop-up
            // above; run before that call, it would set null.
            Set(side, "shopPanelManager", shopPopUp.GetComponent<MultiPanelPopUpManager>());
            Set(side, "gemPanel", shopTabs[0]);

            // settings
            var settingsPopUp = PopUp<PopUp>("SettingsPopUp", PopUpType.Prestige, inGame);
            var settings = Add<SettingsPanel>("SettingsPanel", settingsPopUp.transform);
            // The settings panel gets the same mixer groups the sounds use.
            Set(settings, "musicGroup", music);
            Set(settings, "sfxGroup", sfx);
            Button(canvas, "SettingsButton", () => settingsPopUp.SetActive(true));

            // unlocks
            var unlocksPopUp = PopUp<PopUp>("UnlocksPopUp", PopUpType.Prestige, inGame);
            // UnlockedCount is a Text with UnlockedCountUI beside it. Then each RoomType gets one
            // UnlockUI and one icon image, each tagged with the type.
            Add<Text>("UnlockedCount", unlocksPopUp.transform).gameObject.AddComponent<UnlockedCountUI>();
            foreach (RoomType type in Enum.GetValues(typeof(RoomType)))
            {
                Set(Add<UnlockUI>(type.ToString(), unlocksPopUp.transform), "roomtype", type);
                Set(Add<Image>(type + "Icon", unlocksPopUp.transform).gameObject.AddComponent<GetBuildingIcon>(), "type", type);
            }
            Button(canvas, "UnlocksButton", () => unlocksPopUp.SetActive(true));

            // random events
            var events = Add<RandomEventManager>("RandomEvents", null);
            // The event panel matches the canvas size. The balloon (150 x 200) and flyer (300 x
            // 150) templates each point their rectTransform field at their own transform.
            var eventPanel = Make("RandomEventPanel", canvas).transform;
            Size(eventPanel, 1080, 1920);
            var balloon = Prefab<BalloonRandomEvent>("Balloon");
            Size(balloon.transform, 150, 200);
            Set(balloon, "rectTransform", balloon.transform);
            // GetComponent returns whatever Image is already on the balloon object, or null when
            // there is none.
            Set(balloon, "image", balloon.GetComponent<Image>());
            Set(balloon, "FloatingCash", floatingMoney.gameObject);
            Set(balloon, "spriteExploder", spriteExploder.gameObject);
            var flyer = Prefab<FlyingRandomEvent>("Flyer");
            Size(flyer.transform, 300, 150);
            Set(flyer, "rectTransform", flyer.transform);
            Set(flyer, "cashSpawner", cashSpawner);
            Set(events, "RandomEventPanel", eventPanel);
            Set(events, "RandomEventFlyer", flyer.gameObject);
            Set(events, "Balloon", balloon.gameObject);
            // RandomEventManager receives the panel, the two templates, a single red balloon
            // sprite, and the news, upgrades and welcome-back objects.
            Set(events, "balloonSprites", new List<Sprite> { Sprite("RedBalloon") });
            Set(events, "newsPopUp", news);
            Set(events, "upgradePanel", upgrades);
            Set(events, "welcomeBackPopUp", welcomeBack);

            // tutorial: a panel per phase, in phase order
            var tutorials = Add<TutorialManager>("Tutorial", canvas);
            var panels = new List<Tutorial>();
            // Phases are visited in declared order and the loop stops at Finished, so Finished and
            // any phase declared after it get no panel. All panels start inactive.
            foreach (TutorialPhase phase in Enum.GetValues(typeof(TutorialPhase)))
            {
                if (phase == TutorialPhase.Finished)
                    break;
                Tutorial tutorial;
                // The two shop-buying phases use GetRoomsTutorial with a target: BuyMultipleShops
                // asks for 10 apartments, BuySecondShop for 1 cafe. These get no wait time and no
                // button listener.
                if (phase == TutorialPhase.BuyMultipleShops || phase == TutorialPhase.BuySecondShop)
                {
                    tutorial = Add<GetRoomsTutorial>(phase.ToString(), tutorials.transform, false);
                    Set(tutorial, "roomToGet", phase == TutorialPhase.BuyMultipleShops ? RoomType.Apartment : RoomType.Cafe);
                    Set(tutorial, "amountToGet", phase == TutorialPhase.BuyMultipleShops ? 10L : 1L);
                }
                else
                {
                    // BuyCycleMultiplier uses BuyCycleTutorial and every other phase a plain
                    // Tutorial. Each gets a 1-second wait, with its own OnClick attached to its
                    // OnClickButton.
                    tutorial = phase == TutorialPhase.BuyCycleMultiplier
                        ? (Tutorial)Add<BuyCycleTutorial>(phase.ToString(), tutorials.transform, false)
                        : Add<Tutorial>(phase.ToString(), tutorials.transform, false);
                    Set(tutorial, "tutorialWaitTime", 1f);
                    Get<Button>(tutorial, "OnClickButton").onClick.AddListener(tutorial.OnClick);
                }
                Set(tutorial, "phase", phase);
                panels.Add(tutorial);
            }
            // The manager gets the panels as an array in phase order.
            Set(tutorials, "tutorials", panels.ToArray());

            // cheats
            var cheats = Add<Cheats>("CheatsPanel", canvas);
            // Each cheat is a canvas-level button under the cheats panel wired to one Cheats
            // method.
            Button(cheats.transform, "DoubleMoney", cheats.DoubleMoney);
            Button(cheats.transform, "MaxMoney", cheats.MaxMoney);
            Button(cheats.transform, "SpawnFlyer", cheats.SpawnRandomFlyingEvent);
            Button(cheats.transform, "SpawnNews", cheats.SpawnRandomNewsEvent);
            Button(cheats.transform, "SpawnSpeechBubble", cheats.SpawnCashSpeechBubble);
            Button(cheats.transform, "GetGems", cheats.GetGems);
            Button(cheats.transform, "ResetSave", cheats.ResetSaveData);

            // decoration
            Add<ScaleBounce>("Bounce", upgradesButton);
            // The spinner lives under the NPC template, so every clone of the penguin carries its
            // own.
            Set(npc, "spinner", Add<SpinningTimer>("Spinner", npc.transform).gameObject);
            Add<InOutMovement>("Slide", compensator.transform);
            Add<VerticalOscillator>("Oscillate", compensator.transform);
            Add<RGBText>("Rainbow", compensator.transform);
            Add<PulseColour>("Pulse", compensator.transform);
            Add<GreyScaleFontSwitch>("GreyScale", compensator.transform);
            Add<UpperPanelSwapper>("UpperPanelSwapper", upgradesPopUp.transform);
            var indicator = Add<ScrollViewIndicator>("ScrollIndicator", upgradesPopUp.transform);
            // The indicator's ScrollRect gets a ScrollViewReset and scrolls the upgrades panel's
            // content, using its own RectTransform as the viewport.
            var scrollRect = Get<ScrollRect>(indicator, "scroll");
            scrollRect.gameObject.AddComponent<ScrollViewReset>();
            scrollRect.content = Get<RectTransform>(upgrades, "content");
            scrollRect.viewport = scrollRect.GetComponent<RectTransform>();
        }

        // ---- scene-file helpers ----

        public static GameObject Make(string name, Transform parent, bool active = true)
        {
            // A null parent makes a root object; the active flag is applied after parenting.
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Adds one component of type T on a new object and returns the component, not the
        /// GameObject.
        /// </summary>
        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Make(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// Templates go under the inactive prefabs root, so Prefab must not run before BuildGame
        /// assigns that root.
        /// </summary>
        private static T Prefab<T>(string name) where T : Component
        {
            return Add<T>(name, prefabs);
        }

        private static GameObject Spawner(string name, CashFlyObject flyingCash, bool isCash)
        {
            // IsCash decides which single sprite the spawner's list holds. Its existing
            // FlyingCashPrefab object is destroyed and replaced by the shared flying template.
            var spawner = Prefab<CashFlyToTop>(name);
            spawner.IsCash = isCash;
            // no blank child: the spawner waits until its children (the flying bills) are gone
            UnityEngine.Object.Destroy(Get<GameObject>(spawner, "FlyingCashPrefab"));
            Set(spawner, "FlyingCashPrefab", flyingCash.gameObject);
            Set(spawner, "flyingCashSprites", new List<Sprite> { Sprite(isCash ? "Cash" : "Gem") });
            return spawner.gameObject;
        }

        private static T PopUp<T>(string name, PopUpType type, Transform layer) where T : PopUp
        {
            // Every pop-up starts inactive and records its type; the caller picks a layer matching
            // that type.
            var popUp = Add<T>(name, layer, false);
            Set(popUp, "type", type);
            return popUp;
        }

        private static Button Button(Transform parent, string name, UnityAction onClick)
        {
            var button = Add<Button>(name, parent);
            // A null listener lets the caller attach one to a component added later.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        // a list or shop entry: an Image as its container, and the button that is pressed down on it
        private static void Pressable(Component entry, string buttonField)
        {
            // Adds the container Image and a child named Buy with PressedDownButton, stored in the
            // entry's named button field.
            entry.gameObject.AddComponent<Image>();
            Set(entry, buttonField, Add<PressedDownButton>("Buy", entry.transform));
        }

        private static ShopButton Shop(Transform parent, IAPKey key)
        {
            var shop = Add<ShopButton>(key.ToString(), parent);
            Pressable(shop, "button");
            Set(shop, "key", key);
            return shop;
        }

        private static T Consumable<T>(string name, Transform parent, SpriteExploder exploder, ConsumablesButton.ConsumableType type, int cost, int minutes) where T : ConsumablesButton
        {
            // consumableType is assigned directly, while cost, minutes and the exploder go through
            // reflection.
            var button = Add<T>(name, parent);
            Pressable(button, "button");
            button.consumableType = type;
            Set(button, "cost", cost);
            Set(button, "minutes", minutes);
            Set(button, "spriteExploderPrefab", exploder.gameObject);
            return button;
        }

        // the tab buttons of a multi-panel pop-up, one per panel; the first panel is shown first
        private static MultiPanelPopUp[] Tabs(PopUp popUp, params GameObject[] panels)
        {
            // Adds a MultiPanelPopUpManager to the pop-up, plus one tab child per panel named
            // after it, e.g. "UpgradesPanelTab". The array keeps panel order.
            var manager = popUp.gameObject.AddComponent<MultiPanelPopUpManager>();
            var tabs = panels.Select(panel =>
            {
                var tab = Add<MultiPanelPopUp>(panel.name + "Tab", popUp.transform);
                // tabButton gets whatever Button GetComponent finds on the tab's object.
                Set(tab, "tabButton", tab.GetComponent<Button>());
                Set(tab, "panel", panel);
                Set(tab, "popup", popUp);
                return tab;
            }).ToArray();
            Set(manager, "panels", tabs);
            // The manager's popUp field holds the first tab.
            Set(manager, "popUp", tabs[0]);
            return tabs;
        }

        private static void Alert<T>(Transform button, MultiPanelPopUp tab, string panelField, MonoBehaviour panel) where T : MultiPanelAlert
        {
            // The alert object is named after T, e.g. "UpgradeAlert". Its shaker object gets an
            // ExclamationShaker and starts hidden, and panelField names the alert's own field for
            // its panel.
            var alert = Add<T>(typeof(T).Name, button);
            Get<GameObject>(alert, "shaker").AddComponent<ExclamationShaker>().gameObject.SetActive(false);
            Set(alert, "tab", tab);
            Set(alert, panelField, panel);
        }

        /// <summary>
        /// Casts to RectTransform, so a plain Transform throws InvalidCastException.
        /// </summary>
        private static void Size(Transform transform, float width, float height)
        {
            ((RectTransform)transform).sizeDelta = new Vector2(width, height);
        }

        private static Sprite Sprite(string name)
        {
            // A bare sprite that carries only a name, such as "Confetti".
            return new Sprite { name = name };
        }

        public static void Set(object target, string field, object value)
        {
            // Sets any instance field that Field finds, public or not, including one declared on a
            // base class.
            Field(target, field).SetValue(target, value);
        }

        public static T Get<T>(object target, string field)
        {
            // The value is cast to T, so asking for the wrong type throws InvalidCastException; a
            // null field gives null for reference types.
            return (T)Field(target, field).GetValue(target);
        }

        private static FieldInfo Field(object target, string name)
        {
            // GetField on a derived type does not return private fields of its base classes, so
            // the search walks up the base types; the most derived match wins.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return field;
            }
            // Thrown with the runtime type's name when no level of the hierarchy declares the
            // field.
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
