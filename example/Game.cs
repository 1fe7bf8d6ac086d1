// The host's world for one build: Unity's part (scenes, frames, input) and the web page's part.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host;

public class Game : IDisposable
{
	public const string FirstScene = "Start";
	public int Platform { get; private set; }   // MonoGame.platform_PC (the page) or platform_Android
	public int ViewerId { get; private set; }
	public bool Trailer { get; set; }   // the menu scene gets trailerMenu (the trailer recording mode)
	public GameServer Server { get; private set; }
	public List<string> PageCalls { get; } = new List<string>();
	public ObjectsHolderScript OH
	{
		get { var go = GameObject.FindGameObjectWithTag("ObjectsHolder"); return go == null ? null : go.GetComponent<ObjectsHolderScript>(); }
	}

	bool ownServer;
	string tempFolder;
	// Servers this host started, with their ports: a server passed to PC again is reused.
	static readonly Dictionary<GameServer, int> Ports = new Dictionary<GameServer, int>();
	readonly List<Action> pageAnswers = new List<Action>();

	public static Game Android(string prefsFolder = null)
	{
		var g = new Game { Platform = MonoGame.platform_Android };
		Engine.IsWebPlayer = false;
		Engine.HostMap.Clear();
		g.Boot(prefsFolder);
		return g;
	}

	// A server passed in (not yet started) is started here once, reused by later games, and left running.
	// Without one, the game's own server keeps its data in dataDir across runs (for this run only if none).
	public static Game PC(int viewerId, GameServer server = null, string dataDir = null)
	{
		var g = new Game { Platform = MonoGame.platform_PC, ViewerId = viewerId, Server = server ?? new GameServer(dataDir), ownServer = server == null };
		if (!Ports.TryGetValue(g.Server, out int port)) Ports[g.Server] = port = g.Server.Start();
		Engine.HostMap.Clear();
		Engine.HostMap["game.example"] = Engine.HostMap["games.example"] = Engine.HostMap["api.vkontakte.ru"] = "127.0.0.1:" + port;
		Engine.IsWebPlayer = true;
		g.Boot(null);
		return g;
	}

	void Boot(string prefsFolder)
	{
		if (prefsFolder == null) prefsFolder = tempFolder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsFolder);
		Engine.PlayerPrefsFolder = prefsFolder;
		Engine.ExternalCall = (name, args) => PageCalls.Add(name + "(" + string.Join(", ", args ?? new object[0]) + ")");
		Engine.ExternalEval = Eval;
		Scenes.Register(this);
		Engine.Start(FirstScene);
	}

	// The page: records every call; answers LoadParams.GetWebData with the launch parameters in the
	// next frame, as the browser would; the VK order box is shown and never paid.
	void Eval(string js)
	{
		PageCalls.Add("eval " + js.Replace("\n", " "));
		if (js.Contains("GetUnity().msg('LoadParams', 'GetWebData'"))
			pageAnswers.Add(() =>
			{
				var lp = GameObject.Find("LoadParams");
				if (lp != null) lp.SendMessage("GetWebData", "api_url=http://api.vkontakte.ru/api.php&api_id=1&viewer_id=" + ViewerId + "&access_token=token" + ViewerId);
			});
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
		{
			var answers = pageAnswers.ToArray();
			pageAnswers.Clear();
			foreach (var a in answers) a();
			Engine.RunFrame();
		}
	}

	public void Wait(float seconds) => Frames((int)Math.Round(seconds / Engine.Step));

	public List<string> Screen()
	{
		var res = new List<string>();
		for (int i = 0; i < GUI.Records.Count; i++) res.Add(i + " " + GUI.Records[i].Kind + " '" + GUI.Records[i].Text + "'");
		return res;
	}

	public bool Click(string text)
	{
		if (!GUI.Click(text)) return false;
		Frames(1);
		return true;
	}
	public void Click(int n) { GUI.Click(n); Frames(1); }
	public void ClickItem(int n, int item) { GUI.ClickItem(n, item); Frames(1); }
	public void Type(int n, string text) { GUI.Type(n, text); Frames(1); }
	public void Key(KeyCode k)
	{
		Input.PressKey(k);
		if (k == KeyCode.Space) Input.PressButton("Jump");
		if (k == KeyCode.Return) GUI.PressReturn();
		Frames(1);
	}
	// Unity's default input manager: arrows and WASD drive the axes, the left mouse button Fire1, Space Jump.
	static readonly Dictionary<KeyCode, (string axis, float value)> AxisKeys = new Dictionary<KeyCode, (string, float)> {
		{ KeyCode.RightArrow, ("Horizontal", 1) }, { KeyCode.D, ("Horizontal", 1) }, { KeyCode.LeftArrow, ("Horizontal", -1) }, { KeyCode.A, ("Horizontal", -1) },
		{ KeyCode.UpArrow, ("Vertical", 1) }, { KeyCode.W, ("Vertical", 1) }, { KeyCode.DownArrow, ("Vertical", -1) }, { KeyCode.S, ("Vertical", -1) },
		{ KeyCode.Mouse0, ("Fire1", 1) } };
	public void Hold(KeyCode k, bool on)
	{
		Input.SetKey(k, on);
		if (AxisKeys.TryGetValue(k, out var a)) Input.SetAxis(a.axis, on ? a.value : 0);
		if (k == KeyCode.Space) Input.SetButton("Jump", on);
	}
	public void Button(string name, bool on) => Input.SetButton(name, on);
	public void Axis(string name, float v) => Input.SetAxis(name, v);

	// A finger put down at (x,y) (screen pixels, y up), moved to (toX,toY) while held for the
	// given seconds, then lifted: EasyTouch's start, down each frame, and up.
	public void Touch(float x, float y, float toX, float toY, float seconds = 0.1f)
	{
		var start = new Vector2(x, y);
		EasyTouch.Raise("On_TouchStart", new Gesture { position = start, startPosition = start });
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.Step));
		for (int i = 1; i <= n; i++)
		{
			float k = (float)i / n;
			EasyTouch.Raise("On_TouchDown", new Gesture { position = new Vector2(x + (toX - x) * k, y + (toY - y) * k), startPosition = start });
			Frames(1);
		}
		EasyTouch.Raise("On_TouchUp", new Gesture { position = new Vector2(toX, toY), startPosition = start });
		Frames(1);
	}

	public void Dispose()
	{
		PlayerPrefs.Save();
		if (ownServer) { Server.Stop(); Ports.Remove(Server); }
		Engine.ExternalCall = null;
		Engine.ExternalEval = null;
		if (tempFolder != null) try { Directory.Delete(tempFolder, true); } catch (IOException) { }
	}
}
