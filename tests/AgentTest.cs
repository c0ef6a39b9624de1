/*
 * Every test class below derives from this base. Each instance copies the sample store into its
 * own temp folder and points the static MobileCfg settings at that copy. It then drives the
 * agent's Answer one command at a time and keeps the last page returned in page, which Post and
 * Shown act on. Parallel runs are switched off for the whole assembly because every test writes
 * the same static MobileCfg fields and would overwrite another's.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using JaldaTra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Each test gets a copy of the sample store in stubs/, logged on as the agent does, and taps
	// through the pages with the agent's own Answer, starting at the main menu.
	public class AgentTest : IDisposable
	{
		/// <summary>
		/// The GUID gives each instance its own folder, and Dispose deletes the whole tree, so
		/// files written by one test never reach the next.
		/// </summary>
		protected string store = Path.Combine(Path.GetTempPath(), "jaldatra-" + Guid.NewGuid().ToString("N"));
		protected DexService agent = new DexService(new DexComputer());
		protected WA.DexObject page;

		public AgentTest()
		{
			// Tests mark mail read, delete it and add files, so they work on this copy and leave
			// the sample in stubs untouched.
			Copy(Path.Combine(Root, "stubs", "store"), store);
			MobileCfg.Profile = store;
			MobileCfg.AddressLists = "Contacts,";
			MobileCfg.MobileAddress = "me@example.com";
			MobileCfg.NotifyFolder = "Inbox";
			MobileCfg.NotifyApps = true;
			MobileCfg.NotifyAt = "20";
			DexEmail.Logon();
			// An empty command fills page before any test body runs, so Post and Shown always have
			// a page to act on.
			Tap("");
		}
		public virtual void Dispose()
		{
			Directory.Delete(store, true);
		}
		public static string Root
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!Directory.Exists(Path.Combine(dir, "stubs")))
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				return dir;
			}
		}
		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from))
				File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from))
				Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}
		/// <summary>
		/// Port 0 makes the system pick a free port; the listener is stopped only to read that
		/// number, which the server then binds, and the url ends in a slash so callers append
		/// "dex.asmx" or "cgi-bin/trackflight".
		/// </summary>
		protected static Servers.Server StartServer(string flights, out string url)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			url = "http://localhost:" + port + "/";
			return new Servers.Server(port, flights);
		}

		protected WA.DexObject Tap(string cmd, string textEdit = null)
		{
			WA.DexRequest request = new WA.DexRequest();
			request.command = cmd;
			// Any fixed number works here, because the assertion below checks that the agent
			// copies the request's packetID into its response.
			request.packetID = 7;
			request.dexObject = new WA.DexObject();
			request.dexObject.textEdit = textEdit;
			WA.DexResponse response = agent.Answer(request);
			Assert.Null(response.errorMessage);
			Assert.Equal(7, response.packetID);
			return page = response.dexObject;
		}
		protected WA.DexObject Post(string textEdit)
		{
			// Submitting text always goes through the postCommand of the page currently shown.
			return Tap(page.postCommand, textEdit);
		}
		protected string Shown(string start)
		{
			// First throws when no item matches, so calling Shown on its own asserts that such an
			// item is listed.
			return page.activeItems.Cast<string>().First(item => item.StartsWith(start));
		}
		protected string[] Mails(string folder)
		{
			return Directory.GetFiles(Path.Combine(store, folder), "*.msg").Select(File.ReadAllText).ToArray();
		}
		protected void NewMail(string folder, string name, string headers, string text = "")
		{
			// Header lines are written joined with '|', so "From: x|Subject: y" with no text gives
			// "From: x\nSubject: y\n\n\n\nbody of new" for the name new.
			File.WriteAllText(Path.Combine(store, folder, name + ".msg"), headers.Replace("|", "\n") + "\n\n" + text + "\n\nbody of " + name);
		}
	}
}
