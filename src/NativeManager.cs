/*
 * Defines notification styles and a base native-feature component whose virtual methods do nothing
 * until a platform subclass overrides them.
 */
using UnityEngine;
using System;
public partial class PluginInterface
{
	public enum NotificationType
	{
		/// <summary>
		/// The numbers are set explicitly as 0, 1 and 2.
		/// </summary>
		BigPicStyle = 0,
		MediaStyle = 1,
		BigTextStyle = 2,
	}

	public class NativeManager : MonoBehaviour
	{
        public virtual void RequestNotificationPermission()
        {
        
        }

		public virtual void CancelNotifications()
		{
		}

		public virtual void SetNotification(DateTime when, string title, string contents, int index, NotificationType type)
		{
		}

        public virtual void SetNotification(DateTime when, string title, string contents, NotificationType type)
        {
        }

        public virtual void OpenStoreToApp(string app)
        { 
        }

        public virtual void OpenStoreToRate()
        {
        
        }

        public virtual int FromNotification()
        {
            // In the base class this is -1, unless an override supplies another value.
            return -1;
        }
	}
}
