/*
 * Holds the mail session as static state shared by the pages and the monitors. Logon must run
 * first, because the outbox, the address book and every page's folder lookup go through
 * mapiSession. DexAddressBook reads all entries of the configured lists into a table keyed by name
 * and address and lists the keys sorted. A tapped key is handed to the recipients page, which is
 * the book's parent.
 */
using System;
using System.Collections;
using MAPI;

namespace JaldaTra
{
	// The agent's mail store, logged on with MobileCfg.Profile at the agent's start.
	public class DexEmail
	{
		public static Session mapiSession = null;
		public static Folder outbox = null;
		public static string exchangeStatus = "";
		public static DexAddressBook addressBook = null;

		public static void Logon()
		{
			mapiSession = new Session();
			mapiSession.Logon(MobileCfg.Profile);
			outbox = (Folder)mapiSession.GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderOutbox);
			// No entries are read here; they load when recipients is set.
			addressBook = new DexAddressBook();
			exchangeStatus = "Logged on to " + MobileCfg.Profile;
		}
		public static void InvokeSendReceive()
		{
			mapiSession.DeliverNow();
			exchangeStatus = "Delivered at " + DateTime.Now.ToShortTimeString();
		}
		public static void SendEmail(string to, string subject, string text)
		{
			// Creates the message in the Outbox and sends it at once; the "SMTP:" prefix gives the
			// recipient as a one-off address.
			Message m = (Message)((Messages)outbox.Messages).Add(subject, text, Win32.MV, Win32.MV);
			((Recipients)m.Recipients).Add(to, "SMTP:" + to, Win32.MV, Win32.MV);
			m.Send(Win32.MV, Win32.MV, Win32.MV);
		}
	}

	// The entries of the address lists that MobileCfg.AddressLists names; a tapped one is added
	// to the recipients page, which is also where BACK leads.
	public class DexAddressBook : DexFolder
	{
		private Hashtable entries = new Hashtable();

		public DexEmailRecipients recipients
		{
			get { return (DexEmailRecipients)parent; }
			// Setting the page also reloads the entries, so lists changed in MobileCfg show up the
			// next time the book opens.
			set { parent = value; RefreshContent(); }
		}
		public override void RefreshContent()
		{
			position = 0;
			entries.Clear();
			// For example, "Global, Team" looks up "Global" and "Team". A name that finds no list
			// is skipped.
			foreach (string name in MobileCfg.AddressLists.Split(','))
			{
				AddressList list = (AddressList)DexEmail.mapiSession.AddressLists(name.Trim());
				if (list == null)
					continue;
				AddressEntries aes = (AddressEntries)list.AddressEntries;
				for (int i = 1; i <= (int)aes.Count; i++)
				{
					AddressEntry a = (AddressEntry)aes[i];
					// Entries with the same name and address share one key, so the later one
					// replaces the earlier.
					entries[a.Name + " " + a.Address] = a;
				}
			}
			items = new ArrayList(entries.Keys);
			items.Sort();
		}
		public override DexBase ProcessActiveItemSubstitute(string cmd, WA.DexRequest dreq, DexBase newParent)
		{
			if (CheckCommand(cmd))
				return this;
			// A key shown before a refresh may be gone by now; a message box then says so, with
			// the book as its parent.
			if (entries[cmd] == null)
				return ProcessLostActiveItems(cmd, dreq, this);
			recipients.AddRecipientAddress((AddressEntry)entries[cmd]);
			return recipients;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.name = "Address Book";
			dexObj.commands = GetTopCommands().ToArray();
			dexObj.activeItems = GetSubSet().ToArray();
			return dexObj;
		}
	}
}
