/*
 * Stand-in for the phone, and the short example of the src/WA client: it logs in to the dex.asmx
 * service as a user and prints each page that it gets. Each line read from standard input is
 * tapped as a command or item; a line that starts with '=' puts the rest into the edit box and
 * presses the page's post command.
 * Usage: Phone.exe user password [service url]
 */
using System;
using System.Threading;
using WA;

namespace Phone
{
	class Program
	{
		static void Main(string[] args)
		{
			Dex dex = new Dex();
			if (args.Length > 2)
				dex.Url = args[2];
			DexIdentity id = dex.UserLogin(args[0], args[1]);
			if (id.errorMessage != null)
			{
				Console.WriteLine("Error: " + id.errorMessage);
				return;
			}
			DexObject page = null;
			for (string line = ""; line != null; line = Console.ReadLine())
			{
				DexRequest request = new DexRequest();
				request.dexObject = new DexObject();
				request.command = line;
				if (line.StartsWith("=") && page != null)
				{
					request.command = page.postCommand;
					request.dexObject.textEdit = line.Substring(1);
				}
				DexForecast forecast = dex.PostRequest(id, request);
				DexResponse response = new DexResponse();
				response.errorMessage = forecast.errorMessage;
				for (int i = 0; i < 120 && response.errorMessage == null && response.dexObject == null; i++)
				{
					Thread.Sleep(500);
					response = dex.GetResponse(id);
				}
				if (response.errorMessage != null)
					Console.WriteLine("Error: " + response.errorMessage);
				else if (response.dexObject == null)
					Console.WriteLine("No answer: the agent last polled at " + forecast.lastConnected);
				else
					Print(page = response.dexObject);
				Console.Write("> ");
			}
			dex.ServiceLogout(id);
		}
		static void Print(DexObject page)
		{
			Console.WriteLine("== " + page.name);
			if (page.text != null)
				Console.WriteLine(page.text.Replace("<br>", "\n"));
			List("item", page.items);
			List("top", page.commandsTop);
			List("command", page.commands);
			List("tap", page.activeItems);
			List("bottom", page.commandsBottom);
			if (page.postCommand != null)
				Console.WriteLine("edit: [" + page.textEdit + "] =" + page.postCommand);
		}
		static void List(string title, object[] list)
		{
			if (list != null)
				foreach (object o in list)
					Console.WriteLine(title + ": " + o);
		}
	}
}
