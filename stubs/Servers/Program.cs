/*
 * Stand-in for the servers that cannot be had here, in one program: the dex.asmx web service
 * (POST /dex.asmx, SOAP 1.1 as src/WA/Dex.cs sends it, read and written with
 * System.Xml.Serialization over src/WA's own types) and the flight-status site
 * (GET /cgi-bin/trackflight, built from a flights data file that is read on each request).
 * Usage: Servers.exe [port, default 8080] [flights file, default stubs/flights.txt]
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using WA;

namespace Servers
{
	public class Server
	{
		const string ns = "http://localhost:8080/dex.asmx";
		const string soap = "http://schemas.xmlsoap.org/soap/envelope/";
		public int onlineCycleInterval = 1;
		public int idleCycleInterval = 5;
		public int idleCyclesToCutOff = 30;
		private HttpListener listener = new HttpListener();
		private string flights;
		private int packets = 0;
		private Hashtable users = new Hashtable();			// key: user name
		private Hashtable requests = new Hashtable();		// user name: queue of requests for the agent
		private Hashtable responses = new Hashtable();		// user name: queue of pages for the phone
		private Hashtable lastPoll = new Hashtable();		// user name: time of the agent's last GetRequest
		private Hashtable idleCycles = new Hashtable();		// user name: polls since the last request

		public Server(int port, string flights)
		{
			this.flights = flights;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			Thread thread = new Thread(new ThreadStart(Serve));
			thread.IsBackground = true;
			thread.Start();
		}
		public void Stop()
		{
			listener.Close();
		}
		static void Main(string[] args)
		{
			new Server(args.Length > 0 ? Convert.ToInt32(args[0]) : 8080, args.Length > 1 ? args[1] : "stubs/flights.txt");
			Console.WriteLine("Serving dex.asmx and cgi-bin/trackflight");
			Thread.Sleep(Timeout.Infinite);
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext c;
				try
				{
					c = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					if (c.Request.Url.AbsolutePath.EndsWith("/trackflight"))
						FlightPage(c);
					else
						Soap(c);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					c.Response.StatusCode = 500;
				}
				c.Response.Close();
			}
		}

		// Reads the operation's wrapped parameters, calls the method of the same name here, and
		// writes its result as <op>Result inside <op>Response.
		private void Soap(HttpListenerContext c)
		{
			XmlReader r = XmlReader.Create(c.Request.InputStream);
			r.ReadToFollowing("Body", soap);
			r.Read();
			r.MoveToContent();
			string op = r.LocalName;
			MethodInfo method = GetType().GetMethod(op);
			ParameterInfo[] ps = method.GetParameters();
			XmlReflectionMember[] members = new XmlReflectionMember[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				members[i] = Member(ps[i].Name, ps[i].ParameterType);
			object[] args = (object[])Serializer(op, members).Deserialize(r);
			object result = method.Invoke(this, args);

			c.Response.ContentType = "text/xml; charset=utf-8";
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			XmlWriter w = XmlWriter.Create(c.Response.OutputStream, settings);
			w.WriteStartElement("soap", "Envelope", soap);
			w.WriteStartElement("soap", "Body", soap);
			if (method.ReturnType == typeof(void))
				Serializer(op + "Response", new XmlReflectionMember[0]).Serialize(w, new object[0]);
			else
				Serializer(op + "Response", new XmlReflectionMember[] {Member(op + "Result", method.ReturnType)}).Serialize(w, new object[] {result});
			w.WriteEndElement();
			w.WriteEndElement();
			w.Close();
		}
		private static XmlReflectionMember Member(string name, Type type)
		{
			XmlReflectionMember m = new XmlReflectionMember();
			m.MemberName = name;
			m.MemberType = type;
			return m;
		}
		private static XmlSerializer Serializer(string element, XmlReflectionMember[] members)
		{
			XmlMembersMapping map = new XmlReflectionImporter().ImportMembersMapping(element, ns, members, true);
			return XmlSerializer.FromMappings(new XmlMapping[] {map})[0];
		}

		public DexIdentity ServiceLogin(string userName, string password)
		{
			return UserLogin(userName, password);
		}
		public DexIdentity UserLogin(string userName, string password)
		{
			DexIdentity id = new DexIdentity();
			if (userName == null || userName == "")
			{
				id.errorMessage = "A user name is needed";
				return id;
			}
			id.userName = userName;
			id.key = Guid.NewGuid().ToString("N");
			users[id.key] = userName;
			return id;
		}
		public void ServiceLogout(DexIdentity dexID)
		{
			if (dexID != null && dexID.key != null)
				users.Remove(dexID.key);
		}
		private string User(DexIdentity dexID, DexMsg answer)
		{
			string user = dexID == null || dexID.key == null ? null : (string)users[dexID.key];
			if (user == null)
				answer.errorMessage = "Unknown key: log in first";
			return user;
		}
		private static Queue QueueOf(Hashtable queues, string user)
		{
			if (queues[user] == null)
				queues[user] = new Queue();
			return (Queue)queues[user];
		}
		private int Idle(string user)
		{
			return idleCycles[user] == null ? idleCyclesToCutOff : (int)idleCycles[user];
		}
		// The agent polls often for a while after a request, then falls back to the idle interval.
		private int CycleInterval(string user)
		{
			return Idle(user) < idleCyclesToCutOff ? onlineCycleInterval : idleCycleInterval;
		}

		public DexForecast PostRequest(DexIdentity dexID, DexRequest request)
		{
			DexForecast forecast = new DexForecast();
			string user = User(dexID, forecast);
			if (user == null)
				return forecast;
			request.packetID = ++packets;
			QueueOf(requests, user).Enqueue(request);
			forecast.onlineCycleInterval = onlineCycleInterval;
			forecast.idleCycleInterval = idleCycleInterval;
			forecast.idleCycles = Idle(user);
			forecast.idleCyclesToCutOff = idleCyclesToCutOff;
			if (lastPoll[user] != null)
			{
				forecast.lastConnected = (DateTime)lastPoll[user];
				forecast.expectedResponse = Math.Max(0, CycleInterval(user) - (int)(DateTime.Now - forecast.lastConnected).TotalSeconds);
			}
			else
				forecast.expectedResponse = -1;		// the agent has not polled yet
			return forecast;
		}
		public DexRequest GetRequest(DexIdentity dexID)
		{
			DexRequest request = new DexRequest();
			string user = User(dexID, request);
			if (user == null)
				return request;
			lastPoll[user] = DateTime.Now;
			Queue queue = QueueOf(requests, user);
			if (queue.Count > 0)
			{
				request = (DexRequest)queue.Dequeue();
				idleCycles[user] = 0;
			}
			else
				idleCycles[user] = Math.Min(Idle(user) + 1, idleCyclesToCutOff);
			request.cycleInterval = CycleInterval(user);
			return request;
		}
		public DexMsg PostResponse(DexIdentity dexID, DexResponse response)
		{
			DexMsg msg = new DexMsg();
			string user = User(dexID, msg);
			if (user != null)
				QueueOf(responses, user).Enqueue(response);
			return msg;
		}
		public DexResponse GetResponse(DexIdentity dexID)
		{
			DexResponse response = new DexResponse();
			string user = User(dexID, response);
			Queue queue = user == null ? null : QueueOf(responses, user);
			return queue != null && queue.Count > 0 ? (DexResponse)queue.Dequeue() : response;
		}

		// Each line of the flights file: airline code|flight number|then the eleven details, the
		// airline's name first and the status last.
		private void FlightPage(HttpListenerContext c)
		{
			string airline = c.Request.QueryString["airline"], fnum = c.Request.QueryString["fnum"];
			StringBuilder sb = new StringBuilder("<html><body>\n");
			Hashtable listed = new Hashtable();
			if (airline == null)
				sb.Append("<select SIZE=\"1\" NAME=\"airline\" FACE=\"arial, helvetica, sans serif\">\n" +
					"           <option VALUE=\"\">Select an airline</option>\n");
			foreach (string line in File.ReadAllLines(flights))
			{
				string[] f = line.Split('|');
				if (f.Length < 13 || line.StartsWith("#"))
					continue;
				if (airline == null && listed[f[0]] == null)
					sb.Append("           <option VALUE=\"" + f[0] + "\">" + f[2] + "</option>\n");
				listed[f[0]] = f[0];
				if (f[0] == airline && f[1] == fnum)
				{
					sb.Append("<!-- Flight Details Template -->\n");
					for (int i = 2; i < 13; i++)
						sb.Append("<tr>\n<td>detail</td>\n" + new string(' ', 78) + "<td>" + f[i] + "</td>\n</tr>\n");
				}
			}
			if (airline == null)
				sb.Append("</select></font></td>\n");
			byte[] page = Encoding.UTF8.GetBytes(sb + "</body></html>\n");
			c.Response.ContentType = "text/html";
			c.Response.OutputStream.Write(page, 0, page.Length);
		}
	}
}
