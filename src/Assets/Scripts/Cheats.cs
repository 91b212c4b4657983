/*
 * Debug actions, each a one-line call into the PlayerData or RandomEventManager singletons, plus a
 * full reset.
 */
using RandomEvents;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cheats : MonoBehaviour
{
    public void DoubleMoney()
    {      
        PlayerData.Instance.UpdateMoney(PlayerData.Instance.Money);
    }

    public void MaxMoney()
    {
        PlayerData.Instance.CheatMoney();
    }

    public void SpawnRandomFlyingEvent()
    {
        RandomEventManager.Instance.GenerateRandomEvent(RandomEventManager.RandomEventType.ScreenFlyer);
    }

    public void SpawnRandomNewsEvent()
    {
        RandomEventManager.Instance.GenerateRandomEvent(RandomEventManager.RandomEventType.News);
    }

    public void SpawnCashSpeechBubble()
    {
        PlayerData.Instance.SpawnSpeechBubble();
    }

    public void GetGems()
    {
        PlayerData.Instance.GetGems(50);
    }

    public void ResetSaveData()
    {
        // Stored prefs are cleared first, then the in-memory data is reset, then the active scene
        // is reloaded by build index so every object starts again from the cleared state.
        PlayerPrefs.DeleteAll();
        PlayerData.Instance.ResetPlayerData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
