// Issue 14: a built-in level's key-locked door and the key pick-up before it.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHelpers;

public class LevelItemsTests
{
	static PlayerScript Hero => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	static float[] DoorY => GameObject.FindGameObjectsWithTag("Panel").Select(p => p.GetComponent<PanelScript>()).First(p => p.id == 12)
		.GetComponentsInChildren<CubeScript>().Where(c => c.transform.position.z == 0).Select(c => (float)System.Math.Round(c.transform.position.y, 1)).ToArray();

	static void Put(Game g, float x) { Hero.transform.position = new Vector3(x, 7, 0); g.Wait(0.5f); }
	static void Open(Game g) { g.Touch(937, 56, 937, 56, 0.02f); g.Wait(1); }

	[Fact]
	public void LiftAndGateDoorNeedsTheRedKeyPickedUpBeforeIt()
	{
		using var g = Game.Android();
		g.Wait(0.5f);
		g.OH.singleLevelsDone = 17;
		Application.LoadLevel("MainMenu");
		g.Wait(1);
		ClickAll(g, 2, "Start Game");
		ClickAll(g, 3, "Lift and Gate");
		Assert.Single(Object.FindObjectsOfType<ItemScript>());

		Put(g, 18.5f);
		int log = Engine.Log.Count;
		Open(g);
		Assert.Equal(new[] { "Message: Нужен красный ключ" }, Engine.Log.Skip(log).Where(l => l.StartsWith("Message")));
		Assert.Equal(new float[] { 7, 8, 9, 10, 11 }, DoorY);

		Put(g, 16);
		Assert.Equal(new[] { true, false, false, false }, Hero.keys);
		Assert.Empty(Object.FindObjectsOfType<ItemScript>());
		Put(g, 18.5f);
		log = Engine.Log.Count;
		Open(g);
		Assert.DoesNotContain(Engine.Log.Skip(log), l => l.StartsWith("Message"));
		Assert.All(DoorY, y => Assert.Equal(11, y));
	}
}
