/*
 * Stand-in for CDO's MAPI library, a COM library of Windows mail clients that cannot be had here.
 * It holds only the members that the agent calls. The mail store is a folder on disk, named by the
 * profile: each sub-folder is a mail folder, each *.msg file in it a message, each *.adr file in
 * the store's top folder an address list of "Name <address>" lines (README.md gives the format).
 * Messages are read from disk whenever a folder's messages are read, and written back on Update,
 * Send, Respond and Delete.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

namespace MAPI
{
	public enum CdoDefaultFolderTypes
	{
		CdoDefaultFolderCalendar, CdoDefaultFolderInbox, CdoDefaultFolderOutbox,
		CdoDefaultFolderSentItems, CdoDefaultFolderDeletedItems
	}

	public class Session
	{
		internal string root;

		public void Logon(object profileName)
		{
			root = Path.GetFullPath((string)profileName);
			if (!Directory.Exists(root))
				throw new DirectoryNotFoundException("No mail store at " + root);
		}
		/// <summary>
		/// storeID is ignored: every call gives the profile folder as the root, whereas CDO opens
		/// the store that the ID names.
		/// </summary>
		public InfoStore GetInfoStore(object storeID)
		{
			return new InfoStore(new Folder(this, root));
		}
		public object GetDefaultFolder(CdoDefaultFolderTypes type)
		{
			string[] names = {"Calendar", "Inbox", "Outbox", "Sent Items", "Deleted Items"};
			string path = Path.Combine(root, names[(int)type]);
			Directory.CreateDirectory(path);
			return new Folder(this, path);
		}
		// Sends what waits in the Outbox.
		public void DeliverNow()
		{
			Messages msgs = (Messages)((Folder)GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderOutbox)).Messages;
			for (Message m = (Message)msgs.GetFirst(null); m != null; m = (Message)msgs.GetNext())
				m.Send(null, null, null);
		}
		// All address lists, or the one with the given name (null when there is none).
		public object AddressLists(object index)
		{
			AddressLists lists = new AddressLists();
			string[] files = Directory.GetFiles(root, "*.adr");
			Array.Sort(files);
			foreach (string file in files)
			{
				AddressList list = new AddressList();
				list.Name = Path.GetFileNameWithoutExtension(file);
				foreach (string line in File.ReadAllLines(file))
					if (line.Trim() != "")
						((AddressEntries)list.AddressEntries).list.Add(AddressEntry.Parse(line));
				// Only a name can match here; a numeric index gives null, whereas CDO also accepts
				// a position.
				if (list.Name.Equals(index))
					return list;
				lists.list.Add(list);
			}
			return index is Missing ? lists : null;
		}
	}

	public class InfoStore
	{
		public object RootFolder;
		internal InfoStore(Folder root) { RootFolder = root; }
	}

	// CDO's collections count from 1.
	public class Collection
	{
		internal ArrayList list = new ArrayList();
		public object Count { get { return list.Count; } }
		public object this[int index] { get { return list[index - 1]; } }
	}
	public class Folders : Collection {}
	public class Attachments : Collection {}
	public class AddressLists : Collection {}
	public class AddressEntries : Collection {}

	public class AddressList
	{
		public string Name;
		public object AddressEntries = new AddressEntries();
	}

	public class Folder
	{
		internal Session session;
		internal string path;

		internal Folder(Session session, string path)
		{
			this.session = session;
			this.path = path;
		}
		public object Name { get { return Path.GetFileName(path); } }
		public object Messages { get { return new Messages(this); } }
		public object Folders
		{
			get
			{
				Folders fs = new Folders();
				string[] dirs = Directory.GetDirectories(path);
				Array.Sort(dirs);
				foreach (string d in dirs)
					fs.list.Add(new Folder(session, d));
				return fs;
			}
		}
		// Messages are written as they change, so there is nothing left to write here.
		public void Update(object makePermanent, object refreshObject) {}
	}

	public class Messages
	{
		private Folder folder;
		private ArrayList list = new ArrayList();
		private int next = 0;

		internal Messages(Folder folder) { this.folder = folder; }

		/// <summary>
		/// filter is ignored, so every message comes back; in CDO, a message class given here
		/// limits the messages to that class.
		/// </summary>
		public object GetFirst(object filter)
		{
			list.Clear();
			string[] files = Directory.GetFiles(folder.path, "*.msg");
			Array.Sort(files);
			foreach (string file in files)
				list.Add(Message.Load(folder, file));
			next = 0;
			return GetNext();
		}
		public object GetNext()
		{
			return next < list.Count ? list[next++] : null;
		}
		/// <summary>
		/// type and importance are ignored, so Type stays IPM.Note, whereas CDO sets both from
		/// these arguments.
		/// </summary>
		public object Add(object subject, object text, object type, object importance)
		{
			Message m = new Message();
			m.folder = folder;
			if (subject is string) m.Subject = subject;
			if (text is string) m.Text = text;
			return m;
		}
	}

	public class AddressEntry
	{
		public object Name;
		public object Address;
		public object ID { get { return Name + " <" + Address + ">"; } }

		public static AddressEntry Parse(string s)
		{
			AddressEntry a = new AddressEntry();
			int lt = s.IndexOf('<');
			a.Name = (lt < 0 ? s : s.Substring(0, lt)).Trim();
			a.Address = lt < 0 ? s.Trim() : s.Substring(lt + 1, s.IndexOf('>') - lt - 1).Trim();
			return a;
		}
	}

	public class Recipients : Collection
	{
		// Takes a name and an address ("SMTP:" before it is dropped), or an address entry's ID.
		public object Add(object name, object address, object type, object entryID)
		{
			AddressEntry a = entryID is string ? AddressEntry.Parse((string)entryID)
				: AddressEntry.Parse(name + " <" + ((string)address).Replace("SMTP:", "") + ">");
			if ((string)a.Address == "")
				throw new ArgumentException("Unknown recipient: " + name);
			Recipient r = new Recipient();
			r.owner = this;
			r.Name = a.Name;
			r.AddressEntry = a;
			list.Add(r);
			return r;
		}
	}

	public class Recipient
	{
		internal Recipients owner;
		public object Name;
		public object AddressEntry;
		public void Delete() { owner.list.Remove(this); }
	}

	public class Attachment
	{
		internal string file;
		public object Name;
		public void WriteToFile(string path) { File.Copy(file, path, true); }
	}

	public class Message
	{
		internal Folder folder;
		internal string path;
		public object Subject = "";
		public object Text = "";
		public object Type = "IPM.Note";
		public object Unread = false;
		public object TimeReceived;
		public object Sender;
		public object Recipients = new Recipients();
		public object Attachments = new Attachments();
		public object ID { get { return path; } }

		internal static Message Load(Folder folder, string path)
		{
			string[] lines = File.ReadAllLines(path);
			Hashtable h = new Hashtable();
			ArrayList atts = new ArrayList();
			int i = 0;
			for (; i < lines.Length && lines[i].Trim() != ""; i++)
			{
				int colon = lines[i].IndexOf(':');
				string key = lines[i].Substring(0, colon), value = lines[i].Substring(colon + 1).Trim();
				if (key == "Attachment") atts.Add(value); else h[key] = value;
			}
			string type = (string)h["Type"];
			Message m = type == "IPM.Schedule.Meeting.Request" ? new MeetingItem()
				: type == "IPM.Appointment" ? new AppointmentItem() : new Message();
			m.folder = folder;
			m.path = path;
			if (type != null) m.Type = type;
			if (h["Subject"] != null) m.Subject = h["Subject"];
			if (h["From"] != null) m.Sender = AddressEntry.Parse((string)h["From"]);
			if (h["Received"] != null) m.TimeReceived = DateTime.Parse((string)h["Received"]);
			m.Unread = "yes".Equals(h["Unread"]);
			if (h["To"] != null)
				foreach (string to in ((string)h["To"]).Split(';'))
					if (to.Trim() != "")
						((Recipients)m.Recipients).Add(Missing.Value, Missing.Value, Missing.Value, to);
			foreach (string name in atts)
			{
				Attachment a = new Attachment();
				a.Name = name;
				a.file = Path.ChangeExtension(path, null) + "." + name;
				((Attachments)m.Attachments).list.Add(a);
			}
			m.LoadMore(h);
			m.Text = lines.Length > i ? String.Join("\n", lines, i + 1, lines.Length - i - 1) : "";
			return m;
		}
		internal virtual void LoadMore(Hashtable h) {}
		internal virtual void SaveMore(StringBuilder sb) {}

		public void Update(object makePermanent, object refreshObject)
		{
			if (path == null)
				path = Path.Combine(folder.path, DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 6) + ".msg");
			StringBuilder sb = new StringBuilder();
			if (Sender != null) sb.Append("From: " + ((AddressEntry)Sender).ID + "\n");
			string to = "";
			foreach (Recipient r in ((Recipients)Recipients).list)
				to += ((AddressEntry)r.AddressEntry).ID + "; ";
			sb.Append("To: " + to + "\nSubject: " + Subject + "\n");
			if (TimeReceived != null) sb.Append("Received: " + ((DateTime)TimeReceived).ToString("yyyy-MM-dd HH:mm:ss") + "\n");
			sb.Append("Unread: " + ((bool)Unread ? "yes" : "no") + "\nType: " + Type + "\n");
			foreach (Attachment a in ((Attachments)Attachments).list)
				sb.Append("Attachment: " + a.Name + "\n");
			SaveMore(sb);
			File.WriteAllText(path, sb + "\n" + Text);
		}
		public void Delete(object deleteAll)
		{
			if (path != null) File.Delete(path);
		}
		// Moves the message into Sent Items.
		public void Send(object saveCopy, object showDialog, object parentWindow)
		{
			Delete(null);
			path = null;
			folder = (Folder)folder.session.GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderSentItems);
			TimeReceived = DateTime.Now;
			Update(null, null);
		}
		public object Reply() { return NewReply(false); }
		public object ReplyAll() { return NewReply(true); }

		private Message NewReply(bool all)
		{
			Folder outbox = (Folder)folder.session.GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderOutbox);
			Message m = (Message)((Messages)outbox.Messages).Add("RE: " + Subject, null, null, null);
			if (Sender != null)
				((Recipients)m.Recipients).Add(Missing.Value, Missing.Value, Missing.Value, ((AddressEntry)Sender).ID);
			if (all)
				foreach (Recipient r in ((Recipients)Recipients).list)
					((Recipients)m.Recipients).Add(Missing.Value, Missing.Value, Missing.Value, ((AddressEntry)r.AddressEntry).ID);
			return m;
		}
	}

	public class AppointmentItem : Message
	{
		public object StartTime;
		public object EndTime;

		internal override void LoadMore(Hashtable h)
		{
			if (h["Start"] != null) StartTime = DateTime.Parse((string)h["Start"]);
			if (h["End"] != null) EndTime = DateTime.Parse((string)h["End"]);
		}
		internal override void SaveMore(StringBuilder sb)
		{
			if (StartTime != null) sb.Append("Start: " + ((DateTime)StartTime).ToString("yyyy-MM-dd HH:mm:ss") + "\n");
			if (EndTime != null) sb.Append("End: " + ((DateTime)EndTime).ToString("yyyy-MM-dd HH:mm:ss") + "\n");
		}
	}

	// A meeting request; it carries the meeting's start and end.
	public class MeetingItem : AppointmentItem
	{
		public object Response;

		internal override void LoadMore(Hashtable h)
		{
			base.LoadMore(h);
			Response = h["Response"];
		}
		internal override void SaveMore(StringBuilder sb)
		{
			base.SaveMore(sb);
			if (Response != null) sb.Append("Response: " + Response + "\n");
		}
		// 3 accepts, 2 accepts tentatively, 4 declines; an accepted meeting goes into Calendar.
		public object Respond(int respondType)
		{
			Response = respondType == 3 ? "Accepted" : respondType == 2 ? "Tentative" : "Declined";
			if (respondType != 4)
			{
				AppointmentItem a = new AppointmentItem();
				a.folder = (Folder)folder.session.GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderCalendar);
				a.Type = "IPM.Appointment";
				a.Subject = Subject;
				a.Text = Text;
				a.StartTime = StartTime;
				a.EndTime = EndTime;
				a.Update(null, null);
			}
			Message answer = (Message)Reply();
			answer.Subject = Response + ": " + Subject;
			return answer;
		}
	}
}
