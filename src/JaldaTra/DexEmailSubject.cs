/*
 * Edits the subject of an outgoing message in a box prefilled with the current subject. Posting
 * stores and saves the new subject, then returns to the parent compose page, which shows it on its
 * Subj: line.
 */
using System;
using System.Collections;

using MAPI;

namespace JaldaTra
{
	public class DexEmailSubject: DexBase
	{
		protected Message message = null;

		public DexEmailSubject(DexBase parent, Message message)
		{
			this.parent = parent;
			this.message = message;
		}
		public override DexBase ProcessPosCommand(string cmd, WA.DexRequest dreq)
		{
			message.Subject = cmd;
			message.Update(Win32.MV,Win32.MV);
			return parent;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			ArrayList cmds = this.GetTopCommands();
			cmds.Remove(DexBase.BACK);
			cmds.Add(DexBase.BACK+" TO MESSAGE");
			dexObj.commands = cmds.ToArray();
			dexObj.name = "Outgoing E-mail Subject";
			dexObj.textEdit = (String)message.Subject;
			dexObj.postCommand = "Save";
			return dexObj;
		}
	}
}
