// The start: does the engine's part for a short match on the scene of MatchScene. Two named
// joysticks drive players 1 and 2; players 3 and 4 are on the keyboard. Each line that it prints
// is read from the scripts' fields and the stand-in's scene.
using System;
using UnityEngine;

public static class Program
{
	static SimplePlatformController Player(int i)
	{
		return MatchScene.Find("Player" + i).GetComponent<SimplePlatformController>();
	}

	public static void Main()
	{
		// Two pads give Player1 joystick 1 and Player2 joystick 2; Players 3 and 4 have no pad and
		// use the Alt names.
		MatchScene.Start("Pad A", "Pad B");
		for (int i = 1; i <= 4; i++)
			Console.WriteLine("Player" + i + " jumps with '" + Player(i).jumpButton + "' or '" + Player(i).jumpButtonAlt + "', moves with " + Player(i).moveAxis);

		// Players 1 and 2 join by pad button 0, Player3 by its Alt jump name. Player4 never joins,
		// so return removes it.
		Input.Press("joystick 1 button 0");
		Input.Press("joystick 2 button 0");
		Input.Press("JumpAlt_P3");
		Engine.Step();
		for (int i = 1; i <= 4; i++)
			if (Player(i).lockedPlayer) Console.WriteLine("Player" + i + " joined");

		// KeyCode.Return is read as the lower-case name "return".
		Input.Press("return");
		Engine.Step();
		Console.WriteLine("match started; Player4 " + (MatchScene.Find("Player4") == null ? "removed" : "kept") + ", overlay " + (MatchScene.Find("StartOverlay") == null ? "gone" : "shown"));

		// A reload builds a fresh Player1 object, so Find stops returning this reference once a
		// win reloads the level.
		GameObject level = MatchScene.Find("Player1");
		while (MatchScene.Find("Player1") == level) Round();
		Console.WriteLine("level " + Application.loadedLevelName + " reloaded; scores " + GameMode.Player1Score + " " + GameMode.Player2Score + " " + GameMode.Player3Score + " " + GameMode.Player4Score
			+ "; Player1 is in the new scene: " + (MatchScene.Find("Player1") != null));
	}

	/// <summary>Player1 takes a club, stuns Player2, carries it and throws it into the furnace.</summary>
	static void Round()
	{
		SimplePlatformController p1 = Player(1), p2 = Player(2);
		// New objects, such as a respawned club, get Awake and Start only inside a Step, so one
		// runs before the search.
		Engine.Step();
		// Only a club in pickup state has a trigger collider. If none is lying, Find returns null
		// and the next line throws.
		GameObject club = Engine.scene.Find(g => g.activeSelf && g.CompareTag("Pickup") && g.GetComponent<Collider2D>().isTrigger);
		p1.transform.position = club.transform.position;
		Engine.Touch(p1.gameObject, club);
		Engine.Step();
		Console.WriteLine("Player1 " + (p1.hoLaClava ? "takes a club" : "finds no club"));

		// attackCheck lies 0.8 ahead; at 1.2 to the right, Player2's box spans 0.7 to 1.7 ahead,
		// so the check lands inside it.
		p2.transform.position = p1.transform.position + Vector3.right * 1.2f;
		// Button 2 of joystick 1 is Player1's attack button.
		Input.Press("joystick 1 button 2");
		Engine.Step();
		Engine.Step();
		Console.WriteLine("Player2 " + (p2.tramortito ? "is stunned" : "stands") + ", on layer ominoTramortito: " + (p2.gameObject.layer == LayerMask.NameToLayer("ominoTramortito")));

		Engine.Touch(p1.gameObject, p2.gameObject);
		Engine.Step();
		Console.WriteLine("Player1 " + (p1.hoLomino ? "carries" : "leaves") + " Player2 (shown: " + p2.gameObject.activeSelf + ")");

		// Button 1 of joystick 1 is Player1's launch button.
		Input.Press("joystick 1 button 1");
		Engine.Step();
		Engine.Step();
		GameObject thrown = Engine.scene.Find(g => g.activeSelf && g.GetComponent<OminoLanciato>() != null);
		Console.WriteLine("Player1 throws the body, flying at " + thrown.GetComponent<Rigidbody2D>().velocity.x + ", " + thrown.GetComponent<Rigidbody2D>().velocity.y);

		ScoreManager flames = MatchScene.Find("ScoreManager1").GetComponent<ScoreManager>();
		Animator furnace = MatchScene.Find("Furnace").GetComponent<Animator>();
		Engine.Touch(thrown, furnace.gameObject);
		Engine.Step();
		Console.WriteLine("sacrifice: Player1 scores " + flames.playerScore + ", flames lit " + flames.flame1.enabled + " " + flames.flame2.enabled + " " + flames.flame3.enabled + ", furnace sacrificio " + furnace.GetBool("sacrificio"));
		// A winning sacrifice reloads the level during the Step above, so the old players are gone
		// and the round stops here.
		if (MatchScene.Find("Player1") != p1.gameObject) return;

		// At most 30 frames (0.6 s of Engine.time) are waited for Player2 to reappear.
		for (int i = 0; i < 30 && !p2.gameObject.activeSelf; i++) Engine.Step();
		Console.WriteLine("Player2 respawned at " + p2.transform.position.x + " (spawn " + MatchScene.Find("SpawnPoint2").transform.position.x + "), in play: " + !p2.ignoreInput
			+ ", club at its feet: " + (Engine.scene.Find(g => g.CompareTag("Pickup") && g.activeSelf && g.transform.position.x == p2.transform.position.x) != null));
	}
}
