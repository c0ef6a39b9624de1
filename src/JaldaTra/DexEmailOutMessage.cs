/*
 * Turns the message page into a compose form for a new or reply message. The body is typed into an
 * empty edit box, and clicking the To: or Subj: line opens the recipient or subject editor for the
 * same message. Posting the body sets the message text and sends it once at least one recipient
 * exists.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class DexEmailOutMessage: DexEmailMessage
	{
		public static readonly string TO = "To:";
		public static readonly string SUBJECT = "Subj:";
		public static readonly string SEND = "SEND";

		public DexEmailOutMessage(DexBase parent, Message message)
		{
			this.parent = parent;
			this.message = message;
			this.RefreshContent();
		}
		protected override String GetContent()
		{
			return "";
		}
		/// <summary>
		/// Returning this ignores every inherited command, so the base folder field, which this
		/// constructor never sets, is not used.
		/// </summary>
		public override DexBase ProcessCommand(string cmd, WA.DexRequest dreq)
		{
			return this;
		}
		public override DexBase ProcessActiveItem(string cmd, WA.DexRequest dreq)
		{
			if (cmd.StartsWith(DexEmailOutMessage.SUBJECT))
			{
				return new DexEmailSubject(this,this.message);
			}
			if (cmd.StartsWith(DexEmailOutMessage.TO))
			{
				return new DexEmailRecipients(this,this.message);
			}
			return this;
		}
		public override DexBase ProcessPosCommand(string cmd, WA.DexRequest dreq)
		{
			message.Text = cmd;
			if (0 == (int)((Recipients)message.Recipients).Count)
			{
				// With no recipients the box returns to this page; the typed body is already
				// stored on the message.
				return new DexMessageBox(this,"No addresses specified for this email","Outgoing message is invalid");
			}			
			message.Send(Win32.MV,Win32.MV,Win32.MV);
			return new DexMessageBox(parent,DateTime.Now.ToString(),"E-mail sent");
		}
		public String GetAddresses()
		{
			String s = "";
			Recipients rs = (Recipients)message.Recipients;
			for (int i = 1; i <= (int)rs.Count; i++)
			{
				Recipient r = (Recipient)rs[i];
				AddressEntry a = (AddressEntry)r.AddressEntry;
				s = s + a.Name + ";";
			}
			return s;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = base.GetDexObject();
			ArrayList cmds = new ArrayList(dexObj.commands);
			cmds.Remove(DexEmailMessage.REPLY);
			cmds.Remove(DexEmailMessage.REPLYALL);
			cmds.Remove(DexEmailMessage.DELETE);
			dexObj.commands = cmds.ToArray();
			// The base page's attachments line becomes plain items, which frees active items for
			// the two editor links.
			dexObj.items = dexObj.activeItems;
			dexObj.activeItems = new String[2] {
				DexEmailOutMessage.TO + this.GetAddresses(),
				DexEmailOutMessage.SUBJECT + (String)this.message.Subject};
			dexObj.name = "COMPOSE";
			dexObj.textEdit = "";
			dexObj.text = null;
			dexObj.postCommand = DexEmailOutMessage.SEND;
			return dexObj;
		}
	}
}
