/*
 * Keeps one scene-wide popup manager that tracks which popups are open and routes the Escape key
 * to close them. Prestige and InGameNoAd popups share a single slot, inGamePopUp, while every
 * other type is pushed onto a per-type stack in stackDictionary. AddPopUp and RemovePopUp read and
 * write both, and IsPopUpPresent reports whether either holds anything. Escape closes the top of
 * the first non-empty stack, otherwise the slot's popup, otherwise it opens the quit prompt. It
 * also offers the rate prompt on Start and, on every tenth counted Prestige popup, shows an
 * interstitial loader.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using static PluginInterface;

namespace PopUps
{
    public class PopUpManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; a later copy destroys itself and leaves this unchanged.
        /// </summary>
        private static PopUpManager instance;

        public static PopUpManager Instance
        {
            get
            {
                return instance;
            }
        }

        [SerializeField]
        private Transform InGamePopUpParent, ScreenOverlayPopUpParent, AdvertPopUpParent;

        private PopUp inGamePopUp;

        private Dictionary<PopUpType, Stack<PopUp>> stackDictionary = new Dictionary<PopUpType, Stack<PopUp>>();

        /// <summary>
        /// Filled in Awake with every PopUpType in the order Enum.GetValues returns them, sorted by
        /// underlying value; Update checks the stacks in this order.
        /// </summary>
        private List<PopUpType> reverseListOfPopUps;

        public bool IsPopUpPresent
        {
            get
            {
                // True when the slot is filled or at least one stack is non-empty; emptied stacks
                // keep their keys in the dictionary, so the stack count is checked rather than key
                // presence.
                return inGamePopUp != null || stackDictionary.Where(o => o.Value.Count > 0).Any();
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is ignored entirely while the tutorial runs.
                if (TutorialManager.IsTutorialOn)
                    return;

                foreach (var type in reverseListOfPopUps)
                {
                    if (stackDictionary.ContainsKey(type) && stackDictionary[type].Count > 0)
                    {
                        // Only deactivates the top popup without popping it, and only one popup
                        // closes per key press.
                        stackDictionary[type].Peek().SetActive(false);
                        return;
                    }
                }

                if (inGamePopUp != null)
                {
                    inGamePopUp.SetActive(false);
                }
                else
                {
                    // Reached only when no stack holds a popup and the slot is empty.
                    DisplayQuitPrompt();
                }
            }
        }

        [SerializeField]
        private PopUp QuitGamePrompt;

        private void DisplayQuitPrompt()
        {
            QuitGamePrompt.SetActive(true);
        }

        public void QuitGame()
        {
            
            Application.Quit();
        }

        [SerializeField]
        private PopUp RemoveAdsPopUp;

        [SerializeField]
        private PopUp enjoyingGamePopUp;

        [SerializeField]
        private InterstitialLoading interstitialLoading;

        private void OnDestroy()
        {
            // A duplicate destroyed in Awake must not clear the live instance, so only the
            // registered one resets the field.
            if (instance == this)
                instance = null;
        }

        /// <summary>
        /// Counts Prestige popups opened from the BuyMultipleShops tutorial phase onward; drives
        /// the every-tenth interstitial check.
        /// </summary>
        private int popupCount = 0;

        private int interstitialCount = 0;

        private void OnApplicationQuit()
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void Awake()
        {
            // A duplicate returns before reverseListOfPopUps is filled and before instance is set.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            reverseListOfPopUps = Enum.GetValues(typeof(PopUpType)).Cast<PopUpType>().ToList();
            instance = this;
        }

        private void Start()
        {
            DisplayRateMe();
        }

        public void DisplayRateMe()
        {
            // All four must hold: not yet asked, tutorial phase at least
            // UpgradeCashMultiplierUsingGem, Prestige above 1, and no tutorial running.
            if (!PlayerData.Instance.AskedToRate && PlayerData.Instance.TutorialPhase >= TutorialPhase.UpgradeCashMultiplierUsingGem && PlayerData.Instance.Prestige > 1 && !TutorialManager.IsTutorialOn)
            {
                enjoyingGamePopUp.SetActive(true);
            }
        }

        public void AddPopUp(PopUp popup)
        {
            // These two types bypass the stacks: one is held at a time, and a different popup
            // arriving hides the one it replaces.
            if(popup.Type == PopUpType.Prestige || popup.Type == PopUpType.InGameNoAd)
            {
                if (inGamePopUp != null && popup != inGamePopUp)
                {
                    inGamePopUp.SetActive(false);
                    inGamePopUp = popup;
                }
                else
                {
                    inGamePopUp = popup;
                }

                // InGameNoAd popups never count. With popupCount at 9, the next counted Prestige
                // popup makes it 10, 10 % 10 == 0, so the loader shows if house ads are loaded and
                // RemoveAds is not purchased; the same happens at 20, 30 and so on.
                if (PlayerData.Instance.TutorialPhase >= TutorialPhase.BuyMultipleShops && popup.Type != PopUpType.InGameNoAd)
                {
                    popupCount++;
                    if (popupCount % 10 == 0)
                    {
                        if (PluginInterface.HouseAdInstance.HouseAdsLoaded && !IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds))
                        {
                            interstitialLoading.InsentivisedLoader = false;
                            interstitialLoading.gameObject.SetActive(true);
                        }
                    }
                }

                return;
            }

            // Stacks are created per type on first use.
            if (!stackDictionary.ContainsKey(popup.Type))
            {
                stackDictionary.Add(popup.Type, new Stack<PopUp>());
            }

            stackDictionary[popup.Type].Push(popup);
            // Moving it to the last sibling draws it above its siblings under the same parent.
            popup.transform.SetAsLastSibling();
        }

        public void CloseAllPopUps()
        {
            Debug.Log("closing all pop ups");
            if (inGamePopUp != null)
            {
                inGamePopUp.SetActive(false);
                inGamePopUp = null;
            }

            // Only stack contents change in this loop, not the dictionary's keys.
            foreach (PopUpType type in stackDictionary.Keys)
            {
                while(stackDictionary[type].Count > 0)
                {
                    var popUp = stackDictionary[type].Pop();
                    Debug.Log("closing: " + popUp.name);
                    popUp.SetActive(false);
                }
            }
        }

        public void TurnOffLoading()
        {
            interstitialLoading.gameObject.SetActive(false);
        }

        public void DisplayHouseAd()
        {
            interstitialLoading.DisplayHouseAd();
        }

        public void DisplayRemoveAdsAd()
        {
            if (!IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds) && PluginInterface.HouseAdInstance.HouseAdsLoaded)
            {
                RemoveAdsPopUp.SetActive(true);
            }
        }

        /// <summary>
        /// Casts the int to PopUpType with no range check; a value with no matching stack returns
        /// false.
        /// </summary>
        public void RemovePopUp(int type)
        {
            RemovePopUp((PopUpType)type);
        }

        /// <summary>
        /// Returns true only if something was removed. Slot types are also deactivated; for stacked
        /// types the top entry is popped without being deactivated.
        /// </summary>
        public bool RemovePopUp(PopUpType type)
        {
            if (type == PopUpType.Prestige || type == PopUpType.InGameNoAd)
            {
                if (inGamePopUp != null)
                {
                    inGamePopUp.SetActive(false);
                    inGamePopUp = null;
                    return true;
                }
            }
            else
            {
                if (!stackDictionary.ContainsKey(type))
                {
                    return false;
                }

                // An existing but empty stack returns false.
                if (stackDictionary[type].Count > 0)
                {
                    stackDictionary[type].Pop();
                    return true;
                }
            }

            return false;
        }
    }
}
