/*
 * Holds house-advert data for PluginInterface. One advert has its placement, links and image. A
 * slot hands out its adverts in turn and falls back to its default advert when it holds none.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PluginInterface
{
    public delegate void EventAdData();
    public delegate void EventAdImage(string slotId);

    public class AVHouseAd
    {
        public int updateTime;
        public string slotId;
        public string adURL;
        public string imageURL;
        public bool HD;
        public float x;
        public float y;
        public bool active;
        public Texture2D image;
        public bool defaultAd;
    }

    // The adverts that share a slot, handed out in turn
    public class AVHouseAdSlot
    {
        public string Name;
        public AVHouseAd DefaultAdvert;

        private List<AVHouseAd> adverts = new List<AVHouseAd>();
        private int next;

        public void AddAdvert(AVHouseAd advert)
        {
            adverts.Add(advert);
        }

        public void Reverse()
        {
            adverts.Reverse();
        }

        public AVHouseAd GetNextAdvert()
        {
            if (adverts.Count == 0)
            {
                return DefaultAdvert;
            }
            // Cycles through the list: with three adverts, calls return 0, 1, 2, 0 and so on.
            // Because next keeps counting, a Reverse or an added advert shifts which one comes
            // next.
            AVHouseAd advert = adverts[next % adverts.Count];
            next++;
            return advert;
        }
    }
}
