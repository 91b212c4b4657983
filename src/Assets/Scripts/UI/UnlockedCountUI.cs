/*
 * Shows how many room unlocks the player has out of the total possible, as "unlocked / max". The
 * maximum is fixed in Awake; the count is rebuilt whenever the object is enabled, or when
 * UpdateUnlockedText is called from elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockedCountUI : MonoBehaviour
{
    Text text;

    long maxUnlocks;

    void Awake()
    {
        text = GetComponent<Text>();

        // Every room type can reach every threshold; with 3 room types and 4 thresholds the
        // maximum is 12.
        maxUnlocks = System.Enum.GetValues(typeof(RoomType)).Length * Unlock.unlockThresholds.Length;
    }

    void Start()
    {
    }

    void OnEnable()
    {
        UpdateUnlockedText();
    }

    public void UpdateUnlockedText()
    {
        long totalUnlocked = 0;

        foreach (RoomType currentRoom in System.Enum.GetValues(typeof(RoomType)))
        {
            // Each room counts 1 plus its unlock level; levels 0, 2 and 3 in three rooms give 1 +
            // 3 + 4 = 8, shown as "8 / 12".
            totalUnlocked += (1 + Unlock.GetLevel(PlayerData.Instance.GetRoomPlayerData(currentRoom).RoomsOwnedBonus));
        }
        text.text = totalUnlocked + " / " + maxUnlocks;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
