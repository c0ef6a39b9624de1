/*
 * Shows the details of one flight and lets the user add it to, or drop it from, the tracked and
 * monitored sets kept by DexFlights. GetFlightInfo queries MobileCfg.FlightSite with the airline
 * code and flight number, reads fields at fixed line offsets after a template marker, and stores
 * the last field in status, which DexFlights also reads for its list labels. Each tracking command
 * refreshes the shared DexFlights.me page and returns to it.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using WA;

namespace JaldaTra
{
	/// <summary>
	/// Summary description for DexFlightInfo.
	/// </summary>
	public class DexFlightInfo : DexPage
	{
		/// <summary>
		/// Assigned only when a details block is found, so it otherwise keeps its previous value;
		/// while still null it shows as nothing in the page name.
		/// </summary>
		public string status = null;
		public string airline = null;
		public string flightNum = null;
		public static readonly string ADDTOTRACK = "ADD TO TRACK";
		public static readonly string REMOVE = "REMOVE FROM TRACK";
		public static readonly string MONITORSTATUS = "ADD AND MONITOR";

		public DexFlightInfo(DexBase parent, string airline, string flightNum)
		{
			this.parent = parent;
			this.airline = airline;
			this.flightNum = flightNum;
			RefreshContent();
		}

		public override void RefreshContent()
		{
			position = 0;
			content = GetContent();
		}

		protected string GetContent()
		{
			return GetFlightInfo();
		}

		public string GetFlightInfo()
		{
			string ret = "";
			StreamReader sr = null;
			try
			{
				WebClient wc = new WebClient();
				NameValueCollection nvc = new NameValueCollection();
				// airline holds the whole list entry, so only its first three characters, the
				// code, are sent.
				nvc.Add("airline", airline.Substring(0, 3));
				nvc.Add("fnum", flightNum);
				nvc.Add("action", "select_detail");
				nvc.Add("select_detail", "");
				wc.QueryString = nvc;
				sr = new StreamReader(wc.OpenRead(MobileCfg.FlightSite));
				string line = "";
				while((line = sr.ReadLine()) != null)
				{
					// Each marker found appends another block to ret. Every field is read by
					// skipping a fixed number of lines and cutting from index 82 to the next '<'.
					// If the page ends early, StepLine returns null and ProcessLine throws; the
					// catch below logs this and keeps the text gathered so far.
					if(line.IndexOf("<!-- Flight Details Template -->") >= 0)
					{
						line = DexFlights.StepLine(sr, 3);
						ret += "Airline:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Flight:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Departs:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Departure time:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Arrives:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Arrival time:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Remaining time:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "A/c:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Altitude:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						ret += "Ground speed:" + DexFlights.ProcessLine(line, 82) + "<br>";
						line = DexFlights.StepLine(sr, 4);
						status = DexFlights.ProcessLine(line, 82);
						ret += "Status:" + status + "<br><br>";
					}
				}
				sr.Close();
			} catch (Exception e) {
				MobileForm.Log(e.Message);
				if(sr != null) sr.Close();
			}
			// Covers both a page without the marker and a failure before the first field.
			if(ret == "")
			{
				ret = "No information available";
			}
			return ret;
		}

		public override DexBase ProcessTopCommand(string cmd, DexRequest dreq)
		{
			CheckCommand(cmd);
			return this;
		}

		public override DexBase ProcessCommand(string cmd, DexRequest dreq)
		{
			if(cmd == ADDTOTRACK)
			{
				DexFlights.AddToTrack(this, false);
				DexFlights.me.RefreshContent();
			} else if(cmd == REMOVE) {
				DexFlights.RemoveFromTrack(this);
				DexFlights.me.RefreshContent();
			} else if(cmd == MONITORSTATUS) {
				DexFlights.AddToTrack(this, true);
				DexFlights.me.RefreshContent();
			}
			// Unknown commands also land here, returning to the list unchanged; DexFlights.me must
			// already be set by a DexFlights constructor.
			return DexFlights.me;
		}

		public override DexObject GetDexObject()
		{
			DexObject dex = new DexObject();
			dex.name = "Flight:" + airline.Substring(0, 3) + flightNum + " " + status;
			PresetText(dex);
			ArrayList commands = GetTopCommands();
			commands.Add(ADDTOTRACK);
			commands.Add(MONITORSTATUS);
			commands.Add(REMOVE);
			dex.commands = commands.ToArray();
			return dex;
		}

		public override DexBase ProcessBotCommand(string cmd, DexRequest dreq)
		{
			CheckCommand(cmd);
			return this;
		}
	}
}
