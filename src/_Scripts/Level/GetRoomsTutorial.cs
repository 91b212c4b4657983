/*
 * Shows a goal of owning a set number of one room type and completes the tutorial step once it is
 * reached. The goal text and the owned/target count are rebuilt on wake and on every OnGUI call,
 * while Update checks progress each frame.
 */
using UnityEngine;

using TMPro;
using IcyUtils;

public class GetRoomsTutorial : Tutorial
{
    [SerializeField]
    RoomType roomToGet;
    [SerializeField]
    private long amountToGet;

    [SerializeField]
    private TextMeshProUGUI getText;
    [SerializeField]
    private TextMeshProUGUI countText;

    public long Rooms
    {
        get
        {
            return PlayerData.Instance.GetRoomPlayerData(roomToGet).RoomsOwnedBonus;
            
        }   
    }

    void Awake()
    {
        RefreshUI();
    }

    void Start ()
    {
		    
	}

    void OnGUI()
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        getText.text = "BUY " + amountToGet + " " + Utilities.PluralString((int)amountToGet,Room.RoomTypeToString(roomToGet)).ToUpper() + " IN TOTAL";

        countText.text = Rooms + "/" + amountToGet;
    }

    void Update ()
    {
        // Calls OnClick on every frame while the owned count is at or above the target, for
        // example at 10 of 10.
        if(Rooms >= amountToGet)
        {
            OnClick();
        }
	}
}
