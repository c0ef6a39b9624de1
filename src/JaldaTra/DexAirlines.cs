/*
 * Builds the airline selection list. InitAirlines fills a shared static list from an airlines.txt
 * file beside the executable or, when that file is absent, by scraping the select list of
 * MobileCfg.FlightSite and then writing that file. Each instance copies the list into its items
 * when refreshed, so InitAirlines must run before one is built.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Windows.Forms;
using WA;

namespace JaldaTra
{
	/// <summary>
	/// Summary description for DexAirlines.
	/// </summary>
	internal class DexAirlines : DexFolder
	{
		/// <summary>
		/// Shared by all instances; each entry is a three-character code, a dash and a name, and
		/// DexFlightInfo reads the code back with Substring(0, 3).
		/// </summary>
		private static ArrayList airlines = new ArrayList();
		private string msg = null;

		public DexAirlines(DexBase parent)
		{
			this.parent = parent;
			RefreshContent();
		}

		public override void RefreshContent()
		{
			try
			{
				position = 0;
				items.Clear();
				items.AddRange(airlines);
			} catch (Exception e) {
				msg = e.Message;
			}
		}

		public override DexBase ProcessActiveItemSubstitute(string cmd, DexRequest dreq, DexBase newParent)
		{
			if(CheckCommand(cmd))
			{
				return this;
			}
			// Any command not handled by CheckCommand is taken as the chosen airline entry.
			return new DexEnterFlight(this, cmd);
		}

		public override DexObject GetDexObject()
		{
			DexObject dex = new DexObject();
			dex.name = "Select Airline";
			ArrayList commands = GetTopCommands();
			dex.commands = commands.ToArray();
			dex.activeItems = GetSubSet().ToArray();
			return dex;
		}

		public static void InitAirlines()
		{
			StreamReader sr = null;
			try
			{
				airlines.Clear();
				FileInfo fi = new FileInfo(new FileInfo(Application.ExecutablePath).Directory.FullName + "\\airlines.txt");
				if(fi.Exists)
				{
					string line = null;
					sr = fi.OpenText();
					while((line = sr.ReadLine()) != null)
					{
						airlines.Add(line);
					}
					sr.Close();
				} else {
					WebClient wc = new WebClient();
					sr = new StreamReader(wc.OpenRead(MobileCfg.FlightSite));
					string line = "";
					bool start = false;
					while((line = sr.ReadLine()) != null)
					{
						// This test runs before the marker tests, so the opening select line
						// itself is skipped and the closing line is still examined. A matching
						// line yields characters 26 to 28 plus the text from index 31 up to the
						// next '<'; e.g. code ABC and text Foo give ABC-Foo.
						if(start && line.Length > 26 && line[25] == '"' && line[26] != '"')
						{
							string alcode = line.Substring(26, 3);
							alcode += "-" + DexFlights.ProcessLine(line, 31);
							airlines.Add(alcode);
						}
						if(line.IndexOf("<select SIZE=\"1\" NAME=\"airline\" FACE=\"arial, helvetica, sans serif\">") >= 0)
						{
							start = true;
						} else if(line.IndexOf("</select></font></td>") >= 0) {
							start = false;
						}
					}
					sr.Close();
					StreamWriter sw = new StreamWriter(fi.OpenWrite());
					foreach(string alcode in airlines)
					{
						sw.WriteLine(alcode);
					}
					sw.Close();
				}
			} catch (Exception e) {
				MobileForm.Log(e.ToString());
				if(sr != null) sr.Close();
			}
		}
	}
}
