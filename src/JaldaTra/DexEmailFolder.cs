/*
 * Shows a MAPI mail folder as a list: subfolder names first, then messages newest first, each
 * under a generated text key. RefreshContent reloads both tables from the folder and rebuilds that
 * list. A picked key is routed by its first character, an uppercase letter to a subfolder and a
 * digit to a message. Opening an unread message marks it read, which changes its key, so the entry
 * is re-keyed in place.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class DexEmailFolder: DexFolder
	{
		public static readonly string SENDRECEIVE = "DELIVER";
		public static readonly string NEWMESSAGE = "COMPOSE NEW";

		protected Hashtable messages = new Hashtable();
		protected Hashtable folders = new Hashtable();

		public Folder folder = null;

		/// <summary>
		/// Orders message keys by the received time of the messages they map to, newest first,
		/// because y is compared with x.
		/// </summary>
		public class MessageSorter: IComparer
		{
			private Hashtable messages = null;
			public MessageSorter(Hashtable messages)
			{
				this.messages = messages;
			}
			int IComparer.Compare(Object x, Object y)
			{
				Message xx = (Message)messages[x];
				Message yy = (Message)messages[y];
				return ((DateTime)yy.TimeReceived).CompareTo(xx.TimeReceived);
			}
		}
		public DexEmailFolder() {}
		public DexEmailFolder(DexBase parent, Folder folder)
		{
			this.parent = parent;
			this.folder = folder;
			this.RefreshContent();		// Builds items collection
		}
		public override ArrayList Search(DexFindDialog dfd)
		{
			ArrayList result = new ArrayList();
			// Matches the criteria case-insensitively anywhere in the subject, sender name and
			// body joined together. A sender that cannot be read is left out, and the result holds
			// only message keys.
			foreach (String key in messages.Keys)
			{
				Message m = (Message)messages[key];
				String s = m.Subject+",";
				try
				{
					s = s+((AddressEntry)m.Sender).Name;
				}
				catch(Exception)
				{
				}
				s = s+m.Text;
				if (s.ToUpper().IndexOf(dfd.criteria.ToUpper()) >= 0)
					result.Add(key);
			}
			return result;
		}
		
		public override void RefreshContent()
		{
			position = 0;
			messages.Clear();
			folders.Clear();

			Messages msgs = (Messages)folder.Messages;
			Message m = (Message)msgs.GetFirst(Win32.MV);
			if (m != null)
			{
				// Numbering starts at 1, so every key begins with a unique index followed by a
				// dot.
				int i = 0;
				do
				{
					i = i + 1;
					String key = BuildMessageKey(m,i);
					if (key != null)
						messages[key] = m;
					m = (Message)msgs.GetNext();
				}
				while(m != null);
			}

			Folders fs = (Folders)folder.Folders;
			for (int i = 1; i <= (int)fs.Count; i++)
			{
				Folder f = (Folder)fs[i];
				String key = "" + f.Name;
				folders[key.ToUpper()] = f;
			}

			BuildItems();
		}
		protected virtual String BuildMessageKey(Message m, int k)
		{
			// For index 3 of an unread message the key starts "3.(n)", followed by sender, subject
			// and time; the whole is cut to 32 characters, which keeps the unique prefix.
			String key = k + ".";
			if ((bool)m.Unread)
				key = key + "(n)";
			try
			{
				key = key + 
				((AddressEntry)m.Sender).Name + " " +
				m.Subject + " " +
				m.TimeReceived;
			}
			catch(Exception)
			{
			}
			if (key.Length > 32)
				key = key.Substring(0,32);

			return key;
		}
		protected virtual void BuildItems()
		{
			items.Clear();
			items.AddRange(folders.Keys);

			ArrayList aa = new ArrayList(messages.Keys);
			try
			{
				// If sorting throws, the messages are added in table order instead.
				aa.Sort(new DexEmailFolder.MessageSorter(messages));
			}
			catch(Exception)
			{
			}
			items.AddRange(aa);
		}
		public override DexBase ProcessCommand(string cmd, WA.DexRequest dreq)
		{
			if (cmd == SENDRECEIVE)
			{
				DexEmail.InvokeSendReceive();
				RefreshContent();
				return this;
			}
			else if (cmd == NEWMESSAGE)
			{
				Message msg = (Message)((Messages)DexEmail.outbox.Messages).Add(Win32.MV,Win32.MV,Win32.MV,Win32.MV);
				return new DexEmailOutMessage(this,msg);
			}
			else
				return this;
		}
		public override DexBase ProcessActiveItemSubstitute(string cmd, WA.DexRequest dreq, DexBase newParent)
		{
			CheckCommand(cmd);
			if (Char.IsLetterOrDigit(cmd[0]) && Char.IsUpper(cmd[0]))
			{
				if (folders[cmd] == null) 
					return ProcessLostActiveItems(cmd,dreq,this);
				else
					return new DexEmailFolder(newParent,(Folder)folders[cmd]);
			}
			if (Char.IsDigit(cmd[0]))
			{
				Message m = (Message)messages[cmd];
				if (m == null) 
					return ProcessLostActiveItems(cmd,dreq,this);

				if ((bool)m.Unread)
				{
					m.Unread = false;
					m.Update(Win32.MV,Win32.MV);
					folder.Update(Win32.MV,Win32.MV);
					messages.Remove(cmd);

					// The index before the dot is reused, so "5.(n)..." becomes "5." plus the same
					// details without the unread mark.
					int dot = Convert.ToInt32(cmd.Substring(0,cmd.IndexOf('.')));
					messages[BuildMessageKey(m,dot)] = m;

					BuildItems();
				}
				return new DexEmailMessage(newParent,m,this);
			}

			return this;		// no matching command!
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.name = "E-mail Folder:"+folder.Name;

			ArrayList cmds = this.GetTopCommands();
			cmds.Add(DexEmailFolder.SENDRECEIVE);
			cmds.Add(DexEmailFolder.NEWMESSAGE);
			cmds.Add(DexBase.REFRESH);
			dexObj.commands = cmds.ToArray();

			dexObj.activeItems = this.GetSubSet().ToArray();

			dexObj.items = new String[2] {items.Count+" objects total", DexEmail.exchangeStatus};

			return dexObj;
		}
	}
}
