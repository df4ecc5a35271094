/*
 * Runs the game's scripts on the scene that MatchScene builds and checks what they do, one
 * behaviour per test. Each test resets the static scores and axes, loads the scene, then presses
 * names, calls Engine.Touch or sets script fields directly. It then steps frames and reads script
 * fields, layers and Engine.scene. Engine, Input and Application keep static state shared by every
 * test, so the assembly attribute runs tests one at a time. A previous test's scene lives on until
 * MatchScene.Start's load clears it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the game does, on the example's scene, driven frame by frame.</summary>
public class GameTests
{
	/// <summary>
	/// Find gives null for a player removed when the match starts, so calling P on one throws
	/// NullReferenceException.
	/// </summary>
	static SimplePlatformController P(int i) { return MatchScene.Find("Player" + i).GetComponent<SimplePlatformController>(); }
	static GameObject Furnace { get { return MatchScene.Find("Furnace"); } }
	static int Layer(string name) { return LayerMask.NameToLayer(name); }
	/// <summary>
	/// Returns the first active object on that layer, or null. Layer numbers are handed out by
	/// NameToLayer in first-asked order, so compare by name, never by a fixed number.
	/// </summary>
	static GameObject OnLayer(string layer) { return Engine.scene.Find(g => g.activeSelf && g.layer == Layer(layer)); }
	/// <summary>
	/// The club prefab is inactive, so this finds the club lying at x -4 or any instantiated club,
	/// whichever comes first in the scene list.
	/// </summary>
	static GameObject LyingClub() { return Engine.scene.Find(g => g.activeSelf && g.CompareTag("Pickup")); }
	static GameObject Thrown() { return Engine.scene.Find(g => g.activeSelf && g.GetComponent<OminoLanciato>() != null); }
	static void Steps(int count) { for (int i = 0; i < count; i++) Engine.Step(); }
	/// <summary>
	/// Step clears pressed names, so a press counts for exactly one frame; the extra steps let the
	/// scripts finish reacting.
	/// </summary>
	static void Press(string name, int steps = 2) { Input.Press(name); Steps(steps); }

	static void Start(params string[] pads)
	{
		// Scores are static on GameMode and axes are static on Input, so both would carry over
		// from an earlier test without this reset.
		GameMode.Player1Score = GameMode.Player2Score = GameMode.Player3Score = GameMode.Player4Score = 0;
		Input.axes.Clear();
		MatchScene.Start(pads);
	}

	/// <summary>Pads for players 1 and 2, keys for 3 and 4; all four join and the match starts.</summary>
	static void Play()
	{
		Start("Pad A", "Pad B");
		// Every player joins through its JumpAlt name, which is registered for all four players
		// whether or not a pad drives them.
		for (int i = 1; i <= 4; i++) Input.Press("JumpAlt_P" + i);
		Engine.Step();
		Press("return", 1);
	}

	/// <summary>
	/// Captures Console output from the action. The finally restores the real writer even when an
	/// assertion inside throws, so later tests still print.
	/// </summary>
	static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	static void Carry(int carrier, int body)
	{
		// The body is stunned by setting the field, skipping a fight; the Step lets the scripts
		// act on the stun before the touch.
		P(body).tramortito = true;
		Engine.Step();
		Engine.Touch(P(carrier).gameObject, P(body).gameObject);
	}

	[Fact]
	public void JoystickSetup_TheNthNamedPadDrivesPlayerN()
	{
		// The empty name is skipped: the second named pad, at list position 3, drives Player2 as
		// joystick 3. Only two names are non-empty, so Player3 gets an empty jumpButton.
		Start("Pad A", "", "Pad B");
		Assert.Equal("joystick 1 button 0", P(1).jumpButton);
		Assert.Equal("joystick 3 button 2", P(2).attackButton);
		Assert.Equal("joystick 3 button 1", P(2).launchButton);
		Assert.Equal("Horizontal_P3", P(2).moveAxis);
		Assert.Equal("", P(3).jumpButton);
	}

	[Fact]
	public void JoystickListing_LogsEachPadAtStart()
	{
		string log = Output(() => Start("Pad A", "Pad B"));
		Assert.Contains("Joystick1 = Pad A", log);
		Assert.Contains("Joystick2 = Pad B", log);
	}

	[Fact]
	public void Join_ByPadKeyOrAltButton()
	{
		Start("Pad A");
		// Both presses land in the same frame because Press with 1 steps only once after the
		// second.
		Input.Press("joystick 1 button 0");
		Press("JumpAlt_P3", 1);
		Assert.True(P(1).lockedPlayer && P(1).GetComponent<SpriteRenderer>().enabled && P(1).playerpointer.enabled);
		Assert.True(P(3).lockedPlayer && P(3).GetComponent<SpriteRenderer>().enabled);
		Assert.False(P(2).lockedPlayer || P(2).GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void Start_ReturnGivesInputToJoinedPlayersAndRemovesTheRest()
	{
		Start("Pad A");
		Press("JumpAlt_P2", 1);
		Press("return", 1);
		Assert.False(P(2).ignoreInput);
		// Player1 has a pad but never joined, so return removes it along with Player4.
		Assert.Null(MatchScene.Find("Player1"));
		Assert.Null(MatchScene.Find("Player4"));
		Assert.Null(MatchScene.Find("StartOverlay"));
	}

	[Fact]
	public void Move_AxisPushesUpToMaxSpeedAndFlips()
	{
		Play();
		// Held at -1 for 10 frames, the velocity must end clamped at exactly -maxSpeed. Facing
		// left mirrors attackCheck to 0.8 behind the position on x.
		Input.axes["Horizontal_P1"] = -1;
		Steps(10);
		Assert.Equal(-P(1).maxSpeed, P(1).GetComponent<Rigidbody2D>().velocity.x);
		Assert.False(P(1).facingRight);
		Assert.True(P(1).playerpointer.flipX);
		Assert.Equal(P(1).transform.position.x - 0.8f, P(1).attackCheck.position.x, 3);
	}

	[Fact]
	public void Jump_OnlyFromTheGround()
	{
		Play();
		string sound = Output(() => Press("joystick 1 button 0"));
		Assert.True(P(1).GetComponent<Rigidbody2D>().velocity.y > 0);
		Assert.Contains("sound jumpSound", sound);
		// At y 5 the ground checks sit at y 4.4, far above the Ground's top at 0, so the jump
		// press gives no upward velocity.
		P(2).transform.position = new Vector3(-2, 5, 0);
		Press("joystick 2 button 0");
		Assert.Equal(0, P(2).GetComponent<Rigidbody2D>().velocity.y);
	}

	[Fact]
	public void KeyboardPlayer_PlaysByItsAltNames()
	{
		Play();
		Input.axes["HorizontalAlt_P3"] = 1;
		Press("JumpAlt_P3");
		Rigidbody2D body = P(3).GetComponent<Rigidbody2D>();
		Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
		// The club is granted by field, not by pickup, to test the launch alone.
		P(3).hoLaClava = true;
		Press("LaunchAlt_P3");
		Assert.NotNull(OnLayer("clavaLanciata"));
	}

	[Fact]
	public void ClubPickup_RefusedWhileHoldingStunnedOrCarrying()
	{
		Play();
		GameObject club = LyingClub();
		P(1).hoLaClava = true;
		P(2).tramortito = true;
		P(3).hoLomino = true;
		// Each of the three refused players touches the same club before one Step; the club must
		// stay in the scene.
		for (int i = 1; i <= 3; i++) Engine.Touch(P(i).gameObject, club);
		Engine.Step();
		Assert.False(P(2).hoLaClava || P(3).hoLaClava);
		Assert.Contains(club, Engine.scene);
		Engine.Touch(P(4).gameObject, club);
		Engine.Step();
		Assert.True(P(4).hoLaClava);
		Assert.DoesNotContain(club, Engine.scene);
	}

	[Fact]
	public void Attack_WithAClubStunsThePlayerInFrontAndEnds()
	{
		Play();
		P(1).hoLaClava = true;
		// attackCheck sits 0.8 ahead, inside Player2's 1-wide box, which spans 0.7 to 1.7 ahead of
		// Player1.
		P(2).transform.position = P(1).transform.position + Vector3.right * 1.2f;
		Press("joystick 1 button 2", 3);
		Assert.True(P(2).tramortito);
		Assert.False(P(1).tramortito || P(1).attack);
		Press("AttackAlt_P3", 3);
		Assert.False(P(3).attack);
	}

	[Fact]
	public void Stun_DropsTheClubAndWearsOff()
	{
		Play();
		P(1).hoLaClava = true;
		P(1).tramortito = true;
		// 400 frames are 8 s of Engine.time at 0.02 s each and the stun still holds; 110 more
		// frames, to 10.2 s, must end it.
		Steps(400);
		Assert.False(P(1).hoLaClava);
		Assert.NotNull(OnLayer("clavaFerma"));
		Assert.Equal(Layer("ominoTramortito"), P(1).gameObject.layer);
		Steps(110);
		Assert.False(P(1).tramortito);
		Assert.Equal(Layer("Player"), P(1).gameObject.layer);
	}

	[Fact]
	public void ClubThrow_StunsWhomItHits_EmptyHandsThrowNothing()
	{
		Play();
		int objects = Engine.scene.Count;
		// Player2 holds no club, so the launch must add no object to the scene.
		Press("joystick 2 button 1");
		Assert.Equal(objects, Engine.scene.Count);
		P(1).hoLaClava = true;
		Press("joystick 1 button 1");
		GameObject club = OnLayer("clavaLanciata");
		Assert.False(P(1).hoLaClava);
		Assert.True(club.GetComponent<Rigidbody2D>().velocity.x > 0);
		// OnTriggerEnter2D or OnCollisionEnter2D runs inside Touch, so no Step is needed before
		// the check.
		Engine.Touch(club, P(3).gameObject);
		Assert.True(P(3).tramortito);
	}

	[Fact]
	public void BodyPickup_HidesTheBodyDropsTheClubAndIgnoresASecond()
	{
		Play();
		P(1).hoLaClava = true;
		P(3).tramortito = true;
		// Player3 is stunned first so the later touch can check that a carrier takes no second
		// body.
		Carry(1, 2);
		Assert.True(P(1).hoLomino);
		Assert.False(P(1).hoLaClava || P(2).gameObject.activeSelf);
		Engine.Step();
		Assert.NotNull(OnLayer("clavaFerma"));
		Engine.Touch(P(1).gameObject, P(3).gameObject);
		Assert.True(P(3).gameObject.activeSelf);
	}

	[Fact]
	public void BodyThrow_StunsWhomItHitsAndTheBodyComesBackWhereItStops()
	{
		Play();
		Carry(1, 2);
		P(3).hoLaClava = true;
		Press("joystick 1 button 1");
		GameObject thrown = Thrown();
		Engine.Touch(thrown, P(3).gameObject);
		Assert.True(P(3).tramortito);
		Assert.False(P(3).hoLaClava);
		thrown.transform.position = new Vector3(1, 2, 0);
		// A slow velocity of 0.5 at x 1 and one Step are expected to end the flight, bring Player2
		// back at x 1 and remove the thrown body.
		thrown.GetComponent<Rigidbody2D>().velocity = new Vector2(0.5f, 0);
		Engine.Step();
		Assert.True(P(2).gameObject.activeSelf);
		Assert.Equal(1, P(2).transform.position.x);
		Assert.DoesNotContain(thrown, Engine.scene);
	}

	[Fact]
	public void Sacrifice_ScoresForTheThrowerAndRespawnsTheBody()
	{
		Play();
		Carry(1, 2);
		Press("joystick 1 button 1");
		// Thrown is read before the Step, while the thrown body is still in the scene.
		Engine.Touch(Thrown(), Furnace);
		Engine.Step();
		Assert.Equal(1, GameMode.Player1Score);
		Assert.True(MatchScene.Find("ScoreManager1").GetComponent<ScoreManager>().flame1.enabled);
		Assert.True(Furnace.GetComponent<Animator>().GetBool("sacrificio"));
		Assert.Same(P(2).gameObject, MatchScene.Find("SpawnPoint2").GetComponent<SpawnPlayer>().MyPlayer);
		Assert.Null(Thrown());
	}

	[Fact]
	public void FurnaceDeath_DropsTheClubAndRespawnsThePlayerAndItsBody()
	{
		Play();
		P(3).hoLaClava = true;
		Engine.Touch(P(3).gameObject, Furnace);
		// Touching the furnace hides the player and drops the club at once, with no Step in
		// between.
		Assert.False(P(3).gameObject.activeSelf || P(3).hoLaClava);
		Engine.Step();
		Assert.NotNull(OnLayer("clavaFerma"));
		SimplePlatformController carrier = P(1), body = P(2);
		Carry(1, 2);
		Engine.Touch(carrier.gameObject, Furnace);
		// 30 frames are 0.6 s of Engine.time, enough for both carrier and carried body to respawn.
		Steps(30);
		Assert.Equal(MatchScene.Find("SpawnPoint1").transform.position.x, carrier.transform.position.x);
		Assert.Equal(MatchScene.Find("SpawnPoint2").transform.position.x, body.transform.position.x);
		Assert.True(body.gameObject.activeSelf && P(3).gameObject.activeSelf);
	}

	[Fact]
	public void Respawn_AfterSpawntimeInPlayWithAFreshClub()
	{
		Play();
		SimplePlatformController player = P(4);
		player.transform.position = new Vector3(0, 3, 0);
		Engine.Touch(player.gameObject, Furnace);
		// Still hidden after 20 frames (0.4 s) but back after 30 (0.6 s), so respawn falls between
		// the two.
		Steps(20);
		Assert.False(player.gameObject.activeSelf);
		Steps(10);
		Vector3 spawn = MatchScene.Find("SpawnPoint4").transform.position;
		Assert.True(player.gameObject.activeSelf && !player.ignoreInput);
		Assert.Equal(spawn.x, player.transform.position.x);
		Assert.Contains(Engine.scene, g => g.activeSelf && g.CompareTag("Pickup") && g.transform.position.x == spawn.x);
	}

	[Fact]
	public void Flames_OneAPoint()
	{
		Play();
		GameMode.IncreasePlayerScore(P(3).gameObject);
		GameMode.IncreasePlayerScore(P(3).gameObject);
		Engine.Step();
		ScoreManager score = MatchScene.Find("ScoreManager3").GetComponent<ScoreManager>();
		Assert.True(score.flame1.enabled && score.flame2.enabled);
		Assert.False(score.flame3.enabled);
	}

	[Fact]
	public void OtherObjects_ScoreNothingAndRespawnAtSpawnPoint1()
	{
		Play();
		GameObject other = MatchScene.Find("Powerup");
		GameMode.IncreasePlayerScore(other);
		Assert.Equal(0, GameMode.Player1Score + GameMode.Player2Score + GameMode.Player3Score + GameMode.Player4Score);
		GameMode.RespawnPlayer(other);
		Assert.Same(other, MatchScene.Find("SpawnPoint1").GetComponent<SpawnPlayer>().MyPlayer);
	}

	[Fact]
	public void MatchEnd_ThreePointsReloadTheLevelWithScoresAtZero()
	{
		Play();
		GameObject winner = P(4).gameObject;
		// Three points for Player4 and one for Player2 in the same frame; the reload runs at the
		// end of the Step. It zeroes both scores and builds a new Player4 object.
		for (int i = 0; i < 3; i++) GameMode.IncreasePlayerScore(winner);
		GameMode.IncreasePlayerScore(P(2).gameObject);
		Engine.Step();
		Assert.Equal(0, GameMode.Player4Score + GameMode.Player2Score);
		Assert.DoesNotContain(winner, Engine.scene);
		Assert.NotNull(MatchScene.Find("Player4"));
	}

	[Fact]
	public void ClubStates_SettleOnTheGroundSwitchAndBurn()
	{
		Play();
		GameObject club = LyingClub();
		clubController states = club.GetComponent<clubController>();
		Rigidbody2D body = club.GetComponent<Rigidbody2D>();
		Collider2D box = club.GetComponent<Collider2D>();
		Assert.True(club.layer == Layer("clavaPickup") && body.isKinematic && box.isTrigger);
		states.SetFerma();
		Assert.True(club.layer == Layer("clavaFerma") && !body.isKinematic && !box.isTrigger);
		states.SetLanciata();
		body.velocity = new Vector2(3, 0);
		Engine.Step();
		Assert.True(club.layer == Layer("clavaLanciata") && !body.isKinematic && !box.isTrigger);
		// Stopped at rest above the ground, a thrown club must turn back into a pickup on the next
		// frame.
		club.transform.position = new Vector3(0, 2, 0);
		body.velocity = new Vector2(0, 0);
		Engine.Step();
		Assert.True(club.layer == Layer("clavaPickup") && !body.isKinematic);
		states.SetPickup();
		Assert.True(body.isKinematic && box.isTrigger);
		states.SetLanciata();
		Engine.Touch(club, Furnace);
		Engine.Step();
		Assert.DoesNotContain(club, Engine.scene);
	}

	[Fact]
	public void FallingPlatform_TurnsDynamicAfterFallDelay()
	{
		Play();
		Rigidbody2D platform = MatchScene.Find("FallingPlatform").GetComponent<Rigidbody2D>();
		Engine.Touch(P(1).gameObject, platform.gameObject);
		// 45 frames (0.9 s) after the touch the platform is still kinematic; by 55 (1.1 s) it has
		// turned dynamic.
		Steps(45);
		Assert.True(platform.isKinematic);
		Steps(10);
		Assert.False(platform.isKinematic);
	}

	[Fact]
	public void Teleport_MovesWhatTouchesIt12Up()
	{
		Play();
		float y = P(1).transform.position.y;
		Engine.Touch(P(1).gameObject, MatchScene.Find("TeleportFloor"));
		Assert.Equal(y + 12, P(1).transform.position.y);
	}

	[Fact]
	public void FurnaceReset_AnimationEventClearsSacrificio()
	{
		Play();
		Animator furnace = Furnace.GetComponent<Animator>();
		furnace.SetBool("sacrificio", true);
		// The furnace's autofalse component is expected to receive this message and clear the
		// flag.
		Furnace.SendMessage("rimettiAFalse");
		Assert.False(furnace.GetBool("sacrificio"));
	}

	[Fact]
	public void Powerup_ATouchRemovesIt()
	{
		Play();
		GameObject powerup = MatchScene.Find("Powerup");
		Engine.Touch(P(1).gameObject, powerup);
		// Destroy only removes an object at the end of a Step, so the check waits one frame.
		Engine.Step();
		Assert.DoesNotContain(powerup, Engine.scene);
	}
}
