using System;
using System.Net;

namespace JaldaTra
{
	// The agent's connection to the dex.asmx service: it logs in, fetches the phone's requests,
	// turns each into a page and posts the page back.
	public class DexService
	{
		public WA.Dex dex = new WA.Dex();
		public WA.DexIdentity id = null;
		public DexBase page;
		private WA.DexObject shown = null;

		public DexService(DexBase page)
		{
			this.page = page;
		}
		public void Login()
		{
			try
			{
				if (MobileCfg.ManualProxy)
				{
					WebProxy proxy = new WebProxy(MobileCfg.ProxyUrl);
					proxy.Credentials = new NetworkCredential(MobileCfg.ProxyUserName, MobileCfg.ProxyPassword, MobileCfg.ProxyDomain);
					dex.Proxy = proxy;
				}
				id = dex.ServiceLogin(MobileCfg.ServiceUserName, MobileCfg.ServicePassword);
				if (id.errorMessage != null)
				{
					MobileForm.Log("Login: " + id.errorMessage);
					id = null;
				}
			}
			catch (Exception e)
			{
				MobileForm.Log("Login: " + e.Message);
				id = null;
			}
		}
		public void Logout()
		{
			try
			{
				if (id != null)
					dex.ServiceLogout(id);
			}
			catch (Exception e)
			{
				MobileForm.Log("Logout: " + e.Message);
			}
			id = null;
		}
		// Answers the phone's next request, if there is one; returns the seconds to wait before
		// the next poll.
		public int Poll()
		{
			if (id == null)
				return 60;
			try
			{
				WA.DexRequest request = dex.GetRequest(id);
				if (request.errorMessage != null)
					MobileForm.Log("GetRequest: " + request.errorMessage);
				else if (request.command != null)
				{
					WA.DexMsg msg = dex.PostResponse(id, Answer(request));
					if (msg.errorMessage != null)
						MobileForm.Log("PostResponse: " + msg.errorMessage);
				}
				return request.cycleInterval;
			}
			catch (Exception e)
			{
				MobileForm.Log(e.Message);
				return 60;
			}
		}
		// The page that the request leads to; on a failure the page stays and the error goes back.
		public WA.DexResponse Answer(WA.DexRequest request)
		{
			WA.DexResponse response = new WA.DexResponse();
			response.packetID = request.packetID;
			try
			{
				if (shown == null)
					shown = page.GetDexObject();
				DexBase next = page.Dispatch(request, shown);
				shown = next.GetDexObject();
				page = next;
				response.dexObject = shown;
			}
			catch (Exception e)
			{
				MobileForm.Log(e.ToString());
				response.errorMessage = e.Message;
			}
			return response;
		}
	}
}
