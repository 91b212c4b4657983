using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds mascot data for investor purchases and room unlocks 
/// </summary>
public class MascotSprites : MonoBehaviour
{
    /// <summary>
    /// Null until the first Awake and again after that object is destroyed, so callers must not run
    /// earlier.
    /// </summary>
    static MascotSprites instance;

    [SerializeField] List<InvestorMascotID> investorMascots;
    [SerializeField] List<RoomMascotID> roomMascots;
    [SerializeField] List<ResearchMascotID> researchMascots;
    Dictionary<InvestorType, Sprite> investorMascotDict = new Dictionary<InvestorType, Sprite>();
    Dictionary<RoomType, Sprite> roomMascotDict = new Dictionary<RoomType, Sprite>();
    Dictionary<RoomType, Sprite> roomLogoDict = new Dictionary<RoomType, Sprite>();
    Dictionary<ResearchType, Sprite> researchMascotDict = new Dictionary<ResearchType, Sprite>();

    #region Singleton
    public static MascotSprites Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance != null)
        {
            // Only this component is removed, and the duplicate's lists are never loaded.
            Destroy(this);
        }
        else
        {
            instance = this;

            // The first entry for each type wins and later duplicates are skipped, so Add never
            // throws on a repeated key.
            foreach (var item in investorMascots)
            {
                if (!investorMascotDict.ContainsKey(item.type))
                {
                    investorMascotDict.Add(item.type, item.sprite);
                }
            }

            // Penguin and building sprites for a room always come from the same first entry.
            foreach (var item in roomMascots)
            {
                if (!roomMascotDict.ContainsKey(item.type))
                {
                    roomMascotDict.Add(item.type, item.penguinSprite);
                }
                if (!roomLogoDict.ContainsKey(item.type))
                {
                    roomLogoDict.Add(item.type, item.buildingSprite);
                }
            }
            foreach (var item in researchMascots)
            {
                if (!researchMascotDict.ContainsKey(item.type))
                {
                    researchMascotDict.Add(item.type, item.sprite);
                }
            }
        }

    }

    /// <summary>
    /// returns the logo for the room
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public Sprite GetRoomLogo(RoomType t)
    {
        // Unmapped types return null rather than throwing, here and in each GetMascot overload.
        if (roomLogoDict.ContainsKey(t))
        {
            return roomLogoDict[t];

        }
        return null;
    }

    /// <summary>
    /// returns the investors mascot
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public Sprite GetMascot(InvestorType t)
    {
        if (investorMascotDict.ContainsKey(t))
        {
            return investorMascotDict[t];

        }
        return null;
    }

    /// <summary>
    /// returns the room's penguin
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public Sprite GetMascot(RoomType t)
    {
        if (roomMascotDict.ContainsKey(t))
        {
            return roomMascotDict[t];

        }
        return null;
    }


    public Sprite GetMascot(ResearchType t)
    {
        if (researchMascotDict.ContainsKey(t))
        {
            return researchMascotDict[t];

        }
        return null;
    }

    private void OnDestroy()
    {
        // The check keeps a destroyed duplicate from clearing the live instance.
        if (instance == this)
            instance = null;
    }
    #endregion

    //below are data classes
    [System.Serializable]
    public class RoomMascotID
    {
        public RoomType type;
        public Sprite penguinSprite;
        public Sprite buildingSprite;
    }
    [System.Serializable]
    public class InvestorMascotID
    {
        public InvestorType type;
        public Sprite sprite;
    }
    [System.Serializable]
    public class ResearchMascotID
    {
        public ResearchType type;
        public Sprite sprite;
    }


}
