/*
 * Shown when a video ad cannot play. Opening it hides every popup in popupsToClose, and its
 * rewatch button calls whatever function was last set with SetVideoDelegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NoVideoAdPopUp : PopUps.PopUp
{

    [SerializeField] Button rewatchVideoButton;



    UnityEvent AttemptToWatchVideoAgain = new UnityEvent();

    [SerializeField] List<PopUps.PopUp> popupsToClose;


    public void SetVideoDelegate(UnityAction videoFunction)
    {
        // Only one retry function is kept; each call replaces the previous one.
        AttemptToWatchVideoAgain.RemoveAllListeners();
        AttemptToWatchVideoAgain.AddListener(videoFunction);


    }
    protected override void Awake()
    {
        base.Awake();

        // The button is bound to the event object once, so SetVideoDelegate can swap listeners
        // later without touching the button.
        rewatchVideoButton.onClick.AddListener(AttemptToWatchVideoAgain.Invoke);
    }
    protected override void Start()
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        foreach (var popup in popupsToClose)
        {
            popup.SetActive(false);
        }

    }
    protected override void Enable()
    {
        base.Enable();
    }

    protected override void Disable()
    {
        base.Disable();
    }

    public override void Activate()
    {
        base.Activate();
    }
}
