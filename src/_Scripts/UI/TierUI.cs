/*
 * Themes a room's tier panel from how many rooms of that type the player owns. The owned count is
 * turned into a level, which is split into a tier index and a number of lit unlock balls. The
 * tier's sprites, text material and colours are then applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TierUI : MonoBehaviour
{
    [SerializeField]
    private RoomType roomType;
    [SerializeField]
    private Image infoBox;
    [SerializeField]
    private Image progressBarBack;
    [SerializeField]
    private Image progressBarFront;
    [SerializeField]
    private Image progressBarBack2;
    [SerializeField]
    private Image progressBarFront2;

    [SerializeField]
    private List<Image> unlockBallsInside;
    [SerializeField]
    private List<Image> unlockBallsOutline;

    [SerializeField]
    private TextMeshProUGUI[] textArray;


    RoomTierData data;

    /// <summary>
    /// One more than the ball count, so a full cycle of lit balls rolls over into the next tier.
    /// </summary>
    int divisions { get { return unlockBallsInside.Count + 1; } }
    int ballCount;

    private void Start()
    {
        RefreshUI();
    }

    long roomCount;
    private void OnGUI()
    {
        // Rebuilds only when the owned count differs from the one cached by the last RefreshUI.
        if (roomCount != PlayerData.Instance.GetRoomPlayerData(roomType).RoomsOwnedBonus)
        {
            RefreshUI();
        }
    }

    private void RefreshBallCount(Color col)
    {
        for (int i = 0; i < divisions - 1; i++)
        {
            // Balls below ballCount turn white, and the rest take the tier's inside colour.
            unlockBallsInside[i].color = (ballCount > i) ? new Color(1, 1, 1) : col;
        }
    }

    private void RefreshUI()
    {
        roomCount = PlayerData.Instance.GetRoomPlayerData(roomType).RoomsOwnedBonus;
        int level = Unlock.GetLevel(PlayerData.Instance.GetRoomPlayerData(roomType).RoomsOwnedBonus) + 1;
        // With 4 balls (5 divisions) and level 7, this lights 2 balls and the next line picks tier
        // 1.
        ballCount = level % divisions;

        data = RoomTierManager.Instance.GetTierData(level / divisions);
        {
            RefreshBallCount(data.insideColor);
            infoBox.sprite = data.InfoBox;
            progressBarBack.sprite = data.progBarBack;
            progressBarFront.sprite = data.progBarFront;
            progressBarBack2.sprite = data.progBarBack;
            progressBarFront2.sprite = data.progBarFront;
            foreach (TextMeshProUGUI item in textArray)
            {
                item.fontMaterial = data.textMeshMaterial;
            }
            foreach (Image item in unlockBallsOutline)
            {
                item.color = data.outlineColor;
            }
        }
    }


}
