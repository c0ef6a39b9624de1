using System;
using System.Collections;

namespace JaldaTra
{
	// A page that the phone shows. The phone sends back a command, which Dispatch hands to the
	// page's Process... methods, and shows the page that they return.
	public abstract class DexBase
	{
		public static readonly string BACK = "BACK";
		public static readonly string REFRESH = "REFRESH";
		// Paging entries start with neither a letter nor a digit.
		public static readonly string PREVIOUS = "<< PREVIOUS";
		public static readonly string NEXT = ">> NEXT";

		public DexBase parent = null;
		protected int position = 0;
		protected int screen = 8;

		public abstract WA.DexObject GetDexObject();

		public virtual ArrayList GetTopCommands()
		{
			ArrayList cmds = new ArrayList();
			if (parent != null)
				cmds.Add(BACK);
			return cmds;
		}
		// Moves position a screen on or back when cmd is a paging entry, and says whether it was.
		public virtual bool CheckCommand(string cmd)
		{
			if (cmd == NEXT)
				position += screen;
			else if (cmd == PREVIOUS)
				position = Math.Max(0, position - screen);
			else
				return false;
			return true;
		}
		public virtual void RefreshContent() {}

		public virtual DexBase ProcessCommand(string cmd, WA.DexRequest dreq)
		{
			return this;
		}
		public virtual DexBase ProcessTopCommand(string cmd, WA.DexRequest dreq)
		{
			return this;
		}
		public virtual DexBase ProcessBotCommand(string cmd, WA.DexRequest dreq)
		{
			return this;
		}
		public virtual DexBase ProcessActiveItem(string cmd, WA.DexRequest dreq)
		{
			return ProcessActiveItemSubstitute(cmd, dreq, this);
		}
		public virtual DexBase ProcessActiveItemSubstitute(string cmd, WA.DexRequest dreq, DexBase newParent)
		{
			CheckCommand(cmd);
			return this;
		}
		public virtual DexBase ProcessLostActiveItems(string cmd, WA.DexRequest dreq, DexBase newParent)
		{
			return new DexMessageBox(newParent, cmd + " is no longer there", "Item not found");
		}
		public virtual DexBase ProcessPosCommand(string cmd, WA.DexRequest dreq)
		{
			return this;
		}

		// Hands the phone's command to the method that the list it was shown in calls for.
		public DexBase Dispatch(WA.DexRequest dreq, WA.DexObject shown)
		{
			string cmd = dreq.command;
			if (cmd == null || cmd == "")
				return this;
			if (cmd.StartsWith(BACK))
				return parent != null ? parent : this;
			if (cmd == REFRESH)
			{
				RefreshContent();
				return this;
			}
			if (cmd == DexFolder.FIND && this is DexFolder)
				return new DexFindDialog((DexFolder)this);
			if (cmd == shown.postCommand)
				return ProcessPosCommand(dreq.dexObject.textEdit, dreq);
			if (Shows(shown.commandsTop, cmd))
				return ProcessTopCommand(cmd, dreq);
			if (Shows(shown.commandsBottom, cmd))
				return ProcessBotCommand(cmd, dreq);
			if (Shows(shown.activeItems, cmd))
				return ProcessActiveItem(cmd, dreq);
			return ProcessCommand(cmd, dreq);
		}
		private static bool Shows(object[] list, string cmd)
		{
			return list != null && Array.IndexOf(list, cmd) >= 0;
		}
	}

	// A page that shows a list of items, a screen at a time.
	public abstract class DexFolder : DexBase
	{
		public static readonly string FIND = "FIND";
		protected ArrayList items = new ArrayList();

		public override ArrayList GetTopCommands()
		{
			ArrayList cmds = base.GetTopCommands();
			cmds.Add(FIND);
			return cmds;
		}
		public ArrayList GetSubSet()
		{
			ArrayList set = new ArrayList();
			if (position > 0)
				set.Add(PREVIOUS);
			set.AddRange(items.GetRange(position, Math.Min(screen, items.Count - position)));
			if (position + screen < items.Count)
				set.Add(NEXT);
			return set;
		}
		public virtual ArrayList Search(DexFindDialog dfd)
		{
			ArrayList result = new ArrayList();
			foreach (object item in items)
				if (item.ToString().ToUpper().IndexOf(dfd.criteria.ToUpper()) >= 0)
					result.Add(item);
			return result;
		}
	}

	// A page that shows a text, a screen at a time.
	public abstract class DexPage : DexBase
	{
		protected string content = "";

		protected DexPage()
		{
			screen = 512;
		}
		public void PresetText(WA.DexObject dexObject)
		{
			dexObject.text = content.Substring(position, Math.Min(screen, content.Length - position));
			if (position > 0)
				dexObject.commandsTop = new string[] {PREVIOUS};
			if (position + screen < content.Length)
				dexObject.commandsBottom = new string[] {NEXT};
		}
	}

	public class DexMessageBox : DexBase
	{
		private string text;
		private string title;

		public DexMessageBox(DexBase parent, string text, string title)
		{
			this.parent = parent;
			this.text = text;
			this.title = title;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.name = title;
			dexObj.text = text;
			dexObj.commands = GetTopCommands().ToArray();
			return dexObj;
		}
	}

	// Asks for a text and lists the folder's items that hold it; a tapped one is opened by the
	// folder, with the dialog as its parent.
	public class DexFindDialog : DexFolder
	{
		public string criteria = "";
		private DexFolder folder;

		public DexFindDialog(DexFolder folder)
		{
			this.parent = folder;
			this.folder = folder;
		}
		public override void RefreshContent()
		{
			position = 0;
			items = folder.Search(this);
		}
		public override DexBase ProcessPosCommand(string cmd, WA.DexRequest dreq)
		{
			criteria = cmd;
			RefreshContent();
			return this;
		}
		public override DexBase ProcessActiveItemSubstitute(string cmd, WA.DexRequest dreq, DexBase newParent)
		{
			if (CheckCommand(cmd))
				return this;
			return folder.ProcessActiveItemSubstitute(cmd, dreq, this);
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.name = "Find";
			dexObj.commands = GetTopCommands().ToArray();
			dexObj.textEdit = criteria;
			dexObj.postCommand = "SEARCH";
			dexObj.activeItems = GetSubSet().ToArray();
			dexObj.items = new string[] {items.Count + " found"};
			return dexObj;
		}
	}
}
