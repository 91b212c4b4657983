/*
 * Queues notifications and shows them one at a time in a single banner. Both AddNotification
 * overloads only enqueue, and Update does the showing: it counts how long the current banner has
 * been up, hides it after showTime seconds, and in the same frame shows the next queued
 * notification, if any.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Notifications
{
    /// <summary>
    /// Queues the in-game notifications (research finished, shop milestones) and shows each in turn in its banner
    /// </summary>
    public class GameNotificationManager : MonoBehaviour
    {
        private class Notification
        {
            public Sprite sprite;
            public string title;
            public string text;
        }

        private static GameNotificationManager instance;
        public static GameNotificationManager Instance { get { return instance; } }

        [SerializeField] private GameObject banner;
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI bodyText;
        [SerializeField] private float showTime = 3f;

        private Queue<Notification> notifications = new Queue<Notification>();
        private float shownFor;

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            // Starts hidden, so the first Update shows the first queued notification at once.
            banner.SetActive(false);
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        public void AddNotification(Sprite sprite, string title, string text, ResearchType research)
        {
            notifications.Enqueue(new Notification { sprite = sprite, title = title, text = text });
        }

        public void AddNotification(Sprite sprite, string title, double multi, RoomType room)
        {
            // The body reads X followed by the multiplier, e.g. multi 3 gives "X3".
            notifications.Enqueue(new Notification { sprite = sprite, title = title, text = "X" + multi });
        }

        private void Update()
        {
            if (banner.activeSelf)
            {
                // Time.deltaTime is scaled time, so with a time scale of 0 the banner stays up.
                shownFor += Time.deltaTime;
                if (shownFor < showTime)
                    return;
                banner.SetActive(false);
            }

            // Reached when no banner is up or the current one has just timed out, so a waiting
            // notification replaces it without a blank frame.
            if (notifications.Count > 0)
            {
                Notification next = notifications.Dequeue();
                icon.sprite = next.sprite;
                titleText.text = next.title;
                bodyText.text = next.text;
                // The timer is reset so each notification gets the full showTime.
                shownFor = 0;
                banner.SetActive(true);
            }
        }
    }
}
