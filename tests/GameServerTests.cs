/*
 * Boots the PC build against a local GameServer and checks, through the loaded scene and the
 * ObjectsHolderScript values, how a profile is created, checked for a valid signature, saved and
 * read back, and how the friends bar is filled from the server. Each test makes its own server and
 * stops it in finally, so no state reaches the next test, and each Boot is a whole session that is
 * disposed before the next one starts.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

public class GameServerTests
{
	[Fact]
	public void PcStartNewPlayerTrainsKnownPlayerGoesToMenuSpoiledRowStops()
	{
		var server = new GameServer();
		try
		{
			// The first boot of an unknown id trains with a default name, 100 money and 50 maximum
			// energy; the second boot of that id goes straight to the menu with no clan (-1).
			using (var g = Boot(700001, server))
			{
				Assert.Equal("InitCharacter", Engine.LoadedLevel);
				Assert.Contains(Engine.Log, l => l.Contains("My name is 700001 Player"));
				Assert.Equal("Player 700001", g.OH.heroName);
				Assert.Equal(100, g.OH.money);
				Assert.Equal(50, g.OH.maxEnergy);
			}
			using (var g = Boot(700001, server))
			{
				Assert.Equal("MainMenu", Engine.LoadedLevel);
				Assert.Equal(-1, g.OH.clanId);
			}
			// A spoiled profile signature logs "chiter?" and sends the game back to its first
			// scene; the flag is cleared before the network cases.
			server.SpoilProfileSignature = true;
			using (var g = Boot(700001, server))
			{
				Assert.Contains("chiter?", Engine.Log);
				Assert.Equal(Game.FirstScene, Engine.LoadedLevel);
			}
			server.SpoilProfileSignature = false;
			// VK's API out of reach: no name, the profile still opens the menu; the game server out of reach: stops as above.
			using (var g = Game.PC(700001, server))
			{
				// HostMap points the host at a closed local port, so every request to it fails.
				Engine.HostMap["api.vkontakte.ru"] = "127.0.0.1:1";
				g.Wait(3);
				Assert.Equal(("MainMenu", ""), (Engine.LoadedLevel, g.OH.playerName));
			}
			using (var g = Game.PC(700001, server))
			{
				Engine.HostMap["game.example"] = "127.0.0.1:1";
				g.Wait(3);
				Assert.Contains("chiter?", Engine.Log);
			}
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void WhatTheMenuBuysComesBackAfterARestart()
	{
		var server = new GameServer();
		try
		{
			Boot(700002, server).Dispose();
			using (var g = Boot(700002, server))
			{
				Assert.Equal("MainMenu", Engine.LoadedLevel);
				Assert.True(g.Click("Магазин"));
				Assert.True(g.Click("Мой герой"));
				g.Wait(1.5f);
				// The index of the "+10" buy button is the first token of its Screen() line.
				string buy = g.Screen().First(l => l.Contains(" Button '+10 ( ")).Split(' ')[0];
				g.Click(int.Parse(buy));
				g.Wait(0.5f);
				Assert.Equal(110, g.OH.maxHealth);
				// The VIP weapon and an axe count are set directly and saved; the wide time range
				// allows for the seconds spent across sessions.
				g.OH.StartVIPWeapon(1);
				g.OH.shop[MonoGame.weapon_axe] = 2;
				g.OH.SaveCharParams();
				g.Wait(0.5f);
			}
			using (var g = Boot(700002, server))
			{
				Assert.Equal("MainMenu", Engine.LoadedLevel);
				Assert.Equal(110, g.OH.maxHealth);
				Assert.True(g.OH.money < 100);
				Assert.Equal(2, g.OH.shop[MonoGame.weapon_axe]);
				Assert.Equal(1, g.OH.weaponVIPtype);
				Assert.InRange(g.OH.weaponVIPEndTime - Time.time, 604700, 604810);
			}
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void FriendsBarOrdersByLevelScrollsShowsInfoAndInvites()
	{
		var server = new GameServer();
		try
		{
			for (int k = 0; k < 16; k++)
			{
				Call(server, 710000 + k, 1);
				// k*7%16 runs through 0..15 once each, since 7 and 16 share no factor, so the 16
				// friends have distinct levels.
				Call(server, 710000 + k, 9, "level=" + (k * 7 % 16));
			}
			Boot(700003, server).Dispose();
			using (var g = Boot(700003, server))
			{
				Assert.Equal(16, g.OH.friendsList.Length);
				// The levels under the 14 friend slots, highest first.
				var levels = GUI.Records.Where(r => r.Kind == "Label" && r.Rect.y == 768 - 92 + 66).Select(r => int.Parse(r.Text)).ToList();
				// Fourteen slots show levels 15 down to 2; one scroll step shifts them to 14 down
				// to 1.
				Assert.Equal(Enumerable.Range(2, 14).Reverse(), levels);
				g.Click(Find("Button", r => r.x > 980 && r.y == 768 - 92));
				levels = GUI.Records.Where(r => r.Kind == "Label" && r.Rect.y == 768 - 92 + 66).Select(r => int.Parse(r.Text)).ToList();
				Assert.Equal(Enumerable.Range(1, 14).Reverse(), levels);
				// The first friend slot after the invite button: the friend's card from the server.
				var slots = GUI.Records.Select((r, i) => (r, i)).Where(x => x.r.Kind == "Button" && x.r.Rect.y == 768 - 92 + 2).Select(x => x.i).ToList();
				// slots[0] is the invite button; after the scroll slots[1] is level 14, that is k
				// = 2 since 2*7 = 14, player 710002.
				g.Click(slots[1]);
				g.Wait(0.5f);
				Assert.Contains(GUI.Records, r => r.Text != null && r.Text.Contains("Уровень: 14") && r.Text.Contains("Имя: Player 71"));
				g.Click(slots[0]);
				Assert.Contains("InviteFrends()", g.PageCalls);
			}
		}
		finally { server.Stop(); }
	}
}
