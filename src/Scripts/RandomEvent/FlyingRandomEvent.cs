/*
 * A tappable flyer that slides across its parent panel in crossTime seconds and destroys itself
 * once the slide is done. A tap adds a low flat cash reward, plays a pop and spawns a cash
 * animation. That animation is handed the double-profits pop-up, the amount and a sprite, so
 * SetDoubleProfitsPopUp must be called before the tap.
 */
using UnityEngine;

namespace RandomEvents
{
    /// <summary>
    /// The flyer that crosses the random event panel; a tap pays out through a cash spawner, which then offers to double it
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class FlyingRandomEvent : PressedDownButton
    {
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private GameObject cashSpawner;
        [SerializeField] private Sprite popUpSprite;
        [SerializeField] private float crossTime = 12f;

        private ProfitSinceAway doubleProfitsPopUp;
        private float t;

        public void SetDoubleProfitsPopUp(ProfitSinceAway popUp)
        {
            doubleProfitsPopUp = popUp;
        }

        private void Awake()
        {
            onClick.AddListener(Collect);
        }

        private void Collect()
        {
            double cash = RandomEventManager.GenerateLowFlatProfit();
            PlayerData.Instance.UpdateMoney(cash);
            SoundController.Instance.PlaySoundOneShot(SoundType.BalloonPop);

            CashFlyToTop spawner = Instantiate(cashSpawner, transform.parent).GetComponent<CashFlyToTop>();
            spawner.SetProfitSinceAwayPopUp(doubleProfitsPopUp, cash, popUpSprite);

            Destroy(gameObject);
        }

        private void Update()
        {
            RectTransform parent = transform.parent.GetComponent<RectTransform>();
            float width = rectTransform.rect.width;

            // t runs from 0 to 1 over crossTime; with 12 seconds, it reaches 0.5 after 6. x goes
            // from minus the flyer's width to the parent's width plus the flyer's width.
            t += Time.deltaTime / crossTime;
            rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(-width, parent.rect.width + width, t), rectTransform.anchoredPosition.y);

            if (t >= 1)
            {
                Destroy(gameObject);
            }
        }
    }
}
