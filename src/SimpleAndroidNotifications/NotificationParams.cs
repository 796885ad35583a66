/*
 * Plain data holder for one Android notification: id, delay, texts, icons and the sound, vibration
 * and light switches, which are all on by default.
 */
using System;
using UnityEngine;

namespace SimpleAndroidNotifications
{
	public class NotificationParams
	{
		public int Id;
        public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
		public Boolean Sound = true;
		public Boolean Vibrate = true;
		public Boolean Light = true;
		public int NotificationIndex = -1;
	}
}
