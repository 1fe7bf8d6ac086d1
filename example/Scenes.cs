// The scenes the scripts load, with the objects the scripts look up by name and tag.
using System.Linq;
using UnityEngine;

namespace Host;

public static class Scenes
{
	/// <summary>
	/// Only the first scene's loader sets this. Fon, Training and Battle read it, so that scene
	/// must load before them.
	/// </summary>
	static Prefabs prefabs;

	// The training room: walls, back, floor, the start at (3,2) and the exit trigger at (37,1).
	public const string TrainingMap =
		"P,0,0,0,8,0,0,1,0;P,40,0,40,8,0,0,2,0;P,1,8,39,8,0,0,3,0;P,1,1,39,7,1,1,4,0;P,1,0,39,0,0,0,5,0;" +
		"R,3,2,0;T,1,37,1,0,100,0000,-1,-10000,-10000;";
	// Tip n (n >= 1) is shown when the hero walks into the trigger at x = TipX[n].
	public static readonly float[] TipX = { 0, 10, 20, 30 };
	/// <summary>
	/// Index n matches tip trigger n. TipsSmall, TipsEng and TipsSmallEng are parallel arrays of
	/// four entries each.
	/// </summary>
	public static readonly string[] Tips = {
		"Добро пожаловать! Ходи стрелками влево и вправо, прыгай пробелом.",
		"Стреляй левой кнопкой мыши. Оружие меняется клавишами 1-0, запятой и точкой.",
		"Клавиша Z открывает двери и включает рычаги рядом с тобой. Для цветных дверей нужны ключи.",
		"Впереди выход. Зайди в него, чтобы закончить обучение." };
	public static readonly string[] TipsSmall = { "Ходьба и прыжок", "Стрельба и оружие", "Двери и рычаги", "Выход" };
	public static readonly string[] TipsEng = {
		"Welcome! Drag on the left half of the screen to walk, tap the jump button to jump.",
		"Tap the fire button to shoot. The arrow buttons change the weapon.",
		"The open button uses doors and levers next to you. Coloured doors need keys.",
		"The exit is ahead. Walk into it to finish the training." };
	public static readonly string[] TipsSmallEng = { "Walk and jump", "Shoot and weapons", "Doors and levers", "Exit" };

	/// <summary>
	/// The first scene builds the prefabs and then the holder. MainMenu adds a trailerMenu only
	/// when the game runs in trailer mode. EditorScene only logs the holder's three map editor
	/// fields.
	/// </summary>
	public static void Register(Game game)
	{
		Engine.RegisterScene(Game.FirstScene, () => { prefabs = Prefabs.Build(); First(game.Platform); });
		Engine.RegisterScene("MainMenu", () => { MainMenu(); if (game.Trailer) new GameObject("Trailer").AddComponent<trailerMenu>(); });
		Engine.RegisterScene("InitCharacter", Training);
		Engine.RegisterScene("Battle", Battle);
		Engine.RegisterScene("EditorScene", () => Debug.Log("EditorScene opened (the map editor's script is not in this code): mapEditorMode " +
			game.OH.mapEditorMode + ", mapEditorMapId " + game.OH.mapEditorMapId + ", mapEditorMapNum " + game.OH.mapEditorMapNum));
	}

	static Camera MainCamera(Vector3 position, bool follow)
	{
		var g = new GameObject("Main Camera");
		g.tag = "MainCamera";
		g.transform.position = position;
		var cam = g.AddComponent<Camera>();
		// Only Training and Battle pass follow, so only their cameras get CameraScript.
		if (follow) g.AddComponent<CameraScript>();
		return cam;
	}

	static GameObject Tagged(string name, string tag)
	{
		var g = new GameObject(name);
		g.tag = tag;
		return g;
	}

	// The background; nothing in it answers StartGame.
	static void Fon()
	{
		var g = Tagged("Fon", "Fon");
		// The background sits at z 60, behind the clouds at z 40.
		g.transform.position = new Vector3(20, 0, 60);
		g.AddComponent<Renderer>().material = Prefabs.Mat();
		var c = g.AddComponent<CloudsScript>();
		c.cloudGO = prefabs.Cloud;
		c.cloudMats = new[] { Prefabs.Mat(), Prefabs.Mat() };
		c.maxClouds = 6;
		c.rangeClouds = new Vector2(60, 20);
		c.sizeClouds = new Vector2(12, 6);
		c.cloudsZ = 40;
	}

	static void First(int platform)
	{
		MainCamera(new Vector3(0, 0, -10), false);
		// One holder carries both MapsHolderScript and ObjectsHolderScript, and oh.MH is set to
		// the MapsHolderScript on the same object. LoadParams is created only after Fill has set
		// the holder's prefab fields.
		var holder = Tagged("ObjectsHolder", "ObjectsHolder");
		var mh = holder.AddComponent<MapsHolderScript>();
		var oh = holder.AddComponent<ObjectsHolderScript>();
		oh.platformType = platform;
		oh.MH = mh;
		prefabs.Fill(oh);
		new GameObject("LoadParams").AddComponent<LoadParametersScript>();
	}

	static void MainMenu()
	{
		var cam = MainCamera(new Vector3(17, -4, 8), false);
		var menu = new GameObject("MainMenu").AddComponent<MainMenuScript>();
		// Camera places for MODE 0-12, all looking at the hero at (20.4,-5.44,14.4).
		menu.modePosition = Enumerable.Range(0, 13).Select(m => new Vector3(17 + 0.25f * m, -4, 8 + 0.1f * m)).ToArray();
		menu.modeRotation = Enumerable.Range(0, 13).Select(m => new Vector3(8, 25 - m, 0)).ToArray();
		menu.thisCamera = cam.transform;
		// The chat object is made only when none tagged Chat exists, so this loader never adds a
		// second one. Its PhotonView gets the fixed view id 1.
		if (GameObject.FindGameObjectWithTag("Chat") == null)
		{
			var chat = Tagged("Chat", "Chat");
			chat.AddComponent<PhotonView>().viewID = 1;
			chat.AddComponent<ChatScript>();
		}
		Tagged("FilmManager", "FilmManager").AddComponent<FilmsManager>();
	}

	static void Training()
	{
		MainCamera(new Vector3(0, 3, -15), true);
		var ts = Tagged("GameController", "GameController").AddComponent<TrainingScript>();
		ts.trainingMap = TrainingMap;
		ts.trainingTips = Tips;
		ts.trainingTipsSmall = TipsSmall;
		ts.trainingTipsEng = TipsEng;
		ts.trainingTipsSmallEng = TipsSmallEng;
		// There is one sound per tip, and all of them are the shared Sound prefab.
		ts.trainingSounds = Tips.Select(t => prefabs.Sound).ToArray();
		// Starting at 1 leaves TipX[0] unused. Each tip is a trigger 1 wide, 6 high and 4 deep,
		// centred at height 2 on IgnoreRaycast.
		for (int n = 1; n < TipX.Length; n++)
		{
			var tip = new GameObject("Tip" + n);
			tip.layer = Prefabs.IgnoreRaycast;
			tip.transform.position = new Vector3(TipX[n], 2, 0);
			var box = tip.AddComponent<BoxCollider>();
			box.size = new Vector3(1, 6, 4);
			box.isTrigger = true;
			tip.AddComponent<TipScript>().tipNum = n;
		}
		Fon();
	}

	static void Battle()
	{
		MainCamera(new Vector3(0, 3, -15), true);
		var gc = Tagged("GameController", "GameController").AddComponent<GameControllerScript>();
		gc.salut = prefabs.Salut;
		// salutSound and applauseSound are both the shared Sound prefab.
		gc.salutSound = gc.applauseSound = prefabs.Sound;
		Fon();
	}
}
