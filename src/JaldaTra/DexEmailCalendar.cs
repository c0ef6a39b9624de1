/*
 * Narrows the mail folder page to the appointments of one day. BuildMessageKey gives null for
 * anything that is not an appointment starting on calDate. It keys the rest as "HH:mm-HH:mm
 * subject" and also logs a line into apps. BuildItems sorts the keys, so text order is also time
 * order.
 */
using System;
using System.Collections;
using MAPI;

namespace JaldaTra
{
	// The appointments of one day (calDate) in the calendar folder, by their time of day.
	public class DexEmailCalendar: DexEmailFolder
	{
		public DateTime calDate = DateTime.Now;
		// "Start: HH:mm:ss ..." for each appointment of the day.
		public ArrayList apps = new ArrayList();

		public DexEmailCalendar(DexBase parent, Folder folder)
		{
			this.parent = parent;
			this.folder = folder;
			// Fills the list in the constructor, so the first GetDexObject already has the day's
			// appointments.
			this.RefreshContent();
		}
		public override void RefreshContent()
		{
			// Clears apps first; without this, each refresh would append the same lines again.
			apps.Clear();
			base.RefreshContent();
		}
		protected override String BuildMessageKey(Message m, int k)
		{
			AppointmentItem a = m as AppointmentItem;
			if (a == null)
				return null;
			DateTime start = (DateTime)a.StartTime;
			if (start.Date != calDate.Date)
				return null;
			// An appointment from 09:30 to 10:00 called "Standup" gives "09:30-10:00 Standup".
			// Zero-padded 24-hour times sort correctly as text.
			String key = start.ToString("HH:mm") + "-" + ((DateTime)a.EndTime).ToString("HH:mm") + " " + m.Subject;
			apps.Add("Start: " + start.ToString("HH:mm:ss") + " " + key);
			return key;
		}
		protected override void BuildItems()
		{
			base.BuildItems();
			items.Sort();
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = base.GetDexObject();
			dexObj.name = "Calendar:" + calDate.ToShortDateString();
			return dexObj;
		}
	}
}
