/*
 * Shows one room type's progress toward its next unlock level. Start takes the room from
 * PlayerData.GameRooms, indexed by the enum's integer value, and fetches unlock data for its
 * RoomsOwnedBonus. Every OnGUI call fetches that data again and redraws the title, level, needed
 * count, slider and reward.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnlockUI : MonoBehaviour {

    [SerializeField] private RoomType roomtype;

    [Header("UI Elements")]
    [SerializeField] private TextMeshProUGUI   title;
    [SerializeField] private TextMeshProUGUI   level;
    [SerializeField] private TextMeshProUGUI   SliderText;
    [SerializeField] private Slider            slider;
    [SerializeField] private TextMeshProUGUI   rewardText;
    [SerializeField] private TextMeshProUGUI   propertyNeededText;
    [SerializeField] private Image             symbol;

    private Room room;

    private UnlockData data;

    void Awake()
    {
        symbol.sprite = MascotSprites.Instance.GetRoomLogo(roomtype);
    }

    void Start() {
        room = PlayerData.Instance.GameRooms[(int)roomtype];
        data = Unlock.GetUnlockData(room.RoomSaveData.RoomsOwnedBonus);
        RefreshUI();
    }

    void OnGUI()
    {
        data = Unlock.GetUnlockData(room.RoomSaveData.RoomsOwnedBonus);
        RefreshUI();
    }

    private void RefreshUI()
    {
        // For example, top 50 with 35 owned gives "Buy 15 more" followed by the room name plus
        // "s". This text is set even when the level is complete.
        long amountNeeded = data.top - room.RoomSaveData.RoomsOwnedBonus;
        string roomName = room.RoomName + "s";

        propertyNeededText.text = "Buy " + amountNeeded + " more " + roomName;
        title.text = Room.RoomTypeToString(roomtype).ToUpper();
        level.text = "LVL " + data.level;
        slider.gameObject.SetActive(!data.complete);

        // A complete level hides the slider, sets it full and shows FIN, while SliderText keeps
        // whatever it last showed.
        if (data.complete)
        {
            slider.value = 1;
            rewardText.text = "FIN";
        }
        else
        {
            slider.value = Unlock.CalcSliderVal(data, room.RoomSaveData.RoomsOwnedBonus);
            SliderText.text = room.RoomSaveData.RoomsOwnedBonus + " / " + data.top;
            rewardText.text = "X" + (data.multi);
        }
    }

}
