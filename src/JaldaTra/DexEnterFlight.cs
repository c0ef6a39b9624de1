/*
 * Prompts for a flight number on a chosen airline, then opens that flight's details.
 */
using System.Collections;
using WA;

namespace JaldaTra
{
	/// <summary>
	/// Summary description for DexEnterFlight.
	/// </summary>
	public class DexEnterFlight : DexBase
	{
		string airlineCode = null;

		public DexEnterFlight(DexBase parent, string airlineCode)
		{
			this.parent = parent;
			this.airlineCode = airlineCode;
		}

		public override DexBase ProcessPosCommand(string cmd, DexRequest dreq)
		{
			// The entered text is the flight number, and the details page is given this page's
			// parent rather than this page.
			return new DexFlightInfo(parent, airlineCode, cmd);
		}

		public override DexObject GetDexObject()
		{
			DexObject dex = new DexObject();
			dex.name = "Enter " + airlineCode + " Flight Number";
			ArrayList commands = GetTopCommands();
			dex.commands = commands.ToArray();
			dex.textEdit = "";
			dex.postCommand = "Get Flight Info";
			return dex;
		}
	}
}
