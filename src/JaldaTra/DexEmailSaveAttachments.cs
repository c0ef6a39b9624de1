/*
 * Saves every attachment of a message into a folder path typed by the user, prefilled with the
 * documents folder. Each file is written under its attachment name reduced to its last path part.
 * A failure shows the error and stays on this page, while success returns a list of saved names to
 * the parent.
 */
using System;
using System.Collections;
using System.IO;

using MAPI;

namespace JaldaTra
{
	public class DexEmailSaveAttachments: DexBase
	{
		protected Message message = null;

		public DexEmailSaveAttachments(DexBase parent, Message message)
		{
			this.parent = parent;
			this.message = message;
			RefreshContent();
		}
		public override DexBase ProcessPosCommand(string cmd, WA.DexRequest dreq)
		{
			try
			{
				Attachments atts = (Attachments)message.Attachments;
				String msg = "";
				for (int i = 1; i <= (int)atts.Count; i++)
				{
					Attachment att = (Attachment)atts[i];
					// Files written before a failing attachment stay on disk.
					att.WriteToFile(cmd+"\\"+GetAttachmentFileName(att));
					msg = msg + att.Name + "<br>";
				}
				return new DexMessageBox(parent,msg,"Attachment(s) saved");
			}
			catch(Exception e1)
			{
				return new DexMessageBox(this,e1.Message,"Error saving attachment(s)");
			}
		}
		private static String GetAttachmentFileName(Attachment att)
		{
			// Prepending "" turns a null name into an empty string; blank names and "." or ".."
			// are rejected by throwing.
			String name = Path.GetFileName("" + att.Name);
			if (name == null || name.Trim().Length == 0 || name == "." || name == "..")
				throw new ArgumentException("Invalid attachment file name: " + att.Name);
			return name;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.commands = this.GetTopCommands().ToArray();
			dexObj.name = "Save Attachments";

			ArrayList items = new ArrayList();
			Attachments atts = (Attachments)message.Attachments;
			for (int i = 1; i <= (int)atts.Count; i++)
			{
				Attachment att = (Attachment)atts[i];
				items.Add(att.Name);
			}

			dexObj.textEdit = DexComputer.myDocumentsFolder;
			dexObj.postCommand = "Save To Folder";

			dexObj.items = items.ToArray();

			return dexObj;
		}
	}
}
