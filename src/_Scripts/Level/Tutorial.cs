/*
 * One tutorial step. Each time it is enabled, its continue button is switched off and the tap
 * prompt hidden. Update enables both after tutorialWaitTime seconds, and a click moves the player
 * to the next tutorial phase and hides the step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    [SerializeField]
    protected TutorialPhase phase;

    [SerializeField]
    GameObject tapToContinueText;

    [SerializeField]
    Button OnClickButton;

    [SerializeField]
    float tutorialWaitTime;
    float t = 0;

    protected void OnEnable()
    {
        t = 0;
        if (OnClickButton != null)
        {
            OnClickButton.enabled = false;
            if (tapToContinueText != null)
            {
                tapToContinueText.SetActive(OnClickButton.enabled);
            }
        }
    }


    void Start()
    {

    }

    public virtual void OnClick()
    {
        TutorialPhase newPhase = phase;
        // Advances to the enum value that follows this step's phase.
        newPhase++;
        PlayerData.Instance.ChangeTutorialPhase(newPhase);
        gameObject.SetActive(false);

    }

    void Update()
    {
        if (OnClickButton != null)
        {
            t += Time.deltaTime;

            if (t >= tutorialWaitTime)
            {
                OnClickButton.enabled = true;
            }

            if (tapToContinueText != null)
            {
                tapToContinueText.SetActive(OnClickButton.enabled);
            }            
        }
    }
}
