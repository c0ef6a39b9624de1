/*
 * Each flight test runs the stub server on a free port against its own copy of stubs/flights.txt
 * and points MobileCfg.FlightSite at its trackflight page. The constructor deletes airlines.txt so
 * that InitAirlines has to rebuild the airline list from the site, then taps through to the
 * "Select Airline" page. The server reads the flights file on each request, so a test that
 * rewrites its copy changes what the agent sees on its next look.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JaldaTra;
using Xunit;

namespace Tests
{
	public class FlightTests : AgentTest
	{
		string flights;
		/// <summary>
		/// This file sits next to the running executable, not in the per-test store, so the
		/// constructor must delete it itself or a list left by an earlier test would be reused.
		/// </summary>
		string airlines = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "airlines.txt");
		Servers.Server server;

		public FlightTests()
		{
			string url;
			// Keeping the copy inside the store means the edits a test makes are removed together
			// with the store.
			flights = Path.Combine(store, "flights.txt");
			File.Copy(Path.Combine(Root, "stubs", "flights.txt"), flights);
			server = StartServer(flights, out url);
			MobileCfg.FlightSite = url + "cgi-bin/trackflight";
			File.Delete(airlines);
			DexAirlines.InitAirlines();
			Tap(DexComputer.FLIGHTS);
			Tap(DexFlights.FLIGHTINFO);
		}
		public override void Dispose()
		{
			// Closing the listener makes the server's blocking GetContext throw, which ends its
			// loop and frees the port.
			server.Stop();
			base.Dispose();
		}

		[Fact]
		public void TheAirlineListIsBuiltFromTheSiteWhenAirlinesTxtIsMissing()
		{
			// The expected order is the order in which the airlines first appear in the flights
			// file, because the site lists each code once at its first line.
			Assert.Equal(new string[] {"AAL-American Airlines", "UAL-United Airlines", "DAL-Delta Air Lines"}, File.ReadAllLines(airlines));
			Assert.Equal("Select Airline", page.name);
			Assert.Equal(new object[] {"AAL-American Airlines", "UAL-United Airlines", "DAL-Delta Air Lines"}, page.activeItems);
		}

		[Fact]
		public void GetsTheDetailsOfAFlight()
		{
			Assert.Equal("Enter AAL-American Airlines Flight Number", Tap("AAL-American Airlines").name);
			// The page name joins the airline code, the typed number and the status that the site
			// reports.
			Assert.Equal("Flight:AAL100 En Route", Post("100").name);
			Assert.StartsWith("Airline:American Airlines<br>Flight:AA 100<br>Departs:New York (JFK)<br>", page.text);
			Assert.EndsWith("Ground speed:560 mph<br>Status:En Route<br><br>", page.text);
		}

		[Fact]
		public void AnUnknownFlightHasNoInformation()
		{
			Tap("UAL-United Airlines");
			Assert.Equal("No information available", Post("999").text);
		}

		[Fact]
		public void FindsAnAirlineAndComesBack()
		{
			Tap(DexFolder.FIND);
			// The lowercase query still finds "United", so the search ignores case.
			Assert.Equal(new object[] {"UAL-United Airlines"}, Post("united").activeItems);
			Assert.Equal("Enter UAL-United Airlines Flight Number", Tap("UAL-United Airlines").name);
			Assert.Equal("Select Airline", Tap("BACK").name);
		}

		[Fact]
		public void TracksMonitorsAndRemovesAFlight()
		{
			Tap("AAL-American Airlines");
			Post("100");
			Tap(DexFlightInfo.ADDTOTRACK);
			// A tracked flight is listed as airline entry, number and status in brackets, and
			// monitoring appends "monitored"; its label therefore changes whenever either of these
			// changes.
			Assert.Equal(new object[] {"AAL-American Airlines100(En Route)"}, page.activeItems);
			Assert.Equal("Flight:AAL100 En Route", Tap("AAL-American Airlines100(En Route)").name);
			Tap(DexFlightInfo.MONITORSTATUS);
			Assert.Equal(new object[] {"AAL-American Airlines100(En Route)monitored"}, page.activeItems);
			Tap("AAL-American Airlines100(En Route)monitored");
			Tap(DexFlightInfo.REMOVE);
			Assert.Equal("Flight info", page.name);
			Assert.Empty(page.activeItems);
		}

		[Fact]
		public void AMonitoredFlightWhoseStatusChangedIsMailedOnTheThirdPass()
		{
			Tap("AAL-American Airlines");
			Post("100");
			Tap(DexFlightInfo.MONITORSTATUS);
			MobileCfg.NotifyApps = false;
			MobileForm form = new MobileForm();
			form.StartMonitors();
			// The next monitor pass reads the edited file, so from now on the site reports the
			// flight as Landed.
			File.WriteAllText(flights, File.ReadAllText(flights).Replace("En Route", "Landed"));
			WindowTests.RunMonitors(form);
			WindowTests.RunMonitors(form);
			// No Sent Items folder yet means that neither of the first two passes mailed anything.
			Assert.False(Directory.Exists(Path.Combine(store, "Sent Items")));
			WindowTests.RunMonitors(form);
			Assert.Contains("Subject: AAL-American Airlines100\n", Mails("Sent Items").Single());
			Assert.EndsWith("\nstatus update:Landed", Mails("Sent Items").Single());
			// After the refresh the flight is listed under its new status, and it is tapped by
			// that label.
			Tap(DexBase.REFRESH);
			Tap("AAL-American Airlines100(Landed)monitored");
			Tap(DexFlightInfo.REMOVE);
		}
	}
}
