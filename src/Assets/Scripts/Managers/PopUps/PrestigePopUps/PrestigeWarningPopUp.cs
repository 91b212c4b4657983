/*
 * Confirmation popup whose yes button runs only the action most recently set through OnYesAction.
 */
using UnityEngine;
using UnityEngine.UI;



namespace PopUps
{
    public class PrestigeWarningPopUp : PopUp
    {

        [SerializeField] Button onYesButton;
        System.Action onYesAction;



        public void OnYesAction(System.Action action)
        {
            // Clearing listeners first keeps a single action on the button, so repeated calls
            // don't pile up.
            onYesButton.onClick.RemoveAllListeners();
            onYesAction = action;
            onYesButton.onClick.AddListener(onYesAction.Invoke);

        }
        protected override void Awake()
        {
            base.Awake();

        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
