/*
 * Sends a short e-mail, with the subject and the first 256 characters of the body, for each unread
 * message that appears in a folder after monitoring starts. The constructor records the unread
 * messages already present without sending, and later RunMonitor calls notify about new unread
 * IDs. Recorded IDs are never removed, so each message is reported at most once.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class FolderMonitor: MonitorObject
	{
		private Folder folder = null;
		private Hashtable messages = new Hashtable();

		public FolderMonitor(Folder folder)
		{
			this.folder = folder;

			ScanFolder(false);		// gather initial unread messages only
		}
		public void ScanFolder(bool notify)
		{
			Messages msgs = (Messages)folder.Messages;
			Message m = (Message)msgs.GetFirst(Win32.MV);
			if (m != null)
			{
				do
				{
					if ((bool)m.Unread)
					{
						String key = (String)m.ID;
						if (messages[key] == null)
						{
							if (notify)
							{
								String t = (String)m.Text;
								if (t.Length > 256)
									t = t.Substring(0,256);
								DexEmail.SendEmail(MobileCfg.MobileAddress,
									(String)m.Subject,t);
							}
							messages[key] = "there";
						}
					}
					m = (Message)msgs.GetNext();
				}
				while(m != null);
			}
		}
		public override void RunMonitor()
		{
			ScanFolder(true);		// gather new unread messages and notify
		}
	}
}
