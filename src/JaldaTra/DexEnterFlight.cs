using System.Collections;
using WA;

namespace JaldaTra
{
	/// <summary>
	/// Summary description for DexEnterFlight.
	/// </summary>
	public class DexEnterFlight : DexBase
	{
		string alineCode = null;

		public DexEnterFlight(DexBase parent, string alineCode)
		{
			this.parent = parent;
			this.alineCode = alineCode;
		}

		public override DexBase ProcessPosCommand(string cmd, DexRequest dreq)
		{
			return new DexFlightInfo(parent, alineCode, cmd);
		}

		public override DexObject GetDexObject()
		{
			DexObject dex = new DexObject();
			dex.name = "Enter " + alineCode + " Flight Number";
			ArrayList commands = GetTopCommands();
			dex.commands = commands.ToArray();
			dex.textEdit = "";
			dex.postCommand = "Get Flight Info";
			return dex;
		}
	}
}
