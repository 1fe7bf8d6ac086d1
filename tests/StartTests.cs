// The Android start and the training, played through the host's own scenes.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the host game through its real scenes, with simulated Android touch drags or PC axis
/// input, and checks which scene loads, what the hero and camera do, and what GUI.Records shows.
/// Tests share no state beyond the static Hero lookup, which re-finds the tagged object on each
/// read. Each test opens its own Game and disposes it.
/// </summary>
public class StartTests
{
	static GameObject Hero => GameObject.FindGameObjectWithTag("Player");

	// The tip box shows tip n: its text typed out so far, or its short form once collapsed.
	static bool ShowsTip(Game g, int n, bool collapsed = false)
	{
		// Empty texts are dropped because every tip starts with the empty string, so one blank
		// label would match any tip.
		var texts = GUI.Records.Select(r => r.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();
		// While typing, a record holding only the opening characters of tip n already counts.
		return collapsed ? texts.Contains(Scenes.TipsSmallEng[n]) : texts.Any(t => Scenes.TipsEng[n].StartsWith(t));
	}

	// Android walking: a finger dragged on the left half of the screen, until the hero passes x.
	static void WalkTo(Game g, float x)
	{
		// The direction is fixed once; the loop stops after 40 drags of 0.2 s, when the scene
		// changes, or once x is passed.
		bool right = x > Hero.transform.position.x;
		for (int i = 0; i < 40 && Engine.LoadedLevel == "InitCharacter" && (right ? Hero.transform.position.x < x : Hero.transform.position.x > x); i++)
			g.Touch(right ? 100 : 200, 300, right ? 200 : 100, 300, 0.2f);
	}

	[Fact]
	public void AndroidFirstRunTrainsAndALaterRunOpensTheMenuWithTheSavedProfile()
	{
		// A fresh folder per run, so the two games below share saved prefs with each other and
		// with nothing else.
		string prefs = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		using (var g = Game.Android(prefs))
		{
			g.Wait(0.5f);
			Assert.Equal("InitCharacter", Engine.LoadedLevel);
			g.OH.money = 345;
			g.OH.level = 3;
			// Money and level are saved here so the second game can load them.
			g.OH.SaveCharParams();
		}
		using (var g = Game.Android(prefs))
		{
			g.Wait(1);
			Assert.Equal("MainMenu", Engine.LoadedLevel);
			Assert.Equal(345, g.OH.money);
			Assert.Equal(3, g.OH.level);
			Assert.Contains(g.Screen(), l => l.EndsWith("Label '345'"));
		}
	}

	[Fact]
	public void TrainingSpawnsTheHeroTipsOnlyAdvanceCollapseAndTheExitReturnsToTheMenu()
	{
		using var g = Game.Android();
		g.Wait(3);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Panel"));
		var cam = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
		// Precision 1 allows about 0.05 of drift from the spawn point at (3, 0.5).
		Assert.Equal(3f, Hero.transform.position.x, 1);
		Assert.Equal(0.5f, Hero.transform.position.y, 1);
		Assert.Equal(Hero.transform.position.x, cam.x, 3);
		Assert.Equal(Hero.transform.position.y, cam.y, 3);
		Assert.True(ShowsTip(g, 0));

		WalkTo(g, Scenes.TipX[2] + 1);
		Assert.True(Hero.transform.position.x > Scenes.TipX[2]);
		Assert.True(ShowsTip(g, 2));
		Assert.Equal(Hero.transform.position.x, GameObject.FindGameObjectWithTag("MainCamera").transform.position.x, 3);
		WalkTo(g, Scenes.TipX[1] - 1);
		Assert.True(Hero.transform.position.x < Scenes.TipX[1]);
		// Tips only advance, so stepping back over an earlier marker keeps the later tip.
		Assert.True(ShowsTip(g, 2), "walking back over tip 1 keeps tip 2");

		// After about ten idle seconds the box shows the short form.
		g.Wait(10.5f);
		Assert.True(ShowsTip(g, 2, collapsed: true));
		Assert.True(g.Click("Open"));
		g.Wait(2.5f);
		Assert.Contains(Scenes.TipsEng[2], GUI.Records.Select(r => r.Text));

		// x = 40 lies past the training exit, which loads the menu.
		WalkTo(g, 40);
		g.Wait(0.5f);
		Assert.Equal("MainMenu", Engine.LoadedLevel);
	}

	[Fact]
	public void PcTrainingOfANewPlayerEndsInTheMenuWithPhotonReconnected()
	{
		using var g = Game.PC(700001);
		g.Wait(3);
		Assert.Equal("InitCharacter", Engine.LoadedLevel);
		// A new PC player triggers a GetWebData page call and trains offline.
		Assert.Contains(g.PageCalls, c => c.Contains("GetWebData"));
		Assert.True(PhotonNetwork.offlineMode);
		Assert.Contains(GUI.Records, r => !string.IsNullOrEmpty(r.Text) && Scenes.Tips[0].StartsWith(r.Text));
		g.Axis("Horizontal", 1);
		for (int i = 0; i < 20 && Engine.LoadedLevel == "InitCharacter"; i++) g.Wait(0.5f);
		g.Axis("Horizontal", 0);
		g.Wait(1);
		Assert.Equal("MainMenu", Engine.LoadedLevel);
		Assert.False(PhotonNetwork.offlineMode);
		Assert.True(PhotonNetwork.connected);
	}
}
