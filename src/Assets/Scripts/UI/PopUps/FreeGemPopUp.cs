/*
 * A pop-up that gives one gem for watching a video ad. Awake binds the button to WatchGemAd, which
 * registers a reward callback with VideoAdManager and then starts the ad. When the callback runs,
 * it closes this pop-up, records the daily gem, opens the confirmation pop-up, grants one gem and
 * launches a flying-gem effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PopUps
{
    public class FreeGemPopUp : PopUp
    {
        [Header("Free Gems Data")]
        [SerializeField]
        private Button watchAdButton;
        [SerializeField]
        private PopUp retrievedGemPopUp;

        [SerializeField]
        private GameObject gemSpawner;

        protected override void Awake()
        {
            base.Awake();
            watchAdButton.onClick.AddListener(WatchGemAd);
        }

        protected override void Start()
        {
            base.Start();
        }
        
        protected void Update()
        {

        }

        public void WatchGemAd()
        {
            
            // The callback is registered before PlayAd so that it is already in place when the ad
            // reports its reward.
            VideoAdManager.Instance.GemRewardCallback(() =>
            {
                SetActive(false);
                PlayerData.Instance.RetrievedDailyGem();
                retrievedGemPopUp.SetActive(true);
                PlayerData.Instance.GetGems(1);
                // The effect is created under this pop-up, moved to the parent's position and
                // reparented there, so it keeps running after this pop-up deactivates itself at
                // the end of its close animation.
                Transform startPoint = Instantiate(gemSpawner, transform, false).transform;
                startPoint.position = transform.parent.position;
                startPoint.SetParent(transform.parent);
                startPoint.GetComponent<CashFlyToTop>().StartSpawningGems(1);
            });

            VideoAdManager.Instance.PlayAd(VideoAdManager.AdType.FreeGem);
        }
    }
}
