/*
 * Edits the recipient list of an outgoing message. GetDexObject lists current recipients by name
 * and fills a name-to-recipient table that later clicks and posts depend on. Posting ';'-separated
 * text adds SMTP recipients, clicking a name deletes it, and the address book command hands this
 * page to the shared address book.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class DexEmailRecipients: DexBase
	{
		public static readonly string ADDFROMADDRESSBOOK = "ADD FROM ADDRESS BOOK";

		protected Message message = null;
		protected Hashtable recipients = new Hashtable();

		public DexEmailRecipients(DexBase parent, Message message)
		{
			this.parent = parent;
			this.message = message;
		}
		public bool AddRecipientAddress(AddressEntry address)
		{
			try
			{
				((Recipients)message.Recipients).Add(Win32.MV,Win32.MV,Win32.MV,address.ID);
				return true;
			}
			catch(Exception)
			{
			}
			return false;
		}
		public override DexBase ProcessPosCommand(string cmd, WA.DexRequest dreq)
		{
			String[] addresses = cmd.Split(';');
			for (int i = 0; i < addresses.Length; i++)
			{
				// A failing address is skipped so the rest of the list is still added; names
				// already in the table are not added again.
				try
				{
					if (recipients[addresses[i]] == null)
					{
						((Recipients)message.Recipients).Add(addresses[i],
							"SMTP:"+addresses[i],Win32.MV,Win32.MV);
					}
				}
				catch(Exception)
				{
				}
			}
			message.Update(Win32.MV,Win32.MV);
			return this;
		}
		public override DexBase ProcessActiveItem(string cmd, WA.DexRequest dreq)
		{
			// Requires the table to hold the clicked name, which GetDexObject fills on each
			// render.
			Recipient r = (Recipient)recipients[cmd];
			r.Delete();
			recipients.Remove(cmd);
			message.Update(Win32.MV,Win32.MV);
			return this;
		}
		public override DexBase ProcessCommand(string cmd, WA.DexRequest dreq)
		{
			if (cmd == DexEmailRecipients.ADDFROMADDRESSBOOK)
			{
				DexEmail.addressBook.recipients = this;
				return DexEmail.addressBook;
			}
			return this;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			ArrayList cmds = this.GetTopCommands();
			cmds.Remove(DexBase.BACK);
			cmds.Add(DexBase.BACK+" TO MESSAGE");
			cmds.Add(DexEmailRecipients.ADDFROMADDRESSBOOK);
			dexObj.commands = cmds.ToArray();

			dexObj.textEdit = "";
			dexObj.postCommand = "Add";
			Recipients rs = (Recipients)message.Recipients;
			ArrayList items = new ArrayList();
			for (int i = 1; i <= (int)rs.Count; i++)
			{
				Recipient r = (Recipient)rs[i];
				items.Add(r.Name);
				recipients[r.Name] = r;
			}
			dexObj.name = "Outgoing E-mail recipients";
			dexObj.text = "Type ';'-delimeted list of address and click on [add] to add. Click on recipient to remove";
			dexObj.activeItems = items.ToArray();
			return dexObj;
		}
	}
}
