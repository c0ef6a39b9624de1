/*
 * A stub dex.asmx runs on a free port, and both the agent's client and a second WA.Dex client,
 * playing the phone, are pointed at it. One request from the phone is carried through the service
 * to the agent and back, and login failures and the asynchronous client calls are checked.
 */
using System;
using System.IO;
using JaldaTra;
using Xunit;

namespace Tests
{
	public class ServiceTests : AgentTest
	{
		string url;
		Servers.Server server;
		WA.Dex phone = new WA.Dex();

		public ServiceTests()
		{
			server = StartServer(Path.Combine(Root, "stubs", "flights.txt"), out url);
			agent.dex.Url = phone.Url = url + "dex.asmx";
			MobileCfg.ServiceUserName = "demo";
		}
		public override void Dispose()
		{
			server.Stop();
			base.Dispose();
		}

		[Fact]
		public void TheAgentAnswersThePhonesRequestWithThePageItAskedFor()
		{
			agent.Login();
			WA.DexIdentity id = phone.UserLogin("demo", "");
			WA.DexRequest request = new WA.DexRequest();
			request.command = "FLIGHTS";
			Assert.Null(phone.PostRequest(id, request).errorMessage);
			// The one request queued by the phone is picked up in a single poll.
			Assert.Equal(1, agent.Poll());
			WA.DexResponse response = phone.GetResponse(id);
			Assert.Equal("Flight info", response.dexObject.name);
			// The stub numbers packets from 1, so the first request posted gets packetID 1.
			Assert.Equal(1, response.packetID);
			// Once the queue is empty, GetResponse returns a new response with no page.
			Assert.Null(phone.GetResponse(id).dexObject);

			WA.DexIdentity agentID = agent.id;
			agent.Logout();
			// After logout the old key is rejected.
			Assert.Equal("Unknown key: log in first", agent.dex.GetRequest(agentID).errorMessage);
		}

		[Fact]
		public void AWrongLoginIsLogged()
		{
			MobileCfg.ServiceUserName = "";
			agent.Login();
			Assert.Null(agent.id);
			// An empty user name leaves id null and writes the service's error as the last entry
			// in the form's log list.
			Assert.EndsWith("Login: A user name is needed", MobileForm.lstLog.Items[MobileForm.lstLog.Items.Count - 1].ToString());
		}

		[Fact]
		public void BeginAndEndGoTheWayOfTheBlockingCall()
		{
			WA.DexIdentity id = phone.EndUserLogin(phone.BeginUserLogin("demo", "", null, null));
			Assert.Equal("demo", id.userName);
			Assert.NotEmpty(id.key);
		}
	}
}
