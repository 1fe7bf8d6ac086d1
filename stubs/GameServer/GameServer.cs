// Stand-in for the game's PHP server and VK's API: an HTTP server on a loopback port that keeps players,
// maps, clans, clan messages and stats, and answers the game's requests from them. Given a data folder, it
// keeps them in the file server.txt there across runs; without one, for its run only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class GameServer
{
	// Profile row fields, as LoadParametersScript.GetUserDataFromDatabase reads them.
	const int FName = 3, FLevel = 12, FMaps = 24, FBonusTime = 28, FClan = 29, FClanPay = 30, FAndroid = 33, NFields = 34;
	static readonly string[] StatNames = {
		"begin0", "end0", "begin1", "end1", "begin2", "end2", "begin3", "end3", "begin4", "end4", "begin5", "end5", "begin6", "end6", "begin7", "end7",
		"energy10", "energyfull", "fastgame", "vip1", "vip7", "vip30", "begintrain", "endtrain", "begincampain", "begindeathmatch", "startdeathmatch",
		"votesbefore3", "votesbefore7", "votesafter7", "votesexpress", "votesnormal", "akciavip7", "akciaweaponvip1", "akciaweaponvip2" };
	// VK's names for the ids it knows; any other id gets "Player <id>".
	static readonly Dictionary<int, string[]> VkNames = new Dictionary<int, string[]> { { 100001, new[] { "Иван", "Иванов" } } };
	// The scripts' own requests that carry no sig; every other one must be signed.
	static readonly int[] ScriptsUnsigned = { 1, 3, 5, 6, 7, 12, 14, 16 };
	static readonly string Secret = Md5("PHP_SECRET_PLACEHOLDER");

	class Player { public int Id; public string[] F = new string[NFields]; public bool New = true; }
	class Map { public int Id, Author, Size, Plays; public string Name, Text; }
	class Clan { public int Id, Head, Exp, Kills; public string Name; public List<int> Members = new List<int>(); public List<int> Upgrades = new List<int>(); public List<string> Messages = new List<string>(); }

	/// <summary>A test's switch: profile rows go out with a signature that doesn't match.</summary>
	public bool SpoilProfileSignature;
	/// <summary>Seconds added to the server's clock, so a test can let days pass.</summary>
	public long ClockShift;

	readonly object gate = new object();
	readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
	readonly Dictionary<int, Map> maps = new Dictionary<int, Map>();
	readonly Dictionary<int, Clan> clans = new Dictionary<int, Clan>();
	readonly int[] stats = new int[StatNames.Length];
	int nextClanId = 1;
	readonly string file;   // the data file, or null
	string saved;   // its text as last read or written
	HttpListener listener;
	int port;
	Thread thread;

	public GameServer(string dataDir = null)
	{
		for (int k = 0; k < 24; k++)
			AddMap(-1000 - k, 0, "Уровень " + (k + 1), 20 + 2 * k, Room(20 + 2 * k, 8, k % 5, "R,2,2,0;T,1," + (18 + 2 * k) + ",1,0,100,0000,-1,-10000,-10000;" + (k > 0 ? "M,-1," + (12 + k) + ",2,0,1,1;" : "")));
		for (int j = 0; j < 10; j++)
			AddMap(-10000 - j, 0, "Арена " + (j + 1), 30 + 2 * j, Room(30 + 2 * j, 10, j % 5, "P,8,4,12,4,0,1,10,0;P," + (18 + 2 * j) + ",4," + (22 + 2 * j) + ",4,0,1,11,0;R,2,2,0;D,3,2;D," + (26 + 2 * j) + ",2;D,10,6;D," + (20 + 2 * j) + ",6;"));
		if (dataDir == null) return;
		Directory.CreateDirectory(dataDir);
		file = Path.Combine(dataDir, "server.txt");
		if (File.Exists(file)) Load(saved = File.ReadAllText(file));
	}

	// Walls, ceiling, back and floor of a w by h room, then its objects.
	static string Room(int w, int h, int tex, string objects)
	{
		return "P,0,0,0," + h + ",0," + tex + ",1,0;P," + w + ",0," + w + "," + h + ",0," + tex + ",2,0;P,1," + h + "," + (w - 1) + "," + h + ",0," + tex + ",3,0;"
			+ "P,1,1," + (w - 1) + "," + (h - 1) + ",1," + (tex + 1) + ",4,0;P,1,0," + (w - 1) + ",0,0,0,5,0;" + objects;
	}

	void AddMap(int id, int author, string name, int size, string text)
	{
		maps[id] = new Map { Id = id, Author = author, Name = Code(name), Size = size, Text = text };
	}

	/// <summary>Starts listening on a free loopback port and returns it; a started server returns its port.</summary>
	public int Start()
	{
		if (listener != null && listener.IsListening) return port;
		for (int attempt = 0; ; attempt++)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try { listener.Start(); }
			catch (HttpListenerException) when (attempt < 5) { continue; }
			thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			return port;
		}
	}

	public void Stop()
	{
		try { listener?.Stop(); listener?.Close(); } catch (ObjectDisposedException) { }
		thread?.Join(2000);
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			int status = 200;
			string body, type = "text/plain; charset=utf-8";
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				NameValueCollection q = ctx.Request.QueryString;
				lock (gate)
				{
					if (path.EndsWith("/server.php")) body = Game(q);
					else if (path == "/method/getProfiles.xml") { body = Profiles(q["uids"]); type = "text/xml; charset=utf-8"; }
					else if (path == "/method/friends.getAppUsers.xml") { body = AppFriends(Int(q["uid"])); type = "text/xml; charset=utf-8"; }
					else { status = 404; body = "Not found"; }
					Save();
				}
			}
			catch (Exception e) { status = 500; body = e.Message; }
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}
	}

	long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockShift;

	// ---- VK API ----

	const string XmlList = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<response list=\"true\">";

	static string[] VkName(int id) => VkNames.TryGetValue(id, out var n) ? n : new[] { "Player", id.ToString() };

	string Profiles(string uids)
	{
		var sb = new StringBuilder(XmlList);
		foreach (string u in (uids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			int id = Int(u);
			string[] n = VkName(id);
			sb.Append("<user><uid>" + id + "</uid><first_name>" + Xml(n[0]) + "</first_name><last_name>" + Xml(n[1]) + "</last_name></user>");
		}
		return sb.Append("</response>").ToString();
	}

	static string Xml(string s) => System.Security.SecurityElement.Escape(s);

	// Every other player of this server counts as a friend who plays the game.
	string AppFriends(int id)
	{
		var sb = new StringBuilder(XmlList);
		foreach (int uid in players.Keys.Where(k => k != id).OrderBy(k => k)) sb.Append("<uid>" + uid + "</uid>");
		return sb.Append("</response>").ToString();
	}

	// ---- game server ----

	string Game(NameValueCollection q)
	{
		int id = Int(q["id"]);
		int code = Int(q["requestCode"]);
		if ((q["sig"] != null || Array.IndexOf(ScriptsUnsigned, code) < 0) && !SigOk(q))
			return "1^wrong sig";
		switch (code)
		{
			case 1: return ProfileRow(id);
			case 2: return SaveProfile(GetPlayer(id), q);
			case 3: return MapAnswer(Int(q["idmap"]));
			case 4: return SaveMapsHeader(GetPlayer(id), q);
			case 5: return MapList(maps.Values.Where(m => m.Id > 0).OrderByDescending(m => m.Size).ThenBy(m => m.Id));
			case 6: return MapList(maps.Values.Where(m => m.Id > 0).OrderByDescending(m => m.Plays).ThenBy(m => m.Id));
			case 7: return MapList(maps.Values.Where(m => m.Id <= -10000).OrderByDescending(m => m.Id));
			case 8: GetPlayer(id).F[FBonusTime] = Now.ToString(); return "0";
			case 9: return SetLevel(GetPlayer(id), Int(q["level"]));
			case 10: GetPlayer(id).F[FAndroid] = "1"; return "0";
			case 11: return FriendLevels(q["uids"]);
			case 12: return CreateClan(GetPlayer(id));
			case 13: return ClanAnswer(Int(q["idclan"]));
			case 14: return ClanList(Int(q["firstnum"]));
			case 15: return clans.TryGetValue(Int(q["idclan"]), out var clan) ? "0^" + string.Join(";", clan.Messages) : "1";
			case 16: return "0^" + string.Join("^", stats) + "^" + Now;
			case 17: return ClanChat(GetPlayer(id), Int(q["idclan"]), q["msg"]);
			case 18: return ClanUpgrade(GetPlayer(id), Int(q["idclan"]), Int(q["upgrade"]));
			case 19: GetPlayer(id).F[FClanPay] = Now.ToString(); return "0";
			case 20: int s = Array.IndexOf(StatNames, q["stat"]); if (s < 0) return "1"; stats[s]++; return "0";
			case 21: return ClanHead(id, q, c => c.Name = Clean(q["name"]));
			case 22: return ClanHead(id, q, c => Accept(c, Int(q["player"])));
			case 23: return ClanHead(id, q, c => c.Messages.RemoveAll(m => m.StartsWith("0:" + Int(q["player"]) + ":")));
			case 24: return ClanEnterRequest(GetPlayer(id), Int(q["idclan"]));
			case 25: return SetClanId(GetPlayer(id), Int(q["idclan"]));
			case 26: return ClanExp(GetPlayer(id), Int(q["idclan"]), Int(q["exp"]), Int(q["kills"]));
		}
		return "1^unknown request";
	}

	// sig = MD5 of "name=value" of every parameter in the order sent (but sig and rand), then phpSecret.
	static bool SigOk(NameValueCollection q)
	{
		var sb = new StringBuilder();
		foreach (string k in q.AllKeys)
			if (k != null && k != "sig" && k != "rand") sb.Append(k + "=" + q[k]);
		return Md5(sb + Secret) == q["sig"];
	}

	Player GetPlayer(int id)
	{
		if (players.TryGetValue(id, out var p)) return p;
		p = new Player { Id = id };
		string[] n = VkName(id);
		string now = Now.ToString();
		// LoadDataFromLocal's defaults; energy 50 of 50 so that the PC build can play the campaign.
		string[] init = { "", "", "", Code(n[0] + " " + n[1]), "0", "100", "100", "100", "100", "100", "0", "0", "0", "100", "2", "50", now, "50",
			"0", "0", "0", "10", "20", "0", "", "0", "", "", now, "-1", now, "", "", "0" };
		Array.Copy(init, p.F, NFields);
		players[id] = p;
		return p;
	}

	string ProfileRow(int id)
	{
		Player p = GetPlayer(id);
		string[] row = new string[NFields + 2];
		Array.Copy(p.F, row, NFields);
		row[0] = p.New ? "1" : "0";
		row[1] = "1";
		row[2] = id.ToString();
		row[NFields + 1] = Now.ToString();
		var sig = new StringBuilder();
		for (int i = 2; i < NFields; i++) sig.Append(row[i]);
		row[NFields] = Md5(sig + row[NFields + 1] + (SpoilProfileSignature ? "x" : ""));
		p.New = false;
		return string.Join("^", row);
	}

	// Fields 3..33 but the ones the server keeps itself (bonus time, clan, clan fee time).
	string SaveProfile(Player p, NameValueCollection q)
	{
		for (int i = FName; i < NFields; i++)
			if (q["f" + i] != null && i != FBonusTime && i != FClan && i != FClanPay) p.F[i] = Clean(q["f" + i]);
		return "0";
	}

	string SetLevel(Player p, int level)
	{
		if (level > Int(p.F[FLevel])) p.F[FLevel] = level.ToString();
		return "0";
	}

	// The maps header goes to field 24; each of the player's maps (id*5+k) gets its name and size.
	string SaveMapsHeader(Player p, NameValueCollection q)
	{
		p.F[FMaps] = Clean(q["maps"]);
		int n = Math.Min(5, Int(q["n"]));
		for (int k = 0; k < n; k++)
		{
			int mid = p.Id * 5 + k;
			if (!maps.TryGetValue(mid, out var m)) maps[mid] = m = new Map { Id = mid, Author = p.Id, Text = "" };
			m.Name = Clean(q["name" + k]);
			m.Size = Int(q["size" + k]);
		}
		return "0";
	}

	// [0] 0, [1] map id, [2] author's coded name, [3] coded map name, [4] size, [5] map text.
	string MapAnswer(int idmap)
	{
		if (!maps.TryGetValue(idmap, out var m)) return "0^" + idmap + "^^^0^";
		if (m.Id > 0) m.Plays++;
		return "0^" + m.Id + "^" + AuthorName(m) + "^" + m.Name + "^" + m.Size + "^" + m.Text;
	}

	string AuthorName(Map m) => m.Author == 0 ? Code("MCB") : GetPlayer(m.Author).F[FName];

	// "0", then "id;author;name;size" a map, at most 10.
	string MapList(IEnumerable<Map> list)
	{
		return string.Concat(new[] { "0" }.Concat(list.Take(10).Select(m => "^" + m.Id + ";" + AuthorName(m) + ";" + m.Name + ";" + m.Size)));
	}

	// "0", then "id:level" for each of the uids the server knows.
	string FriendLevels(string uids)
	{
		var sb = new StringBuilder("0");
		foreach (string u in (uids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			if (players.TryGetValue(Int(u), out var f)) sb.Append("^" + f.Id + ":" + f.F[FLevel]);
		return sb.ToString();
	}

	// ---- clans ----

	// "0^12^<new clan id>"; the maker is its head and first member.
	string CreateClan(Player p)
	{
		var c = new Clan { Id = nextClanId++, Head = p.Id, Name = Code("Клан " + VkName(p.Id)[0]) };
		clans[c.Id] = c;
		Join(c, p);
		return "0^12^" + c.Id;
	}

	void Join(Clan c, Player p)
	{
		if (clans.TryGetValue(Int(p.F[FClan]), out var old)) old.Members.Remove(p.Id);
		if (!c.Members.Contains(p.Id)) c.Members.Add(p.Id);
		p.F[FClan] = c.Id.ToString();
		p.F[FClanPay] = Now.ToString();
	}

	static string Upgrades(Clan c)
	{
		var u = new List<int>(c.Upgrades);
		while (u.Count < 9) u.Add(0);
		return string.Join(";", u);
	}

	// 0, id, coded name, exp, kills, head id, members "id:level;..", upgrades "n;n;..", messages "0:id:name:level" (a request) or "1:coded text" (chat), ';'-separated.
	string ClanAnswer(int idclan)
	{
		if (!clans.TryGetValue(idclan, out var c)) return "1^no clan";
		return "0^" + c.Id + "^" + c.Name + "^" + c.Exp + "^" + c.Kills + "^" + c.Head + "^"
			+ string.Join(";", c.Members.Select(m => m + ":" + GetPlayer(m).F[FLevel])) + "^" + Upgrades(c) + "^" + string.Join(";", c.Messages);
	}

	// "0", then 8 clans by experience from firstnum: "id:name:exp:members(;):upgrades(;):kills".
	string ClanList(int first)
	{
		var sb = new StringBuilder("0");
		foreach (var c in clans.Values.OrderByDescending(c => c.Exp).ThenBy(c => c.Id).Skip(Math.Max(0, first)).Take(8))
			sb.Append("^" + c.Id + ":" + c.Name + ":" + c.Exp + ":" + string.Join(";", c.Members) + ":" + Upgrades(c) + ":" + c.Kills);
		return sb.ToString();
	}

	bool Member(Player p, int idclan, out Clan c) => clans.TryGetValue(idclan, out c) && c.Members.Contains(p.Id);

	string ClanChat(Player p, int idclan, string msg)
	{
		if (!Member(p, idclan, out var c)) return "1";
		c.Messages.Add("1:" + Clean(msg).Replace(":", "").Replace(";", ""));
		int chat = c.Messages.Count(m => m.StartsWith("1:"));
		if (chat > 30) c.Messages.Remove(c.Messages.First(m => m.StartsWith("1:")));
		return "0^" + string.Join(";", c.Messages);
	}

	// upgrade = coins + 100 * upgrade number.
	string ClanUpgrade(Player p, int idclan, int upgrade)
	{
		if (!Member(p, idclan, out var c) || upgrade < 0) return "1";
		int n = upgrade / 100;
		while (c.Upgrades.Count <= n) c.Upgrades.Add(0);
		c.Upgrades[n] += upgrade % 100;
		return "0";
	}

	string ClanHead(int id, NameValueCollection q, Action<Clan> act)
	{
		if (!clans.TryGetValue(Int(q["idclan"]), out var c) || c.Head != id) return "1";
		act(c);
		return "0";
	}

	void Accept(Clan c, int pid)
	{
		string prefix = "0:" + pid + ":";
		if (c.Messages.RemoveAll(m => m.StartsWith(prefix)) > 0) Join(c, GetPlayer(pid));
	}

	string ClanEnterRequest(Player p, int idclan)
	{
		if (!clans.TryGetValue(idclan, out var c) || Int(p.F[FClan]) > 0 && clans.ContainsKey(Int(p.F[FClan]))) return "1";
		string prefix = "0:" + p.Id + ":";
		if (!c.Messages.Any(m => m.StartsWith(prefix))) c.Messages.Add(prefix + p.F[FName] + ":" + p.F[FLevel]);
		return "0";
	}

	// A player may set only a clan he is a member of.
	string SetClanId(Player p, int idclan)
	{
		if (!Member(p, idclan, out _)) return "1";
		p.F[FClan] = idclan.ToString();
		return "0";
	}

	string ClanExp(Player p, int idclan, int exp, int kills)
	{
		if (!Member(p, idclan, out var c)) return "1";
		c.Exp += Math.Max(0, exp);
		c.Kills += Math.Max(0, kills);
		return "0";
	}

	// ---- the data file ----

	// One record a line, '^'-separated: "player^new^id^f3^..^f33" (the profile row's places), "map^id^author^size^plays^name^text"
	// (players' maps), "clan^id^head^exp^kills^name^members(;)^upgrades(;)^message^..", "stats^n^.." (StatNames order), "nextclan^id".
	string Dump()
	{
		var sb = new StringBuilder();
		foreach (var p in players.Values.OrderBy(p => p.Id)) sb.Append(Line(new object[] { "player", p.New ? 1 : 0, p.Id }.Concat(p.F.Skip(FName))));
		foreach (var m in maps.Values.Where(m => m.Id > 0).OrderBy(m => m.Id)) sb.Append(Line(new object[] { "map", m.Id, m.Author, m.Size, m.Plays, m.Name, m.Text }));
		foreach (var c in clans.Values.OrderBy(c => c.Id))
			sb.Append(Line(new object[] { "clan", c.Id, c.Head, c.Exp, c.Kills, c.Name, string.Join(";", c.Members.Select(n => Inv(n))), string.Join(";", c.Upgrades.Select(n => Inv(n))) }.Concat(c.Messages)));
		sb.Append(Line(new object[] { "stats" }.Concat(stats.Cast<object>())));
		return sb.Append(Line(new object[] { "nextclan", nextClanId })).ToString();
	}

	static string Line(IEnumerable<object> fields) => string.Join("^", fields.Select(Inv)) + "\n";
	static string Inv(object o) => Convert.ToString(o, CultureInfo.InvariantCulture);

	void Save()
	{
		if (file == null) return;
		string text = Dump();
		if (text != saved) File.WriteAllText(file, saved = text);
	}

	void Load(string text)
	{
		foreach (string line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] f = line.TrimEnd('\r').Split('^');
			switch (f[0])
			{
				case "player":
					var p = players[Int(f[2])] = new Player { Id = Int(f[2]), New = f[1] == "1" };
					Array.Copy(f, FName, p.F, FName, Math.Min(f.Length, NFields) - FName);
					break;
				case "map": maps[Int(f[1])] = new Map { Id = Int(f[1]), Author = Int(f[2]), Size = Int(f[3]), Plays = Int(f[4]), Name = f[5], Text = f[6] }; break;
				case "clan":
					var c = clans[Int(f[1])] = new Clan { Id = Int(f[1]), Head = Int(f[2]), Exp = Int(f[3]), Kills = Int(f[4]), Name = f[5] };
					c.Members.AddRange(f[6].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(Int));
					c.Upgrades.AddRange(f[7].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(Int));
					c.Messages.AddRange(f.Skip(8));
					break;
				case "stats": for (int i = 0; i < stats.Length && i + 1 < f.Length; i++) stats[i] = Int(f[i + 1]); break;
				case "nextclan": nextClanId = Int(f[1]); break;
			}
		}
	}

	// ---- helpers ----

	static int Int(string s) => int.TryParse(s, out int v) ? v : 0;

	static string Clean(string s) => (s ?? "").Replace("^", "").Replace("\r", "").Replace("\n", "");

	/// <summary>The game's name coding: lowercase hex of the UTF-8 bytes (OH.CodeRussianName).</summary>
	static string Code(string s) => Convert.ToHexString(Encoding.UTF8.GetBytes(s)).ToLowerInvariant();

	static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
}
