/*
 * Fills a news pop-up with a mascot sprite, a headline and second-option text. It also sets a
 * random option whose button runs its action once and then closes the pop-up.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RandomEvents
{
    /// <summary>
    /// The news pop-up of a random event: a story and an option that pays out once
    /// </summary>
    public class RandomEventPopUp : PopUps.PopUp
    {
        [Header("News Data")]
        [SerializeField] private Image mascotImage;
        [SerializeField] private TextMeshProUGUI topText;
        [SerializeField] private Button randomOptionButton;
        [SerializeField] private Image randomOptionImage;
        [SerializeField] private TextMeshProUGUI secondOptionText;

        public void SetSprite(Sprite sprite)
        {
            mascotImage.sprite = sprite;
        }

        public void SetTopText(string text)
        {
            topText.text = text;
        }

        public void SetSecondOptionText(string text)
        {
            secondOptionText.text = text;
        }

        public void SetRandomOptionAction(Action action, Sprite sprite)
        {
            randomOptionImage.sprite = sprite;
            // Clears earlier listeners so a reused pop-up runs only the latest action.
            randomOptionButton.onClick.RemoveAllListeners();
            randomOptionButton.onClick.AddListener(() =>
            {
                // Removed before the action runs, so a second tap before closing does nothing.
                randomOptionButton.onClick.RemoveAllListeners();
                action();
                SetActive(false);
            });
        }
    }
}
