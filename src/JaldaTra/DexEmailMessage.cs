/*
 * Displays one received message as an HTML page with its header lines, an attachments link and
 * commands that depend on the message type. Meeting requests get accept, decline and tentative
 * responses; other messages get reply and reply-all, which open a compose page on the reply.
 * Delete and each meeting response update the owning folder's store and refresh that folder, so
 * its list drops or re-keys the message. A message box then returns to the parent page.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class DexEmailMessage: DexPage
	{
		public static readonly string REPLY = "REPLY";
		public static readonly string REPLYALL = "REPLY ALL";
		public static readonly string DELETE = "DELETE";

		public static readonly string ACCEPT = "ACCEPT";
		public static readonly string DECLINE = "DECLINE";
		public static readonly string TENTATIVE = "ACCEPT TENTATIVE";

		public static readonly string ATTACHMENTS = "attachments";

		protected Message message = null;
		/// <summary>
		/// The folder whose list this message came from; its RefreshContent is called after any
		/// change to the message.
		/// </summary>
		protected DexEmailFolder folder = null;

		public DexEmailMessage() {}
		public DexEmailMessage(DexBase parent, Message message, DexEmailFolder folder)
		{
			this.parent = parent;
			this.message = message;
			this.folder = folder;
			this.RefreshContent();
		}
		public override void RefreshContent()
		{
			position = 0;
			this.content = GetContent();
		}
		protected virtual String GetContent()
		{
			string text = (string)message.Text;
			// Newlines become <br> so the body keeps its line breaks when rendered as HTML.
			return text.Replace("\n","<br>");
		}
		public override DexBase ProcessActiveItem(string cmd, WA.DexRequest dreq)
		{
			// The attachments line built in GetDexObject starts with this prefix, so clicking it
			// opens the save page for this message.
			if (cmd.StartsWith(DexEmailMessage.ATTACHMENTS))
			{
				return new DexEmailSaveAttachments(this,this.message);
			}
			return this;
		}
		public override DexBase ProcessTopCommand(string cmd, WA.DexRequest dreq)
		{
			CheckCommand(cmd);
			return this;
		}
		public override DexBase ProcessBotCommand(string cmd, WA.DexRequest dreq)
		{
			CheckCommand(cmd);
			return this;
		}
		public override DexBase ProcessCommand(string cmd, WA.DexRequest dreq)
		{
			if (cmd == DexEmailMessage.REPLY)
			{
				Message reply = (Message) message.Reply();
				return new DexEmailOutMessage(this,reply);
			}
			else if (cmd == DexEmailMessage.REPLYALL)
			{
				Message reply = (Message) message.ReplyAll();
				return new DexEmailOutMessage(this,reply);
			}
			else if (cmd == DexEmailMessage.DELETE)
			{
				message.Delete(Win32.MV);
				folder.folder.Update(Win32.MV,Win32.MV);
				folder.RefreshContent();
				return new DexMessageBox(parent,"","E-mail Deleted");
			}
			else if (cmd == DexEmailMessage.ACCEPT)
			{
				// The cast assumes a meeting item; this class offers the command only when the
				// message type is a meeting request.
				MeetingItem m = (MeetingItem) message;
				((Message)m.Respond(3)).Send(Win32.MV,Win32.MV,Win32.MV);
				m.Update(Win32.MV,Win32.MV);
				folder.folder.Update(Win32.MV,Win32.MV);
				folder.RefreshContent();
				return new DexMessageBox(parent,"","Meeting Request Accepted");
			}
			else if (cmd == DexEmailMessage.DECLINE)
			{
				MeetingItem m = (MeetingItem) message;
				((Message)m.Respond(4)).Send(Win32.MV,Win32.MV,Win32.MV);
				m.Update(Win32.MV,Win32.MV);
				folder.folder.Update(Win32.MV,Win32.MV);
				folder.RefreshContent();
				return new DexMessageBox(parent,"","Meeting Request Declined");
			}
			else if (cmd == DexEmailMessage.TENTATIVE)
			{
				MeetingItem m = (MeetingItem) message;
				((Message)m.Respond(2)).Send(Win32.MV,Win32.MV,Win32.MV);
				m.Update(Win32.MV,Win32.MV);
				folder.folder.Update(Win32.MV,Win32.MV);
				folder.RefreshContent();
				return new DexMessageBox(parent,"","Meeting Request Accepted Tentative");
			}
			return this;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.name = "Email Message";
			this.PresetText(dexObj);

			ArrayList cmds = this.GetTopCommands();
			// The MAPI message class decides which response commands are listed; Delete is added
			// for every type.
			if ((String)message.Type == "IPM.Schedule.Meeting.Request")
			{
				cmds.Add(DexEmailMessage.ACCEPT);
				cmds.Add(DexEmailMessage.DECLINE);
				cmds.Add(DexEmailMessage.TENTATIVE);
			}
			else
			{
				cmds.Add(DexEmailMessage.REPLY);
				cmds.Add(DexEmailMessage.REPLYALL);
			}
			cmds.Add(DexEmailMessage.DELETE);
			dexObj.commands = cmds.ToArray();

			ArrayList items = new ArrayList();
			// Reading the sender or received time may throw; that line is then left out rather
			// than failing the page.
			try
			{
				items.Add("from:"+((AddressEntry)message.Sender).Name);
			}
			catch(Exception)
			{
			}
			String s = "";
			Recipients rs = (Recipients)message.Recipients;
			for (int i = 1; i <= (int)rs.Count; i++)
			{
				Recipient r = (Recipient)rs[i];
				AddressEntry a = (AddressEntry)r.AddressEntry;
				s = s + a.Name + ";";
			}
			items.Add("to:"+s);
			items.Add("subject:"+message.Subject);
			try
			{
				items.Add("received:"+message.TimeReceived);
			}
			catch(Exception)
			{
			}

			dexObj.items = items.ToArray();

			Attachments atts = (Attachments)message.Attachments;
			// All attachment names go into one active item, for example "attachments:a.txt b.doc
			// ", so the page offers a single save link.
			if (0 < (int)atts.Count)
			{
				String s1 = DexEmailMessage.ATTACHMENTS+":";
				for (int i = 1; i <= (int)atts.Count; i++)
				{
					Attachment att = (Attachment)atts[i];
					s1 = s1 + att.Name + " ";
				}
				dexObj.activeItems = new String[] {s1};
			}
			return dexObj;
		}
	}
}
