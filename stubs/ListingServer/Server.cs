// Stand-in for the app's listing back end: the XML query API, /appoint/, the push JSON API, the
// analytics log, recommendations, the web list page and placeholder images. It listens on
// 127.0.0.1 only, also takes absolute-form requests (as the target of http_proxy) and answers
// from data.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace ListingServer
{
	public partial class Server
	{
		// A 1x1 transparent PNG, sent for every image path (and the static map of the detail page).
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		TcpListener listener;
		XElement data;
		public int Port { get; private set; }
		public List<Dictionary<string, string>> ReceivedLogs = new List<Dictionary<string, string>>(); // forms posted to log.ashx
		public List<Dictionary<string, string>> Appointments = new List<Dictionary<string, string>>(); // accepted /appoint/ forms
		public Dictionary<string, JsonObject> SearchSettings = new Dictionary<string, JsonObject>(); // by uid
		public Dictionary<string, JsonObject> UserQueryAreas = new Dictionary<string, JsonObject>(); // by deviceuid
		public Dictionary<string, Dictionary<string, string>> Users = new Dictionary<string, Dictionary<string, string>>(); // by uid: subscribed_X, cleaned_X

		class Request
		{
			public string Method, Host, Path, Query, Body;
			public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>Starts on 127.0.0.1:port (0 = a free port, see Port) with data.xml beside the assembly unless dataPath is given.</summary>
		public static Server Start(int port = 0, string dataPath = null)
		{
			var s = new Server();
			s.data = XDocument.Load(dataPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml")).Root;
			s.listener = new TcpListener(IPAddress.Loopback, port);
			s.listener.Start();
			s.Port = ((IPEndPoint)s.listener.LocalEndpoint).Port;
			new Thread(s.Accept) { IsBackground = true }.Start();
			return s;
		}

		public void Stop()
		{
			listener.Stop();
		}

		// mono ListingServer.exe [--port N] [--data path]
		public static void Main(string[] args)
		{
			int port = 8077;
			string path = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--data") path = args[i + 1];
			}
			Console.WriteLine("ListingServer listening on http://127.0.0.1:" + Start(port, path).Port);
			Thread.Sleep(Timeout.Infinite);
		}

		void Accept()
		{
			while (true)
			{
				TcpClient c;
				try { c = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(c));
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				var ns = client.GetStream();
				(int, string, byte[]) reply;
				try
				{
					var head = new List<byte>();
					int b;
					while ((b = ns.ReadByte()) >= 0)
					{
						head.Add((byte)b);
						if (head.Count >= 4 && head[head.Count - 1] == '\n' && head[head.Count - 3] == '\n') break;
					}
					string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
					string[] first = lines[0].Split(' ');
					var r = new Request { Method = first[0] };
					foreach (string l in lines.Skip(1))
					{
						int i = l.IndexOf(':');
						if (i > 0) r.Headers[l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim();
					}
					if (r.Method == "CONNECT")
					{
						// https through the proxy would need a certificate the client trusts for that host.
						reply = Text("no tunnels", "text/plain", 501);
					}
					else
					{
						string host;
						r.Headers.TryGetValue("Host", out host);
						var uri = new Uri(first[1].StartsWith("/") ? "http://" + host + first[1] : first[1]);
						r.Host = uri.Authority;
						r.Path = uri.AbsolutePath;
						r.Query = uri.Query;
						string v;
						if (r.Headers.TryGetValue("Expect", out v) && v.Contains("100-continue"))
						{
							byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
							ns.Write(cont, 0, cont.Length);
						}
						var body = new byte[r.Headers.TryGetValue("Content-Length", out v) ? int.Parse(v) : 0];
						for (int n = 0, k; n < body.Length; n += k)
						{
							if ((k = ns.Read(body, n, body.Length - n)) <= 0) return;
						}
						r.Body = Encoding.UTF8.GetString(body);
						reply = Route(r);
					}
				}
				catch (Exception e)
				{
					reply = Text(e.Message, "text/plain", 400);
				}
				byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.Item1 + (reply.Item1 == 200 ? " OK" : " Error") + "\r\nContent-Type: " + reply.Item2 +
					"\r\nContent-Length: " + reply.Item3.Length + "\r\nConnection: close\r\n\r\n");
				try
				{
					ns.Write(top, 0, top.Length);
					ns.Write(reply.Item3, 0, reply.Item3.Length);
				}
				catch (IOException) { }
			}
		}

		(int, string, byte[]) Route(Request r)
		{
			string p = r.Path;
			if (r.Method == "GET" && Regex.IsMatch(p, @"\.(png|jpe?g|gif)$|/staticmap$", RegexOptions.IgnoreCase)) return (200, "image/png", Png);
			if (p.StartsWith("/app/api/")) return Text(Json(p.Substring(9).Trim('/'), r.Body), "application/json");
			if (p.EndsWith("/log.ashx")) return Log(Dict(Form(r.Body)));
			if (p.EndsWith("/getRcmd.ashx")) return Text(Rcmd(Form(r.Query)).ToString(), "application/json");
			if (p.EndsWith("/app.aspx")) return WebList(r);
			if (p.TrimEnd('/') == "/appoint") return Appoint(Dict(Form(r.Body)));
			var f = Form(r.Body);
			string q = Get(f, "param1") ?? Get(f, "parameter1");
			if (r.Method == "POST" && q != null) return XmlQuery(q, r.Host);
			return Text("not found", "text/plain", 404);
		}

		static (int, string, byte[]) Text(string s, string type, int code = 200)
		{
			return (code, type + "; charset=utf-8", Encoding.UTF8.GetBytes(s));
		}

		static List<KeyValuePair<string, string>> Form(string s)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (string kv in (s ?? "").TrimStart('?').Split('&'))
			{
				int i = kv.IndexOf('=');
				if (kv != "") list.Add(new KeyValuePair<string, string>(Dec(i < 0 ? kv : kv.Substring(0, i)), i < 0 ? "" : Dec(kv.Substring(i + 1))));
			}
			return list;
		}

		static string Dec(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static string Get(List<KeyValuePair<string, string>> f, string key)
		{
			return f.Where(kv => kv.Key == key).Select(kv => kv.Value).FirstOrDefault();
		}

		static Dictionary<string, string> Dict(List<KeyValuePair<string, string>> f)
		{
			var d = new Dictionary<string, string>();
			foreach (var kv in f) d[kv.Key] = kv.Value;
			return d;
		}

		static string S(JsonValue o, string key)
		{
			if (o == null || o.JsonType != JsonType.Object || !o.ContainsKey(key) || o[key] == null) return null;
			return o[key].JsonType == JsonType.String ? (string)o[key] : o[key].ToString();
		}

		static string Status(int status)
		{
			return new JsonObject { { "status", status } }.ToString();
		}

		// The JSON API under BASE_URL_STRING; status is the number 1 when the call did its work, else 0.
		string Json(string call, string body)
		{
			if (call == "getActivities")
			{
				return new JsonArray(data.Element("activities").Elements().Select(a =>
				{
					var o = new JsonObject { { "activityId", (int)a.Attribute("activityId") } };
					foreach (var e in a.Elements()) o[e.Name.LocalName] = e.Value;
					return (JsonValue)o;
				})).ToString();
			}
			JsonValue req;
			try { req = JsonValue.Parse(body); }
			catch (Exception) { return Status(0); }
			if (call == "getAppVer")
			{
				if (string.IsNullOrEmpty(S(req, "app_id"))) return Status(0);
				return new JsonObject { { "status", 1 }, { "store_ver", (string)data.Element("app").Attribute("storeVersion") } }.ToString();
			}
			string uid = S(req, call == "setUserQueryArea" ? "deviceuid" : "uid");
			if (uid == null || call.StartsWith("set") && uid == "") return Status(0);
			string[] news = { "article", "activity", "new_message" }, objs = { "search", "suggest" };
			lock (this)
			{
				Dictionary<string, string> user;
				if (!Users.TryGetValue(uid, out user)) user = new Dictionary<string, string>();
				switch (call)
				{
					case "getSearchSettings":
						return new JsonObject { { "status", 1 }, { "output", SearchSettings.ContainsKey(uid) ? new JsonArray(SearchSettings[uid]) : new JsonArray() } }.ToString();
					case "setSearchSettings":
					case "setUserQueryArea":
						string[] keys = call == "setUserQueryArea" ? new[] { "county", "region" } : new[] { "county", "region", "min_price", "max_price", "min_pin", "max_pin", "push_interval" };
						if (string.IsNullOrEmpty(S(req, "county"))) return Status(0);
						var o = new JsonObject();
						foreach (string k in keys) o[k] = S(req, k) ?? "";
						(call == "setUserQueryArea" ? UserQueryAreas : SearchSettings)[uid] = o;
						return Status(1);
					case "setSubscribeStatus":
					case "setSubscribeStatusByNews":
						string[] targets = call == "setSubscribeStatus" ? objs : news;
						if (targets.Any(t => S(req, "subscribed_" + t) != "1" && S(req, "subscribed_" + t) != "0")) return Status(0);
						foreach (string t in targets) user["subscribed_" + t] = S(req, "subscribed_" + t);
						Users[uid] = user;
						return Status(1);
					case "getSubscribeStatus":
					case "getSubscribeStatusByNews":
						var output = new JsonObject();
						foreach (string t in call == "getSubscribeStatus" ? objs : news)
						{
							string sub = user.ContainsKey("subscribed_" + t) ? user["subscribed_" + t] : "1";
							output["subscribed_" + t] = sub;
							output["unread_obj_count_" + t] = sub == "0" || user.ContainsKey("cleaned_" + t) ? 0 :
								t == "activity" ? data.Element("activities").Elements().Count() : data.Element("messages").Elements().Count(m => V(m, "type") == t);
						}
						return new JsonObject { { "status", 1 }, { "output", output } }.ToString();
					case "cleanUnread":
						string target = S(req, "target");
						if (target != "all" && !objs.Contains(target) && !news.Contains(target)) return Status(0);
						foreach (string t in objs.Concat(news).Where(t => target == "all" || t == target)) user["cleaned_" + t] = "1";
						Users[uid] = user;
						return Status(1);
				}
			}
			return Status(0);
		}

		(int, string, byte[]) Log(Dictionary<string, string> form)
		{
			lock (ReceivedLogs) ReceivedLogs.Add(form);
			string type, pv;
			form.TryGetValue("LogType", out type);
			form.TryGetValue("Pvdata", out pv);
			bool ok = (type == "pageview" || type == "event" && form.ContainsKey("Action")) && !string.IsNullOrEmpty(pv);
			return Text(ok ? "ok" : "error", "text/plain", ok ? 200 : 400);
		}

		(int, string, byte[]) Appoint(Dictionary<string, string> form)
		{
			string name, phone, objno;
			form.TryGetValue("Name", out name);
			if (!form.TryGetValue("reply_mobile", out phone)) form.TryGetValue("reply _tel", out phone);
			form.TryGetValue("objno", out objno);
			string err = string.IsNullOrWhiteSpace(name) ? "Name is empty" : !Regex.IsMatch(phone ?? "", @"^[0-9+\-() ]{6,}$") ? "bad phone" :
				Listing(objno) == null ? "unknown objno" : null;
			if (err == null) lock (Appointments) Appointments.Add(form);
			return Text(err == null ? "success" : "fail: " + err, "text/plain", err == null ? 200 : 400);
		}

		// The web list page: one row per listing of the comma-joined uids in field q22.
		(int, string, byte[]) WebList(Request r)
		{
			var f = new Dictionary<string, string>();
			string ct;
			r.Headers.TryGetValue("Content-Type", out ct);
			string boundary = Regex.Match(ct ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
			foreach (string part in boundary == "" ? new string[0] : r.Body.Split(new[] { "--" + boundary }, StringSplitOptions.None))
			{
				int i = part.IndexOf("\r\n\r\n");
				var m = Regex.Match(i < 0 ? "" : part.Substring(0, i), "name=\"?([^\";\r\n]+)");
				if (m.Success) f[m.Groups[1].Value] = part.Substring(i + 4, part.Length - i - 4 - (part.EndsWith("\r\n") ? 2 : 0));
			}
			var sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>物件列表</title></head><body><ul>");
			string ids;
			f.TryGetValue("q22", out ids);
			foreach (var l in (ids ?? "").Split(',').Select(id => Listing(id.Trim())).Where(l => l != null))
			{
				sb.Append("<li id=\"" + V(l, "id") + "\"><img src=\"http://" + r.Host + V(l, "thumbnail") + "\">" + string.Join(" ",
					new[] { "name", "totalPrice", "floorSpace", "layout", "address" }.Select(n => System.Security.SecurityElement.Escape(V(l, n)))) + "</li>");
			}
			return Text(sb.Append("</ul></body></html>").ToString(), "text/html");
		}
	}
}
