/*
 * Loads the campaign Battle level on Android and calls NetworkObjectsScript's routing methods
 * directly, checking which of the one player and one monster each call reaches. Damage goes by the
 * sign of the target id. A monster death credits the killer only when the killer is the player.
 * TriggerSwitch acts only for a trigger id the map has. Each test builds and disposes its own
 * game.
 */
using UnityEngine;
using Xunit;

// NetworkObjectsScript's routing in a campaign level (map 7 "Portal": the start at (2,2), one
// monster -1 behind a wall facing away, teleport trigger 2 to (20,2)).
public class NetworkObjectsTests
{
	static Host.Game Battle(out NetworkObjectsScript no, out PlayerScript ps, out MonsterScript ms)
	{
		Host.Game g = Host.Game.Android();
		g.Wait(1);
		// Set before LoadLevel so the Battle scene is built from campaign map 7.
		g.OH.gameType = "SC";
		g.OH.campainNumMap = 7;
		Application.LoadLevel("Battle");
		g.Wait(3);
		no = GameObject.FindGameObjectWithTag("NetworkObjects").GetComponent<NetworkObjectsScript>();
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		ms = GameObject.FindGameObjectWithTag("Monster").GetComponent<MonsterScript>();
		Assert.Equal(-1, ms.id);
		Assert.Equal(g.OH.playerId, ps.id);
		return g;
	}

	static DamageMessage Dm(int damage, int killer)
	{
		DamageMessage dm = new DamageMessage();
		dm.damage = (short)damage;
		dm.id_killer = killer;
		dm.weaponType = 2;
		return dm;
	}

	[Fact]
	public void DamageGoesToTheMonsterOrThePlayerByTheSignOfTheId()
	{
		using (Battle(out var no, out var ps, out var ms))
		{
			short p0 = ps.playerProps.health, m0 = ms.monsterInfo.health;
			Assert.True(p0 > 0 && m0 > 10);

			// A negative id reaches the monster only; the 0 and the unknown -7 below change
			// nothing.
			no.GetDamageToId(-1, Dm(10, ps.id));
			Assert.Equal(m0 - 10, ms.monsterInfo.health);
			Assert.Equal(p0, ps.playerProps.health);

			no.GetDamageToId(ps.id, Dm(5, -1));
			Assert.True(ps.playerProps.health < p0);
			Assert.Equal(m0 - 10, ms.monsterInfo.health);

			short p1 = ps.playerProps.health;
			no.GetDamageToId(0, Dm(50, ps.id));
			no.GetDamageToId(-7, Dm(50, ps.id));
			Assert.Equal(p1, ps.playerProps.health);
			Assert.Equal(m0 - 10, ms.monsterInfo.health);

			no.MonsterHit(-1, ps.id);
			Assert.Equal(p1 - (short)ms.hitDamage, ps.playerProps.health);
		}
	}

	[Fact]
	public void AMonsterKilledByAPlayerGivesHimItsPointsAndRespawns()
	{
		using (Battle(out var no, out var ps, out var ms))
		{
			// Killer id 0 kills without credit; with the player's id as killer, he gets one kill
			// and the monster's points.
			no.GetDamageToId(-1, Dm(1000, 0));
			Assert.True(ms.dead);
			Assert.Equal(0, ps.kills);
			Assert.Equal(0, ps.points);

			no.MonsterRespawn(-1);
			Assert.False(ms.dead);
			Assert.Equal((short)ms.initHealth, ms.monsterInfo.health);

			no.GetDamageToId(-1, Dm(1000, ps.id));
			Assert.True(ms.dead);
			Assert.Equal(1, ps.kills);
			Assert.Equal(ms.monsterPoints, ps.points);
		}
	}

	[Fact]
	public void ATriggerSwitchReachesTheTriggerWithThePlayersObject()
	{
		using (Battle(out var no, out var ps, out _))
		{
			Assert.True(ps.transform.position.x < 10);
			// No trigger 5 exists, so the player stays put; trigger 2 teleports him to (20, 2).
			no.TriggerSwitch(5, ps.id);
			Assert.True(ps.transform.position.x < 10);

			no.TriggerSwitch(2, ps.id);
			Assert.Equal(20f, ps.transform.position.x);
			Assert.Equal(2f, ps.transform.position.y);
		}
	}
}
