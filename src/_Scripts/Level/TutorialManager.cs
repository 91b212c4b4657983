using UnityEngine;

/// <summary>
/// Shows the tutorial panel made for the player's current tutorial phase, and hides the others
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager instance;

    // one panel per phase, in phase order
    [SerializeField]
    private Tutorial[] tutorials;

    private Tutorial current;

    public static bool IsTutorialOn
    {
        get { return instance != null && instance.current != null && instance.current.gameObject.activeInHierarchy; }
    }

    private void Awake()
    {
        instance = this;
        ShowCurrentPhase();
    }

    private void Update()
    {
        ShowCurrentPhase();
    }

    private void ShowCurrentPhase()
    {
        int phase = (int)PlayerData.Instance.TutorialPhase;
        current = phase < tutorials.Length ? tutorials[phase] : null;

        foreach (Tutorial tutorial in tutorials)
        {
            if (tutorial != current && tutorial.gameObject.activeSelf)
            {
                tutorial.gameObject.SetActive(false);
            }
        }

        if (current != null && !current.gameObject.activeSelf)
        {
            current.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
