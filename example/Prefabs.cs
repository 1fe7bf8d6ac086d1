// The prefabs the scripts instantiate, with the components and children they look up; blank art.
using System;
using UnityEngine;

namespace Host;

class Prefabs
{
	/// <summary>
	/// Unity's built-in Ignore Raycast layer is 2. Solid cubes stay on layer 0, while pick-ups,
	/// triggers, switches and ragdolls go on IgnoreRaycast.
	/// </summary>
	public const int PlayerLayer = 10, MonsterLayer = 9, EditorLayer = 8, IgnoreRaycast = 2;
	/// <summary>
	/// Bone chains are slash-separated child names under the figure root. Hand extends Spine2, so
	/// both chains share the same parent objects when Path builds them.
	/// </summary>
	const string Spine2 = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2";
	const string Hand = Spine2 + "/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand";
	/// <summary>
	/// The chains end at the head tip, the right hand and both feet. Figure walks every entry
	/// through Path, so the shared Pelvis and Spine objects are created once and reused by the
	/// later chains.
	/// </summary>
	static readonly string[] Bones = {
		Spine2 + "/Bip001 Neck/Bip001 Head/Bip001 HeadNub", Hand,
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot" };
	// Slots 0-9: axe, staff, pistol, doubleShotgun, rifle, twoMachinegun, machinegun, minigun, sniper, crossbow
	static readonly float[] ShotDistance = { 1.5f, 1.5f, 100, 30, 200, 100, 100, 100, 1000, 300 };

	/// <summary>
	/// Build sets these fields. Fill reads Sound and Monster0-2 from them, so Build must run first.
	/// </summary>
	public GameObject Player, NetworkObjects, Sound, Cloud, Salut, Monster0, Monster1, Monster2;

	/// <summary>
	/// Each call makes a new material, so no two prefabs share one.
	/// </summary>
	public static Material Mat() => new Material(Shader.Find("Diffuse"));

	static GameObject New(string name, int layer = 0)
	{
		var g = Engine.NewPrefab(name);
		g.layer = layer;
		return g;
	}

	// Parented before any component is added, so nothing in a prefab wakes up.
	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		// Copying the parent's layer keeps a whole figure, including its bones and labels, on the
		// figure's layer.
		g.layer = parent.layer;
		return g;
	}

	/// <summary>
	/// Transform.Find looks up one direct child per segment here, and a missing segment is created
	/// with Child. Calling Path again on the same path therefore returns the existing object. For
	/// example, after the head chain is built, the Hand chain finds Bip001 through Spine2 and only
	/// creates the clavicle down to the hand.
	/// </summary>
	static GameObject Path(GameObject root, string path)
	{
		var at = root;
		foreach (var part in path.Split('/'))
		{
			var t = at.transform.Find(part);
			at = t != null ? t.gameObject : Child(at, part);
		}
		return at;
	}

	static GameObject Look(GameObject g)
	{
		// Every visible prefab gets a Renderer with its own fresh Diffuse material, which Bullet
		// later tints through GetComponent.
		g.AddComponent<Renderer>().material = Mat();
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 size, bool trigger, Vector3 center = default)
	{
		var b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.center = center;
		b.isTrigger = trigger;
		return b;
	}

	static void Controller(GameObject g, float height, float radius)
	{
		var c = g.AddComponent<CharacterController>();
		c.height = height;
		c.radius = radius;
		// The center sits at half the height so the capsule rests on the object's origin: height 2
		// gives center y 1, spanning y 0 to 2.
		c.center = new Vector3(0, height / 2, 0);
	}

	// A figure with the bones CharChangeSkin and the ragdoll copy look up, and a blank mesh.
	static GameObject Figure(string name, int layer)
	{
		// The bones are built before the Mesh child, which sits one unit above the root.
		var g = New(name, layer);
		foreach (var b in Bones) Path(g, b);
		Look(Child(g, "Mesh", 0, 1, 0));
		return g;
	}

	static GameObject Text(GameObject g, bool flyUp)
	{
		g.AddComponent<TextMesh>();
		Look(g);
		// flyUp is false for the labels that ride on the player and true for the loose points text
		// that Fill makes.
		g.AddComponent<PointTextScript>().flyUp = flyUp;
		return g;
	}

	static GameObject Dying(GameObject g, float seconds)
	{
		g.AddComponent<AutoDestroyScript>().timeToDestroy = seconds;
		return g;
	}

	static GameObject Cube(string name, bool solid, bool trigger)
	{
		// A solid cube keeps layer 0 and gets a non-trigger box. Other cubes go on IgnoreRaycast
		// and get a trigger box only when asked, so CubeBackground has no collider at all.
		var g = Look(New(name, solid ? 0 : IgnoreRaycast));
		if (solid || trigger) Box(g, Vector3.one, trigger);
		g.AddComponent<CubeScript>();
		return g;
	}

	static GameObject[] Models(string name, int n, int from = 0)
	{
		var res = new GameObject[n];
		// Slots below from stay null: Models("Helmet", 5, 1) fills res[1] to res[4] and leaves
		// res[0] empty.
		for (int i = from; i < n; i++) res[i] = Look(New(name + i));
		return res;
	}

	public static Prefabs Build()
	{
		// Sound is built first because the player, the monsters and the bullets all take it. Each
		// ragdoll is built before the figure that holds it.
		var p = new Prefabs();
		p.Sound = Dying(New("Sound"), 2);
		p.Sound.AddComponent<AudioSource>();
		p.Cloud = Look(New("Cloud"));
		p.Salut = Dying(Look(New("Salut")), 2);

		// Player ragdolls remove themselves after 5 seconds, monster ragdolls after 3.
		var ragdoll = Dying(Figure("MineCraftMan2Ragdoll", IgnoreRaycast), 5);
		ragdoll.AddComponent<Rigidbody>();
		ragdoll.AddComponent<CharChangeSkin>();
		p.Player = PlayerPrefab(ragdoll, p.Sound);

		var no = New("NetworkObjectsGO");
		no.tag = "NetworkObjects";
		no.AddComponent<PhotonView>();
		no.AddComponent<NetworkObjectsScript>();
		p.NetworkObjects = no;

		var monsterRagdoll = Dying(Figure("MonsterRagdoll", IgnoreRaycast), 3);
		monsterRagdoll.AddComponent<Rigidbody>();
		monsterRagdoll.AddComponent<CharChangeSkin>();
		monsterRagdoll.AddComponent<RobotDieScript>();
		// One shot prefab with range 100 serves every monster, but only the Flyer gets it; the
		// other two pass null.
		var monsterShot = Bullet("MonsterShot", 100, false, p.Sound);
		p.Monster0 = Monster("Zombie", 0, 0, monsterRagdoll, null, p.Sound);
		p.Monster1 = Monster("Flyer", 1, 1, monsterRagdoll, monsterShot, p.Sound);
		p.Monster2 = Monster("Darter", 2, 2, monsterRagdoll, null, p.Sound);

		// Only these two prefabs are registered by name. Every other prefab reaches the scripts
		// through a field.
		Engine.RegisterPrefab("MineCraftMan2", p.Player);
		Engine.RegisterPrefab("NetworkObjectsGO", p.NetworkObjects);
		return p;
	}

	static GameObject PlayerPrefab(GameObject ragdoll, GameObject sound)
	{
		var g = Figure("MineCraftMan2", PlayerLayer);
		g.tag = "Player";
		// Figure already created the hand chain, so Path returns that hand rather than making a
		// second one.
		var hand = Path(g, Hand);
		hand.transform.localPosition = new Vector3(0, 1.3f, 0.3f); // inside his own box, so a blow reaches a monster pressed against him
		var weapon = Child(hand, "Weapon");
		weapon.AddComponent<WeaponChangeScript>();
		// ShootPoint hangs under Weapon, which hangs under the hand, so both follow the hand.
		var shootPoint = Child(weapon, "ShootPoint");
		var points = Text(Child(g, "PointsText", 0, 2.6f, 0), false);
		var chat = Text(Child(g, "ChatMessage", 0, 3.2f, 0), false);
		g.AddComponent<PhotonView>();
		Controller(g, 2, 0.4f);
		g.AddComponent<Animation>();
		g.AddComponent<AudioSource>();
		g.AddComponent<CharChangeSkin>();
		var ps = g.AddComponent<PlayerScript>();
		ps.weapon = weapon;
		ps.rightHand = hand;
		ps.shootPoint = shootPoint;
		ps.pointsTextGO = points;
		ps.chatMessageGO = chat;
		ps.ragdoll = ragdoll;
		ps.teleportSound = sound;
		return g;
	}

	static GameObject Monster(string name, int typeMonster, int monsterType, GameObject ragdoll, GameObject shot, GameObject sound)
	{
		var g = Figure(name, MonsterLayer);
		g.tag = "Monster";
		Controller(g, 2, 0.4f);
		g.AddComponent<Animation>();
		g.AddComponent<CharChangeSkin>();
		var m = g.AddComponent<MonsterScript>();
		m.typeMonster = typeMonster;
		m.monsterType = monsterType;
		// Stats grow with typeMonster: 0 gives 10 points and 60 health, 1 gives 15 and 80, and 2
		// gives 20 and 100.
		m.monsterPoints = 10 + 5 * typeMonster;
		m.speed = 3;
		m.jumpSpeed = 8;
		m.initHealth = 60 + 20 * typeMonster;
		m.damage = 10;
		m.hitDamage = 10;
		m.hitDist = 1.5f;
		m.shotDeltaTime = 1.5f;
		m.hitDeltaTime = 1;
		m.runAnimation = "run";
		m.idleAnimation = "idle";
		m.hitAnimation = "attack";
		m.shootAnimation = "attack";
		m.hurtedAnimation = "";
		m.ragdoll = ragdoll;
		m.deadSound = m.hitSound = m.awakeSound = sound;
		// Only monsterType 0 gets three skins. The others get an empty array, never null.
		m.zombiSkins = monsterType == 0 ? new[] { Mat(), Mat(), Mat() } : new Material[0];
		m.shootGO = shot;
		// The shoot point sits 1.2 up and 0.6 forward of the monster's root.
		m.shootPoint = Child(g, "ShootPoint", 0, 1.2f, 0.6f).transform;
		return g;
	}

	static GameObject Bullet(string name, float distance, bool shotgun, GameObject sound)
	{
		// The bullet lives 1 second, and its trace and sparkles half a second each.
		var g = Dying(New(name), 1);
		var trace = Dying(Look(New(name + "Trace")), 0.5f);
		trace.GetComponent<Renderer>().material.SetColor("_TintColor", Color.white);
		trace.AddComponent<LineRenderer>();
		trace.AddComponent<BulletTraceScript>();
		var sparkles = Dying(Look(New(name + "Sparkles")), 0.5f);
		// Both bullet scripts receive the same four values; only the script type differs.
		if (shotgun)
		{
			var b = g.AddComponent<ShotgunBulletScript>();
			b.distance = distance; b.sound = sound; b.sparkles = sparkles; b.bulletTrace = trace;
		}
		else
		{
			var b = g.AddComponent<BulletScript>();
			b.distance = distance; b.sound = sound; b.sparkles = sparkles; b.bulletTrace = trace;
		}
		return g;
	}

	// OH's prefab fields, in the arrays it declared.
	public void Fill(ObjectsHolderScript oh)
	{
		// This uses Sound and Monster0-2, so Build must already have run. The triggersGO, bullets,
		// weapon and item arrays are written in place, so ObjectsHolderScript must have allocated
		// them, and the weapon arrays need at least ten slots.
		var hero = Figure("MenuHero", 0);
		hero.AddComponent<CharChangeSkin>();
		hero.AddComponent<Animation>();
		oh.myHero = hero;
		// The floating points text rises and removes itself after 1.5 seconds.
		oh.pointsText = Dying(Text(New("PointsText"), true), 1.5f);
		oh.wallCube = Cube("WallCube", true, false);
		oh.cubeBackground = Cube("CubeBackground", false, false);
		oh.cubeNoCollider = Cube("CubeNoCollider", false, true);
		oh.waterCube = Cube("WaterCube", false, true);
		oh.ledderCube = Cube("LedderCube", false, true);
		oh.liftTrigger = Cube("LiftTrigger", false, true);
		oh.liftTrigger.GetComponent<BoxCollider>().size = new Vector3(1, 1, 3); // PanelScript puts it at z 1: deep enough to reach z 0
		oh.cubeEditor = Look(New("CubeEditor", EditorLayer));
		oh.cubeArrow = Look(New("CubeArrow", EditorLayer));

		var panel = New("Panel");
		var ps = panel.AddComponent<PanelScript>();
		ps.doorOpenSound = ps.doorCloseSound = Sound;
		oh.panelGO = panel;
		oh.respawnGO = New("Respawn");
		// Map art: an animated torch and a UFO (panelView 3), a wall switch (panelView 4).
		var torch = Look(New("Torch"));
		torch.AddComponent<AnimatedTextureScript>().frames = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		var ufo = Look(New("UFO"));
		ufo.AddComponent<UFOrotate>();
		foreach (var a in new[] { torch, ufo }) a.AddComponent<AnimObjectScript>();
		oh.animatedTexObj = new[] { torch, ufo };
		var sw = Look(New("Switch", IgnoreRaycast));
		Box(sw, Vector3.one, true);
		var ts = sw.AddComponent<TextureSwicth>();
		ts.onSound = ts.offSound = Sound;
		oh.switchGO = new[] { sw };
		oh.respawnGO.AddComponent<PlayerRespawnScript>();
		var trigger = Look(New("Trigger", IgnoreRaycast));
		// The trigger box is 1 wide, 2 high and 2 deep.
		Box(trigger, new Vector3(1, 2, 2), true);
		trigger.AddComponent<TriggerScript>();
		for (int i = 0; i < oh.triggersGO.Length; i++) oh.triggersGO[i] = trigger;
		oh.monstersGO = new[] { Monster0, Monster1, Monster2 };
		// A pick-up (key, fuel, anti-acid, anti-lava): a trigger box the hero walks into.
		var item = Look(New("Item", IgnoreRaycast));
		Box(item, Vector3.one, true);
		item.AddComponent<ItemScript>();
		oh.itemGO = item;

		// Bullet i takes range ShotDistance[i]; only slot 3 becomes a shotgun bullet.
		for (int i = 0; i < oh.bullets.Length; i++) oh.bullets[i] = Bullet("Bullet" + i, ShotDistance[i], i == 3, Sound);
		Array.Copy(Models("WeaponModelI_", 10), oh.weaponsGO1, 10);
		Array.Copy(Models("WeaponModelII_", 10), oh.weaponsGO2, 10);
		Array.Copy(Models("WeaponModelIII_", 10), oh.weaponsGO3, 10);
		// Models starts at 1 here, so slot 0 of each item array stays null.
		Array.Copy(Models("Helmet", oh.itemsHeadGO.Length, 1), oh.itemsHeadGO, oh.itemsHeadGO.Length);
		Array.Copy(Models("Armour", oh.itemsBodyGO.Length, 1), oh.itemsBodyGO, oh.itemsBodyGO.Length);
		Array.Copy(Models("Boot", oh.itemsLegsGO.Length, 1), oh.itemsLegsGO, oh.itemsLegsGO.Length);
	}
}
