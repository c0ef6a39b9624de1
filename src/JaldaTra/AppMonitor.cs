/*
 * Sends one reminder e-mail for each calendar entry of the current day, once the entry's start
 * time minus the lead time has passed. The constructor scans without sending, so entries that are
 * already due are only marked. Later RunMonitor calls do send, and a change of date clears the
 * marks and reloads the calendar.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class AppMonitor: MonitorObject
	{
		private DexEmailCalendar calendar = null;
		private Hashtable processed = new Hashtable();

		public AppMonitor()
		{
			calendar = new DexEmailCalendar(null,
				(Folder)DexEmail.mapiSession.GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderCalendar));

			ScanApps(false);		// initialize
		}
		public void ScanApps(bool notify)
		{
			String scanDateKey = calendar.calDate.ToString("yyyyMMdd");
			String now = DateTime.Now.ToString("yyyyMMdd");
			if (scanDateKey != now)
			{
				processed.Clear();
				calendar.calDate = DateTime.Now;
				calendar.RefreshContent();
			}
			foreach (String a in calendar.apps)
			{
				if (processed[a] == null)
				{
					// Characters 7 to 14 are read as the time of day; with a 20 minute lead, an
					// entry at 14:30:00 is due from 14:10.
					String t = a.Substring(7,8);
					DateTime dt = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")+" "+t);
					int n = 20;		// in minutes
					try
					{
						n = Convert.ToInt32(MobileCfg.NotifyAt);
					}
					catch
					{
					}
					dt = dt.AddMinutes(-n);
					if (dt <= DateTime.Now)
					{
						if (notify)
						{
							DexEmail.SendEmail(MobileCfg.MobileAddress,
								"appointment reminder",a);
						}
						processed[a] = "hi";
					}
				}
			}
		}
		public override void RunMonitor()
		{
			ScanApps(true);		// notify of any event entries coming up within the notify interval
		}
	}
}
