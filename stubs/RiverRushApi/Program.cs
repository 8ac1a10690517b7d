// This is a stand-in for the game's web service, which cannot be reached here.
// It answers from what it was told, kept in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace RiverRushApi
{
	public static class Server
	{
		class Person
		{
			public string FirstName, LastName;
			public bool Published; // only used for users
		}

		class Memory
		{
			public readonly Dictionary<string, Person> MailingList = new(), Users = new(); // by Email, by UserCode
		}

		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			Start(port);
			Console.WriteLine("RiverRushApi listening on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		public static HttpListener Start(int port)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() => Serve(listener, new Memory())) { IsBackground = true }.Start();
			return listener;
		}

		static void Serve(HttpListener listener, Memory memory)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return; // Stop() was called (IsListening may not be false yet when GetContext throws)
				}
				string action = context.Request.Url.Segments[^1].TrimEnd('/'); // callers use <prefix>/user/<action>
				Dictionary<string, string> data;
				lock (memory)
				{
					data = Answer(action, context.Request, memory);
				}
				Dictionary<string, object> reply = new Dictionary<string, object>
					{ ["Status"] = data == null ? "Error" : "Success", ["Data"] = data ?? new Dictionary<string, string>() };
				context.Response.ContentType = "application/json";
				context.Response.Close(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply)), true);
			}
		}

		// Returns the reply's Data, or null for an error.
		static Dictionary<string, string> Answer(string action, HttpListenerRequest request, Memory memory)
		{
			string email = request.QueryString["Email"], code = request.QueryString["UserCode"];
			string first = request.QueryString["FirstName"] ?? "", last = request.QueryString["LastName"] ?? "";
			Person person;
			switch (action)
			{
				case "get_elist_data":
					if (email == null || !memory.MailingList.TryGetValue(email, out person))
						return null;
					return Describe("Email", email, person);
				case "register_elist":
					if (string.IsNullOrEmpty(email))
						return null;
					return Describe("Email", email, memory.MailingList[email] = new Person { FirstName = first, LastName = last });
				case "check_user_register":
					if (code == null || !memory.Users.TryGetValue(code, out person))
						return null;
					return Describe("UserCode", code, person);
				case "fb_login":
					if (string.IsNullOrEmpty(code))
						return null;
					bool published = memory.Users.TryGetValue(code, out person) && person.Published;
					return Describe("UserCode", code, memory.Users[code] = new Person { FirstName = first, LastName = last, Published = published });
				case "published_authorise":
					if (code == null || !memory.Users.TryGetValue(code, out person))
						return null;
					if (request.QueryString["Status"] == "1")
						person.Published = true;
					return new Dictionary<string, string> { ["PublishedAuthorise"] = person.Published ? "1" : "0" };
				default:
					return null;
			}
		}

		static Dictionary<string, string> Describe(string key, string value, Person person)
		{
			Dictionary<string, string> data = new Dictionary<string, string> { [key] = value, ["FirstName"] = person.FirstName, ["LastName"] = person.LastName };
			if (key == "UserCode")
				data["PublishedAuthorise"] = person.Published ? "1" : "0";
			return data;
		}
	}
}
