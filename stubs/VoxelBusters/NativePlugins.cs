// Stand-in for the phone's local notifications (VoxelBusters native plugins): keeps what is scheduled.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
	public enum eNotificationRepeatInterval { NONE }

	public class CrossPlatformNotification
	{
		public string AlertBody;
		public DateTime FireDate;
		public eNotificationRepeatInterval RepeatInterval;
		public AndroidSpecificProperties AndroidProperties;

		public class AndroidSpecificProperties
		{
			public int BadgeCount;
			public string ContentTitle, TickerText, Tag, LargeIcon;
		}
	}

	public class NotificationService
	{
		private readonly Dictionary<string, CrossPlatformNotification> scheduled = new Dictionary<string, CrossPlatformNotification>();
		private int lastId;

		public IDictionary<string, CrossPlatformNotification> Scheduled { get { return scheduled; } }

		/// <summary>Returns the new notification's id.</summary>
		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			string id = (++lastId).ToString();
			scheduled[id] = notification;
			return id;
		}

		public void CancelLocalNotification(string id) { scheduled.Remove(id); }
		public void CancelAllLocalNotification() { scheduled.Clear(); }

		/// <summary>Clears the notifications already delivered.</summary>
		public void ClearNotifications()
		{
			foreach (string id in scheduled.Where(p => p.Value.FireDate <= DateTime.Now).Select(p => p.Key).ToList()) scheduled.Remove(id);
		}
	}

	public static class NPBinding
	{
		public static NotificationService NotificationService { get; } = new NotificationService();
	}
}
