/*
 * Shows E-MAIL (only when MobileCfg.EmailAccess is set), CALENDAR and FLIGHTS as tappable entries.
 * Tapping one opens the matching page, with this menu as its parent so that BACK leads back here.
 */
using System;
using System.Collections;
using MAPI;

namespace JaldaTra
{
	// The main menu, the first page that the phone sees.
	public class DexComputer : DexBase
	{
		public static readonly string EMAIL = "E-MAIL";
		public static readonly string CALENDAR = "CALENDAR";
		public static readonly string FLIGHTS = "FLIGHTS";
		public static string myDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		/// <summary>
		/// Overrides ProcessActiveItem directly, so no paging check runs; the menu never shows
		/// PREVIOUS or NEXT anyway. Text that matches no entry keeps the menu.
		/// </summary>
		public override DexBase ProcessActiveItem(string cmd, WA.DexRequest dreq)
		{
			if (cmd == EMAIL)
				return new DexEmailFolder(this, (Folder)DexEmail.mapiSession.GetInfoStore(Win32.MV).RootFolder);
			if (cmd == CALENDAR)
				return new DexEmailCalendar(this,
					(Folder)DexEmail.mapiSession.GetDefaultFolder(CdoDefaultFolderTypes.CdoDefaultFolderCalendar));
			if (cmd == FLIGHTS)
				return new DexFlights(this);
			return this;
		}
		public override WA.DexObject GetDexObject()
		{
			WA.DexObject dexObj = new WA.DexObject();
			dexObj.name = "Computer";
			ArrayList items = new ArrayList();
			if (MobileCfg.EmailAccess)
				items.Add(EMAIL);
			items.Add(CALENDAR);
			items.Add(FLIGHTS);
			dexObj.activeItems = items.ToArray();
			return dexObj;
		}
	}
}
