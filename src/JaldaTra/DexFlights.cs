/*
 * Keeps tracked and monitored flights in static tables keyed by airline entry plus flight number,
 * and shows them as a list of labels. RefreshContent re-fetches each tracked flight so its status
 * is current before building the labels. Choosing a label finds the flight again from the text
 * before '('. StepLine and ProcessLine serve the scraping done by the other pages.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using WA;

namespace JaldaTra
{
	/// <summary>
	/// Summary description for DexFlights.
	/// </summary>
	internal class DexFlights : DexBase
	{
		private static Hashtable trackedFlights = new Hashtable();
		public static Hashtable monitoredFlights = new Hashtable();
		/// <summary>
		/// Each constructor sets this to the newest instance; DexFlightInfo returns to it after
		/// tracking commands.
		/// </summary>
		public static DexFlights me = null;
		ArrayList tracks = new ArrayList();
		public static readonly string FLIGHTINFO = "GET FLIGHT INFO";

		public DexFlights(DexBase parent)
		{
			me = this;
			this.parent = parent;
			RefreshContent();
		}

		public override void RefreshContent()
		{
			tracks.Clear();
			foreach(DexFlightInfo dfi in trackedFlights.Values)
			{
				dfi.GetFlightInfo();
				// E.g. entry ABC-Foo, flight 12 and status X give ABC-Foo12(X), with monitored
				// appended directly when that key is also monitored.
				string track = dfi.airline + dfi.flightNum + "(" + dfi.status + ")";
				if(monitoredFlights[dfi.airline + dfi.flightNum] != null)
				{
					track += "monitored";
				}
				tracks.Add(track);
			}
		}

		public override DexBase ProcessActiveItem(string cmd, DexRequest dreq)
		{
			// Cutting at the first '(' recovers the table key, which relies on the key itself
			// holding no '('.
			string trackNum = cmd.Substring(0, cmd.IndexOf('('));
			DexFlightInfo dfi = (DexFlightInfo)trackedFlights[trackNum];
			dfi.RefreshContent();
			return dfi;
		}

		public static string StepLine(StreamReader sr, int lines)
		{
			string ret = "";
			for(int i = 0; i < lines; i++)
			{
				// Returns the last line read: null once the stream ends, and the empty string when
				// lines is zero.
				ret = sr.ReadLine();
			}
			return ret;
		}

		public static string ProcessLine(string line, int index)
		{
			// E.g. ("xxFoo<td>", 2) gives "Foo"; the line must hold a '<' at or after index.
			int iend = line.IndexOf('<', index);
			return line.Substring(index, iend - index);
		}

		public override DexBase ProcessCommand(string cmd, DexRequest dreq)
		{
			if(cmd == FLIGHTINFO)
			{
				return new DexAirlines(this);
			}
			return this;
		}

		public override DexObject GetDexObject()
		{
			DexObject dexObj = new DexObject();
			dexObj.name = "Flight info";
			ArrayList commands = GetTopCommands();
			commands.Add(FLIGHTINFO);
			dexObj.commands = commands.ToArray();
			dexObj.activeItems = tracks.ToArray();
			dexObj.items = new string[] {"flights on track " + tracks.Count};
			return dexObj;
		}

		public static void AddToTrack(DexFlightInfo dfi, bool monitor)
		{
			trackedFlights[dfi.airline + dfi.flightNum] = dfi;
			if(monitor)
			{
				// Writes to this public table lock the table object itself, so code elsewhere
				// touching it should lock the same object.
				lock(monitoredFlights)
				{
					monitoredFlights[dfi.airline + dfi.flightNum] = dfi;
				}
			}
		}

		public static void RemoveFromTrack(DexFlightInfo dfi)
		{
			trackedFlights.Remove(dfi.airline + dfi.flightNum);
			lock(monitoredFlights)
			{
				monitoredFlights.Remove(dfi.airline + dfi.flightNum);
			}
		}
	}
}
