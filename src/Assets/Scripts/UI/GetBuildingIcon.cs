/*
 * On Awake, sets this object's Image to the logo of the configured room type.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetBuildingIcon : MonoBehaviour {

    [SerializeField] private RoomType type;

    private void Awake()
    {
        Image roomLogo = GetComponent<Image>();
        roomLogo.sprite = MascotSprites.Instance.GetRoomLogo(type);
    }
}
