/*
 * Asks the player to confirm spending a number of gems, runs a caller-supplied action on yes, then
 * hides itself. Callers set the action with OnYesEvent and the amount with SetGems before showing
 * it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PopUps
{
    public class SpendGemsPopUp : PopUp
    {
        [Header("Free Gems Data")]
        [SerializeField] Button yesGemButton;
        [SerializeField] TextMeshProUGUI gemText;
        System.Action onYesEvent;

        public void OnYesEvent(System.Action action)
        {
            onYesEvent = null;
            onYesEvent = action;
        }

        public void SetGems(int gems)
        {
            gemText.text = "Do you want to spend <sprite=\"icon_sprites_atlas\" name=\"Gem\">" + gems.ToString() + "?";
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The action is bound here, on enable, so OnYesEvent must be called before the popup
            // becomes active; a later call takes effect only at the next enable.
            yesGemButton.onClick.RemoveAllListeners();
            yesGemButton.onClick.AddListener(onYesEvent.Invoke);
            yesGemButton.onClick.AddListener(() =>
            {
                SetActive(false);
            });
        }
    }
}
