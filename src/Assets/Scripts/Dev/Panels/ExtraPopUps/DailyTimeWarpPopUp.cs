/*
 * Shows the daily time-warp offer, and its button starts a time-boost video ad. Each time it is
 * enabled it picks the 30-minute or one-hour image from PlayerData. SetActive refuses to show it
 * when neither daily warp can be claimed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PopUps
{
    public class DailyTimeWarpPopUp : PopUp
    {
        [Header("Extra Prestige PopUp Data")]
        [SerializeField] Button watchAdButton;



        [SerializeField] Sprite timeWarp30MinSprite;
        [SerializeField] Sprite timeWarp1HourSprite;
        [SerializeField] Image timeWarpImage;

        protected override void Awake()
        {
            base.Awake();

            watchAdButton.onClick.AddListener(WatchTimeWarpAd);
        }

        protected override void Start()
        {
            base.Start();

        }

        protected void Update()
        {

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The 30-minute sprite wins whenever that warp can be claimed; otherwise the one-hour
            // sprite is shown.
            timeWarpImage.sprite = PlayerData.Instance.CanGetDaily30MinTimeWarp ? timeWarp30MinSprite : timeWarp1HourSprite;
        }

        public void WatchTimeWarpAd()
        {
            VideoAdManager.Instance.PlayAd(VideoAdManager.AdType.TimeBoost);

        }

        public override void SetActive(bool active)
        {
            // Only a request to show is overridden; a request to hide always goes through.
            if (!PlayerData.Instance.CanGetDailyHourTimeWarp && !PlayerData.Instance.CanGetDaily30MinTimeWarp && active)
            {
                base.SetActive(false);
            }
            else
            {
                base.SetActive(active);
            }
        }
    }
}
