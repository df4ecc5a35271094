// The engine's part: the match scene as the game's scene holds it, built through the engine
// stand-in, and registered as the level that Application.LoadLevel builds again.
using UnityEngine;

public static class MatchScene
{
	/// <summary>
	/// Key under which Build is registered in Application.levels; after a load,
	/// Application.loadedLevelName reads this value.
	/// </summary>
	public const string Level = "Match";
	/// <summary>
	/// Start x for each player: Player i takes spawnX[i - 1], so Player1 stands at -6 and Player4
	/// at 6.
	/// </summary>
	static readonly float[] spawnX = { -6, -2, 2, 6 };

	/// <summary>Registers the level, names the joysticks, loads the scene and runs Awake and Start.</summary>
	public static void Start(params string[] joysticks)
	{
		// Joystick names are set before the load so the scripts read them in their first Awake and
		// Start.
		Application.levels[Level] = Build;
		Input.joystickNames = joysticks;
		// LoadLevel only marks the level pending. The first Step ends by clearing the scene and
		// running Build. The second gives the new objects Awake, Start, one FixedUpdate and one
		// Update.
		Application.LoadLevel(Level);
		Engine.Step();
		Engine.Step();
	}

	public static GameObject Find(string name)
	{
		// Returns the first object in the scene list with that name, active or not, or null when
		// none matches.
		return Engine.scene.Find(g => g.name == name);
	}

	public static void Build()
	{
		// GetAxis and GetButtonDown throw for unregistered names. Build re-adds every input name
		// below, so clearing first keeps only this scene's names.
		Input.settings.Clear();
		AudioListener listener = new GameObject("Camera").AddComponent<AudioListener>();
		// The 40 by 1 box centred at y -0.5 puts the Ground's top at y 0.
		Solid("Ground", 0, -0.5f, "Ground").GetComponent<Collider2D>().size = new Vector2(40, 1);
		GameObject furnace = Solid("Furnace", 0, 4, "Fornace");
		Animator furnaceAnimator = furnace.AddComponent<Animator>();
		furnace.AddComponent<autofalse>();

		// The club and body templates are deactivated, so they never get Awake or frames.
		// Instantiate's copies of them start active.
		GameObject clubPrefab = Club(0, 0);
		clubPrefab.SetActive(false);
		GameObject bodyPrefab = Solid("ThrownBody", 0, 0, "ominoLanciato");
		bodyPrefab.AddComponent<Rigidbody2D>();
		bodyPrefab.AddComponent<OminoLanciato>();
		bodyPrefab.SetActive(false);

		GameMode mode = new GameObject("GameMode").AddComponent<GameMode>();
		mode.tempOverlay = new GameObject("StartOverlay");
		mode.tempOverlay.AddComponent<SpriteRenderer>();
		for (int i = 1; i <= 4; i++)
		{
			GameObject player = Solid("Player" + i, spawnX[i - 1], 0.1f, "Player");
			player.tag = "Player";
			player.AddComponent<Rigidbody2D>();
			player.AddComponent<Animator>();
			// Players start hidden; the Join test expects joining to enable this renderer.
			player.AddComponent<SpriteRenderer>().enabled = false;
			SimplePlatformController controller = player.AddComponent<SimplePlatformController>();
			controller.playerIndex = i;
			controller.moveAxis = "Horizontal_P" + i;
			controller.jumpButtonAlt = "JumpAlt_P" + i;
			controller.moveAxisAlt = "HorizontalAlt_P" + i;
			controller.attackButtonAlt = "AttackAlt_P" + i;
			controller.launchButtonAlt = "LaunchAlt_P" + i;
			// All four Horizontal_P names are registered, so a script that moves a player onto
			// another pad's axis, such as Player2 on Horizontal_P3, still reads a set-up name.
			Input.settings.UnionWith(new[] { controller.moveAxis, controller.jumpButtonAlt, controller.moveAxisAlt, controller.attackButtonAlt, controller.launchButtonAlt });
			// With the player at y 0.1, the three ground checks sit at world y -0.5, inside the
			// Ground box, which spans y -1 to 0.
			controller.groundCheck = Child(player, "groundCheck", -0.3f, -0.6f).transform;
			controller.groundCheck1 = Child(player, "groundCheck1", 0, -0.6f).transform;
			controller.groundCheck2 = Child(player, "groundCheck2", 0.3f, -0.6f).transform;
			controller.attackCheck = Child(player, "attackCheck", 0.8f, 0).transform;
			controller.playerpointer = Child(player, "Pointer", 0, 1).AddComponent<SpriteRenderer>();
			controller.playerpointer.enabled = false;
			controller.prefabClava = clubPrefab;
			controller.prefabOmino = bodyPrefab;
			controller.animatorFornace = furnaceAnimator;
			controller.audioSource = listener;
			// Each public AudioClip field gets a clip named after the field, so a played sound
			// prints as, for example, "sound jumpSound".
			foreach (var field in typeof(SimplePlatformController).GetFields())
				if (field.FieldType == typeof(AudioClip)) field.SetValue(controller, new AudioClip { name = field.Name });

			GameObject spawn = new GameObject("SpawnPoint" + i);
			// The spawn point sits where the player starts, so a respawn returns it to spawnX.
			spawn.transform.position = player.transform.position;
			spawn.AddComponent<SpawnPlayer>();
			ScoreManager score = new GameObject("ScoreManager" + i).AddComponent<ScoreManager>();
			score.flame1 = Child(score.gameObject, "flame1", -1, 0).AddComponent<SpriteRenderer>();
			score.flame2 = Child(score.gameObject, "flame2", 0, 0).AddComponent<SpriteRenderer>();
			score.flame3 = Child(score.gameObject, "flame3", 1, 0).AddComponent<SpriteRenderer>();
			score.flame1.enabled = score.flame2.enabled = score.flame3.enabled = false;
			// GameMode must have public fields with these exact names; otherwise GetField returns
			// null and SetValue throws.
			typeof(GameMode).GetField("Player" + i + "init").SetValue(mode, player);
			typeof(GameMode).GetField("SpawnPoint" + i + "init").SetValue(mode, spawn);
			typeof(GameMode).GetField("p" + i + "SC").SetValue(mode, score.gameObject);
		}

		// The only active club at the start; tests and the example find it by its Pickup tag.
		Club(-4, 0.1f);
		GameObject platform = Solid("FallingPlatform", -8, 3, "Ground");
		// Kinematic at first; the FallingPlatform test expects PlatformFall to clear this flag
		// some frames after a touch.
		platform.AddComponent<Rigidbody2D>().isKinematic = true;
		platform.AddComponent<PlatformFall>();
		Solid("TeleportFloor", 10, -3, "Default").AddComponent<TeleportBehaviour>();
		Solid("Powerup", 4, 2, "Default").AddComponent<Powerup>();
		// The JoystickListing test expects this to print "Joystick1 = Pad A" and so on at start.
		new GameObject("JoystickLogger").AddComponent<debugcontrollers>();
	}

	static GameObject Solid(string name, float x, float y, string layer)
	{
		GameObject solid = new GameObject(name);
		solid.layer = LayerMask.NameToLayer(layer);
		solid.transform.position = new Vector3(x, y, 0);
		solid.AddComponent<BoxCollider2D>();
		return solid;
	}

	static GameObject Child(GameObject parent, string name, float x, float y)
	{
		GameObject child = new GameObject(name);
		// The parent is set before localPosition, so the offset is taken relative to the parent,
		// scaled by its localScale.
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(x, y, 0);
		return child;
	}

	static GameObject Club(float x, float y)
	{
		GameObject club = new GameObject("Club");
		club.tag = "Pickup";
		club.transform.position = new Vector3(x, y, 0);
		club.AddComponent<Rigidbody2D>();
		club.AddComponent<PolygonCollider2D>().size = new Vector2(0.6f, 0.2f);
		club.AddComponent<clubController>();
		return club;
	}
}
