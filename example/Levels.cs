/*
 * Builds every shared prefab once in Register, then hands the engine four level builders that
 * create a scene's objects when it loads. Register must run before any level loads, because the
 * builders and helpers read the static prefab fields it fills. Effects come first because Shot and
 * the other factories read deathFX. The five plain pick-ups come before the crate because a
 * crate's content is read from them. Objects made inside a builder become that level's objects;
 * Hub marks the player, menu, clock, camera and cursor to outlive later loads.
 */
using UnityEngine;

/// <summary>The game's four levels in build order, each built from the scripts of src/ as the
/// engine's scenes would hold them; art is blank: named, sized, empty textures.</summary>
public static class Levels
{
	/// <summary>
	/// Prefab templates shared by Register and the level builders; they stay null until Register
	/// runs.
	/// </summary>
	static GameObject deathFX, spawnFX, sensorFX, lvlUp, turboPrefab, shieldPrefab, minePrefab, bombPrefab;
	static GameObject enemyShot, enemyStrike, starShot, crystalShot, childPrefab, smallCrystal, cratePrefab;
	static GameObject plasmaDrop, maceDrop;
	static GameObject[] weapons, pickups;
	/// <summary>
	/// One clip serves as both the birth and the impact sound of every projectile.
	/// </summary>
	static AudioClip sound = new AudioClip("sound");

	/// <summary>Makes the prefabs and registers splash, hub, test2 and test3.</summary>
	public static void Register()
	{
		// Made before any Shot, since Shot copies deathFX into birthFX and impactFX. Only DeathFX
		// and LevelUpFX get the Destroy component; SpawnFX and SensorFX do not.
		deathFX = Effect("DeathFX", true);
		spawnFX = Effect("SpawnFX", false);
		sensorFX = Effect("SensorFX", false);
		lvlUp = Effect("LevelUpFX", true);
		// Made before the weapons because Shot_Plasma passes it as its area-of-effect projectile,
		// with AoE 3.
		GameObject area = Shot("AreaDamage", 3, 1, 0, 1, true, 0, null);
		// The array position is the weapon number: Hub copies slot i into PlayerStatus.weapons[i],
		// and MakeWeapon uses 2 for plasma and 4 for mace, which are Shot_Plasma and Strike_Mace
		// here. Reordering would change what those drops give.
		weapons = new[] {
			Shot("Shot_Blaster", 2, 1, 3, 3, false, 0, null),
			Shot("Shot_Laser", 3, 1, 5, 4, false, 0, null),
			Shot("Shot_Plasma", 4, 2, 3, 4, false, 3, area),
			Shot("Strike_Blade", 3, 1, 0, 1, true, 0, null),
			Shot("Strike_Mace", 5, 2, 0, 1, true, 0, null),
			Shot("Strike_Lance", 7, 3, 0, 1, true, 0, null) };
		enemyShot = Shot("Shot_Enemy", 2, 2, 1, 3, false, 0, null);
		enemyStrike = Shot("Strike_Enemy", 2, 1, 0, 1, true, 0, null);
		// An enemy strikes on its own hex: its reach covers the six around it.
		enemyStrike.GetComponent<Collider>().radius = 12;
		starShot = Shot("Shot_Star", 1, 2, 1, 2, false, 0, null);
		crystalShot = Shot("Shot_Crystal", 2, 1, 1, 10, false, 0, null);

		turboPrefab = new GameObject("Turbo");
		turboPrefab.AddComponent<turbo>();
		shieldPrefab = new GameObject("Shield");
		Shield shield = shieldPrefab.AddComponent<Shield>();
		shield.maxEnergy = 4;
		// Pressing the shield sets this projectile off; a collapsing shield shows deathFX.
		shield.explosion = Shot("Shot_Shield", 1, 1, 2, 3, false, 0, null).transform;
		shield.collapseFX = deathFX.transform;
		shieldPrefab.AddComponent<Collider>().radius = 7;
		// One blast prefab is shared by the mine and the bomb, so changing it changes both.
		GameObject blast = Shot("Blast", 5, 1, 1, 1, false, 0, null);
		minePrefab = Explosive("Mine", false, blast);
		bombPrefab = Explosive("Bomb", true, blast);

		// These must exist before any crate is made, since a crate's content reads pickups[0] to
		// pickups[4]. Index i matches kinds[i], so Shield is 0 and Health is 4.
		pickups = new GameObject[5];
		string[] kinds = { "Shield", "Mine", "Bomb", "Turbo", "Health" };
		for (int i = 0; i < 5; i++)
			pickups[i] = MakePickUp("PickUp_" + kinds[i], false, i);
		cratePrefab = MakePickUp("Crate", true, 0);
		plasmaDrop = MakeWeapon("Weapon_Plasma", 2, false);
		maceDrop = MakeWeapon("Weapon_Mace", 4, true);

		// The spawner in Test2 brings copies of this child. It starts with 3 health, melee and
		// ranStart false.
		childPrefab = Unit("Enemy_Child", "Enemy");
		Enemy child = EnemyParts(childPrefab, 3, false);
		child.melee = true;
		// The big crystal in Test2 spawns copies of this small crystal. It fires the same
		// crystalShot.
		smallCrystal = Unit("Enemy_Crystal_Small", "Enemy");
		Crystal small = smallCrystal.AddComponent<Crystal>();
		small.maxHealth = 3;
		small.small = true;
		small.projectile = crystalShot.transform;
		small.deathFX = deathFX.transform;

		// Levels are registered in build order, so splash is 0, hub 1, test2 2 and test3 3. The
		// menu tests expect test2 at index 2.
		Engine.AddLevel("splash", Splash);
		Engine.AddLevel("hub", Hub);
		Engine.AddLevel("test2", Test2);
		Engine.AddLevel("test3", Test3);
	}

	/// <summary>World position of the hex (q, r), as the scripts map it.</summary>
	public static Vector3 Hex(float q, float r)
	{
		// Axial (q, r) to world x/z on the y = 0 plane, scaled by statics.r. For example, Hex(1,
		// 0) is (statics.r, 0, 0), and Hex(0, 1) is (statics.g·statics.r, 0, statics.b·statics.r).
		// Fractional q and r are accepted as they are.
		return new Vector3((q + statics.g * r) * statics.r, 0, statics.b * r * statics.r);
	}

	static Texture2D Art(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	/// <summary>
	/// The textures are named name0 up to name(count-1); for example, hud_weapon gives hud_weapon0
	/// to hud_weapon5.
	/// </summary>
	static Texture[] Art(string name, int count, int width, int height)
	{
		Texture[] all = new Texture[count];
		for (int i = 0; i < count; i++)
			all[i] = Art(name + i, width, height);
		return all;
	}

	static GameObject Place(string name, string tag, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// The child starts at the parent's position and gets a Renderer, so it can be drawn or
	/// recoloured, as EndPoint_Mesh is.
	/// </summary>
	static GameObject Child(GameObject parent, string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent.transform;
		go.transform.position = parent.transform.position;
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>
	/// Only short-lived effects get Destroy.
	/// </summary>
	static GameObject Effect(string name, bool shortLived)
	{
		GameObject fx = new GameObject(name);
		if (shortLived)
			fx.AddComponent<Destroy>();
		return fx;
	}

	/// <summary>
	/// Every shot is tagged Projectile and gets a collider of radius 2. Melee strikes pass speed 0
	/// and life 1. A null aoeShot converts to false, so AoEProj stays null and there is no
	/// secondary projectile.
	/// </summary>
	static GameObject Shot(string name, int damage, int rateOfFire, int speed, int life, bool melee, int aoe, GameObject aoeShot)
	{
		GameObject go = new GameObject(name);
		go.tag = "Projectile";
		Projectile p = go.AddComponent<Projectile>();
		p.damage = damage;
		p.rateOfFire = rateOfFire;
		p.projSpeed = speed;
		p.life = life;
		p.melee = melee;
		p.AoE = aoe;
		p.AoEProj = aoeShot ? aoeShot.transform : null;
		p.birthFX = deathFX.transform;
		p.impactFX = deathFX.transform;
		p.birthSFX = sound;
		p.impactSFX = sound;
		go.AddComponent<Collider>().radius = 2;
		return go;
	}

	/// <summary>
	/// Mine and bomb differ only in timed. Both get the same timings of 3 and 2 and a collider of
	/// radius 12.
	/// </summary>
	static GameObject Explosive(string name, bool timed, GameObject blast)
	{
		GameObject go = new GameObject(name);
		Bomb b = go.AddComponent<Bomb>();
		b.timed = timed;
		b.timeToExpl = 3;
		b.timeBetExpl = 2;
		b.explosion = blast.transform;
		go.AddComponent<Collider>().radius = 12;
		return go;
	}

	/// <summary>Made while a level is built, this is a level object; otherwise a prefab.</summary>
	static GameObject MakePickUp(string name, bool crate, int index)
	{
		GameObject go = new GameObject(name);
		PickUp p = go.AddComponent<PickUp>();
		p.crate = crate;
		p.index = index;
		p.health = 2;
		// Only a crate gets content: the five plain pick-up prefabs in kinds order. A plain
		// pick-up gets an empty array, never null.
		p.content = crate ? new[] { pickups[0].transform, pickups[1].transform, pickups[2].transform, pickups[3].transform, pickups[4].transform } : new Transform[0];
		p.deathFX = deathFX.transform;
		go.AddComponent<Collider>().radius = 4;
		go.AddComponent<AudioSource>();
		return go;
	}

	/// <summary>
	/// weapon is an index into the player's weapon slots, matching the weapons array built in
	/// Register.
	/// </summary>
	static GameObject MakeWeapon(string name, int weapon, bool melee)
	{
		GameObject go = new GameObject(name);
		PickUpWeapon w = go.AddComponent<PickUpWeapon>();
		w.weapon = weapon;
		w.melee = melee;
		go.AddComponent<Collider>().radius = 4;
		return go;
	}

	/// <summary>An object that can be hit: collider, sound source and a Marker child showing damage.</summary>
	static GameObject Unit(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.AddComponent<Collider>().radius = 5;
		go.AddComponent<AudioSource>();
		Child(go, "Marker", "Marker");
		return go;
	}

	/// <summary>
	/// Gives the enemy the shared ranged and melee projectiles and effects. The walk and idle clips
	/// are the ones it can play.
	/// </summary>
	static Enemy EnemyParts(GameObject go, int health, bool ranStart)
	{
		Enemy e = go.AddComponent<Enemy>();
		e.maxHealth = health;
		e.ranStart = ranStart;
		e.projectile = enemyShot.transform;
		e.meleeAttk = enemyStrike.transform;
		e.deathFX = deathFX.transform;
		e.spawnFX = spawnFX.transform;
		Animation a = go.AddComponent<Animation>();
		a.AddClip("walk");
		a.AddClip("idle");
		return e;
	}

	static Enemy PlaceEnemy(string name, Vector3 position, int health)
	{
		GameObject go = Unit(name, "Enemy");
		go.transform.position = position;
		return EnemyParts(go, health, false);
	}

	/// <summary>
	/// DontDestroyOnLoad keeps the splash object alive after the next level loads.
	/// </summary>
	static void Splash()
	{
		GameObject go = new GameObject("SplashScreen");
		SplashScreen s = go.AddComponent<SplashScreen>();
		s.logo = Art("logo", 256, 256);
		s.title = Art("title", 512, 128);
		s.background = Art("background", 1024, 768);
		go.AddComponent<DontDestroyOnLoad>();
	}

	/// <summary>
	/// Every object here except AutoLoad gets DontDestroyOnLoad. That is why LevelTests finds the
	/// same Player object after test3 loads.
	/// </summary>
	static void Hub()
	{
		GameObject player = Place("Player", "Player", Hex(0, 0));
		Player p = player.AddComponent<Player>();
		p.deathFX = deathFX.transform;
		p.spawnFX = spawnFX.transform;
		p.shield = shieldPrefab.transform;
		p.mine = minePrefab.transform;
		p.bomb = bombPrefab.transform;
		p.turbo = turboPrefab.transform;
		PlayerStatus s = player.AddComponent<PlayerStatus>();
		s.lvlUp = lvlUp.transform;
		// Copies the six weapon prefabs in slot order, so slot i holds weapons[i].
		for (int i = 0; i < 6; i++)
			s.weapons[i] = weapons[i].transform;
		s.GUIMain = Art("hud_main", 400, 160);
		s.GUISide = Art("hud_side", 80, 360);
		s.GUILives = Art("hud_life", 32, 32);
		s.GUIWeapon = Art("hud_weapon", 6, 64, 64);
		s.GUIRank = Art("hud_rank", 10, 48, 48);
		s.GUIEnergy = Art("hud_energy", 24, 20);
		s.GUIEXP = Art("hud_exp", 120, 12);
		s.GUIPick = Art("hud_pick", 4, 64, 64);
		s.GUITurn = Art("hud_turn", 160, 48);
		player.AddComponent<PlayerAnimation>();
		Animation a = player.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "walk_F", "walk_FL", "walk_FR", "walk_BL", "walk_BR", "walk_B", "fire", "sword_attk", "mace_attk", "lance_attk" })
			a.AddClip(clip);
		player.AddComponent<AudioSource>();
		player.AddComponent<Collider>().radius = 5;
		player.AddComponent<DontDestroyOnLoad>();
		// One child for the body and one for each weapon, in the weapons array order.
		foreach (string part in new[] { "Character", "Blaster", "Laser", "Plasma", "Blade", "Mace", "Lance" })
			Child(player, part, "Untagged");
		// Only this Marker child gets the Marker component.
		Child(player, "Marker", "Marker").AddComponent<Marker>();

		GameObject menu = Place("MainMenu", "MainMenu", Hex(0, 0));
		MainMenu m = menu.AddComponent<MainMenu>();
		m.GUIBlack = Art("menu_black", 1024, 768);
		m.GUIMM = Art("menu_screen", 8, 512, 384);
		m.gStyle = new GUIStyle();
		m.gStyleC = new GUIStyle();
		menu.AddComponent<DontDestroyOnLoad>();

		GameObject clock = Place("statics", "Untagged", Hex(0, 0));
		clock.AddComponent<statics>();
		clock.AddComponent<DontDestroyOnLoad>();

		// The camera sits at (8, 15, 0) from the player at Hex(0, 0). LevelTests checks that
		// CameraControl keeps this offset as the player walks.
		GameObject camera = Place("Main Camera", "MainCamera", new Vector3(8, 15, 0));
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraControl>().target = player.transform;
		camera.AddComponent<DontDestroyOnLoad>();

		GameObject cursor = Place("Cursor", "Untagged", Hex(0, 0));
		cursor.AddComponent<custCursor>().myCursor = Art("cursor", 32, 32);
		cursor.AddComponent<DontDestroyOnLoad>();

		Place("AutoLoad", "Untagged", Hex(0, 0)).AddComponent<AutoLoad>();
	}

	static EndPoint PlaceEndPoint(Vector3 position, string nextLevel)
	{
		GameObject go = Place("EndPoint", "Untagged", position);
		EndPoint e = go.AddComponent<EndPoint>();
		e.deathFX = deathFX.transform;
		e.nextLevel = nextLevel;
		go.AddComponent<Collider>().radius = 5;
		// Two materials, because LevelTests reads materials[1] to see the end point open.
		Child(go, "EndPoint_Mesh", "Untagged").renderer.materials = new[] { new Material(), new Material() };
		Child(go, "Barrier", "Untagged");
		return e;
	}

	static void Test2()
	{
		Place("SpawnPoint", "Respawn", Hex(0, 0)).AddComponent<SpawnPoint>();
		Place("Boundary", "Untagged", Hex(0, 0)).AddComponent<Boundary>();
		// The exits chain the test levels: test2 leads to test3, and test3 leads back to test2.
		PlaceEndPoint(Hex(4, -4), "test3");

		// Seven enemy units are placed in this level: ranged, melee, flying, stationary, star,
		// crystal and sensor. EnemyTests expects EndPoint.enemyNmbr to be 7 after the level
		// starts.
		PlaceEnemy("Enemy_Ranged", Hex(7, 0), 4).ranged = true;
		Enemy melee = PlaceEnemy("Enemy_Melee", Hex(-7, 3), 6);
		melee.melee = true;
		melee.spawner = true;
		melee.maxChild = 2;
		melee.child = childPrefab.transform;
		Enemy flying = PlaceEnemy("Enemy_Flying", Hex(3, 6), 4);
		flying.flying = true;
		flying.ranged = true;
		Enemy fixedEnemy = PlaceEnemy("Enemy_Stationary", Hex(-5, -2), 4);
		fixedEnemy.stationary = true;
		fixedEnemy.ranged = true;

		GameObject star = Unit("Enemy_Star", "Enemy");
		star.transform.position = Hex(-3, 8);
		Star st = star.AddComponent<Star>();
		st.drop = plasmaDrop.transform;
		st.meleeAttk = starShot.transform;
		st.deathFX = deathFX.transform;

		GameObject crystal = Unit("Enemy_Crystal", "Enemy");
		crystal.transform.position = Hex(9, -9);
		Crystal c = crystal.AddComponent<Crystal>();
		c.spawner = true;
		c.child = smallCrystal.transform;
		c.spawnFX = spawnFX.transform;
		c.projectile = crystalShot.transform;
		c.deathFX = deathFX.transform;
		c.drop = maceDrop.transform;

		GameObject sensor = Unit("Enemy_Sensor", "Enemy");
		sensor.transform.position = Hex(0, -7);
		Sensor se = sensor.AddComponent<Sensor>();
		se.deathFX = deathFX.transform;
		se.sensorFX = sensorFX.transform;

		// Without isDestructible set, this building stays, while the one at (0, 3) has 4 health
		// and can be shot down.
		GameObject solid = Unit("Building", "Untagged");
		solid.transform.position = Hex(-1, 0);
		solid.AddComponent<Buildings>().deathFX = deathFX.transform;
		GameObject ruin = Unit("Building_Destructible", "Untagged");
		ruin.transform.position = Hex(0, 3);
		Buildings b = ruin.AddComponent<Buildings>();
		b.isDestructible = true;
		b.health = 4;
		b.deathFX = deathFX.transform;

		// Made while a level is built, so these are level objects, not prefabs. The crate here has
		// index 3.
		MakePickUp("Crate", true, 3).transform.position = Hex(3, 0);
		MakePickUp("PickUp", false, 0).transform.position = Hex(0, 1);
		MakeWeapon("Weapon", 1, false).transform.position = Hex(-1, 1);
		// Spawns copies of the crate prefab, with waitSpawn 2 and pickup 4; ranIndex is set.
		GameObject pickSpawn = Place("SpawnPoint_Pick", "Untagged", Hex(1, -1));
		SpawnPoint_Pick sp = pickSpawn.AddComponent<SpawnPoint_Pick>();
		sp.child = cratePrefab.transform;
		sp.spawnFX = spawnFX.transform;
		sp.deathFX = deathFX.transform;
		sp.waitSpawn = 2;
		sp.pickup = 4;
		sp.ranIndex = true;

		GameObject box = Place("MessageBox", "Untagged", Hex(0, -1));
		MessageBox mb = box.AddComponent<MessageBox>();
		mb.content = new[] { new TextAsset("Welcome to the grid."), new TextAsset("Clear the enemies to open the exit.") };
		mb.textbox = Art("textbox", 800, 240);
		mb.portrait = Art("portrait", 160, 160);
		mb.gStyle = new GUIStyle { fontSize = 20 };
		box.AddComponent<Collider>().radius = 5;
	}

	static void Test3()
	{
		Place("SpawnPoint", "Respawn", Hex(0, 0)).AddComponent<SpawnPoint>();
		// A boundary of radius 6, in place of the default ring test2 uses.
		Place("Boundary", "Untagged", Hex(0, 0)).AddComponent<Boundary>().radius = 6;
		// Three platforms at (1, 0), (2, 0) and (3, 0), leading from the spawn hex to the end
		// point at (4, 0).
		for (int q = 1; q <= 3; q++)
		{
			GameObject tile = Place("Platform", "Untagged", Hex(q, 0));
			tile.AddComponent<Platform>();
			tile.AddComponent<Collider>().radius = 5;
		}
		PlaceEnemy("Enemy", Hex(2, 3), 2).melee = true;
		PlaceEndPoint(Hex(4, 0), "test2");
	}
}
