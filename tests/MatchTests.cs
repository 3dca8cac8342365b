/*
 * Whole matches run through the Game harness: a test starts a match at a level, places the jack
 * and boules by name, and sets or reads match fields by name. It then steps time until a condition
 * holds and checks the screen text and the "sound:" lines written to Game.output. The throw
 * scripts' step and n counters and the statics on CochonetScript and MenuScript are shared by
 * every test, so each test begins with Game.Match and sets by hand the counters it depends on.
 * Setting CochonetScript.step and mstep to 1 is how the tests make the match apply its rules to
 * the balls as placed.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MatchTests {
	// The jack and balls placed by hand, for the rules that follow a throw.
	static GameObject Jack(float x) {
		GameObject jack = Game.Ball("cochonet", x, 0);
		// The jack's rigidbody is also stored in the match's "cochonet" field, so the rules
		// measure distances from this ball.
		Game.Set("cochonet", jack.rigidbody);
		return jack;
	}

	[Fact]
	public void MatchStartsWithTheChallengeBanner() {
		Game.Match(40);
		Assert.Equal("Player: 0\niPhone: 0\n[Exit]\nChallenging iPhone rank 40", Game.Screen);
		Assert.Contains("sound: mercigale 0.4", Game.output.ToString());
		// After 2 s the banner line is gone while the scores and Exit stay.
		Game.Run("wait 2");
		Assert.Equal("Player: 0\niPhone: 0\n[Exit]", Game.Screen);
	}

	[Fact]
	public void PlayerJackTooShortOrOutsideGoesToTheOtherSide() {
		// The first swipe covers 100 px, from 500 to 400, in 0.2 s and should end "Too short". The
		// second runs 900 px, from 50 to 950, and should go "outside".
		foreach (string swipe in new string[] { "swipe 0.2 320 500 320 400", "swipe 0.2 320 50 320 950" }) {
			Game.Match(40);
			// Setting pturn to true gives the jack throw to the player.
			Game.Set("pturn", true);
			Game.Until(() => Game.Screen.Contains("Player Throws"));
			Game.Run(swipe);
			Game.Until(() => Game.Screen.Contains(swipe.Contains("500 320 400") ? "Too short" : "outside"));
			// After the message the jack throw passes on: pturn is false and the jack's rigidbody
			// is awake again.
			Game.Run("wait 2.1");
			Assert.False((bool)Game.Get("pturn"));
			Assert.False(GameObject.Find("cochonet").rigidbody.IsSleeping());
		}
	}

	[Fact]
	public void TurnsGoToTheSideNotHoldingThePoint() {
		Game.Match(40, 3);
		// Waits until the player's throw script reaches step 2, when the screen should name the
		// side holding the point and the side that throws.
		Game.Until(() => BouleJoueurThrowScript.step == 2);
		Assert.Contains("iPhone leads", Game.Screen);
		Assert.Contains("Player throws", Game.Screen);
	}

	[Fact]
	public void WhoThrowsNext() {
		Game.Match(40);
		Jack(-40);
		// The jack is at x -40, the computer boule 2 away at -42 and the player boule 5 away at
		// -45. findCloser returns the side to throw (1 computer, 2 player), and leader holds the
		// side with the point (0 none, 1 player, 2 computer), so here the computer leads and the
		// player throws.
		GameObject computer = Game.Ball("boule_computer1", -42, 0);
		GameObject player = Game.Ball("boule_joueur1", -45, 0);
		BouleComputerThrowScript.n = 1;
		BouleJoueurThrowScript.n = 1;
		Assert.Equal(2, Game.Call("findCloser"));
		Assert.Equal(2, Game.Get("leader"));
		// On a tie the player leads and the computer throws.
		player.transform.position = new Vector3(-38, -11, 0);
		Assert.Equal(1, Game.Call("findCloser"));
		Assert.Equal(1, Game.Get("leader"));
		// A computer boule counts up to x -65, as a player's does.
		Jack(-60);
		// The computer boule at -64.5 is 4.5 from the jack at -60 and the player's at -54 is 6, so
		// the computer leads and findCloser returns 2 for the player.
		computer.transform.position = new Vector3(-64.5f, -11, 0);
		player.transform.position = new Vector3(-54, -11, 0);
		Assert.Equal(2, Game.Call("findCloser"));
		// With no boule in the lane, the side with more boules left throws, the computer on a tie.
		computer.transform.position = new Vector3(-40, -11, 13);
		player.transform.position = new Vector3(-70, -11, 0);
		Game.Set("pshoot", 2);
		Game.Set("cshoot", 1);
		Assert.Equal(2, Game.Call("findCloser"));
		Assert.Equal(0, Game.Get("leader"));
		// With one boule left on each side, the tie goes to the computer, returned as 1.
		Game.Set("pshoot", 1);
		Assert.Equal(1, Game.Call("findCloser"));
		// A side out of boules lets the other throw the rest.
		Game.Set("cshoot", 0);
		CochonetScript.step = 1;
		CochonetScript.mstep = 1;
		Engine.Frame();
		Assert.Equal(2, BouleJoueurThrowScript.step);
		Assert.Equal(0, Game.Get("pshoot"));
	}

	// Balls by name at x along the lane's centre; the other balls of the last match are gone.
	static void Place(float jack, params object[] balls) {
		Game.Match(40);
		Jack(jack);
		// Arguments alternate name and x. Each x must be a boxed float such as -41f, because
		// unboxing a boxed double to float throws InvalidCastException.
		for (int i = 0; i < balls.Length; i += 2) Game.Ball((string)balls[i], (float)balls[i + 1], 0);
		// The n counters are rebuilt from the names: boule_joueur prefixes count for the player
		// and the rest for the computer, so the counters match the balls just placed.
		BouleJoueurThrowScript.n = 0;
		BouleComputerThrowScript.n = 0;
		for (int i = 0; i < balls.Length; i += 2) {
			if (((string)balls[i]).StartsWith("boule_joueur")) BouleJoueurThrowScript.n++;
			else BouleComputerThrowScript.n++;
		}
		// Both sides are left with no boules to throw.
		Game.Set("pshoot", 0);
		Game.Set("cshoot", 0);
	}

	[Fact]
	public void RoundScoresEachBouleNearerThanTheOtherSidesBest() {
		// Jack at -40: the player boules are 1, 2 and 5 away, computer1 is 3 away and computer2
		// sits on the jack.
		Place(-40, "boule_joueur1", -41f, "boule_joueur2", -42f, "boule_joueur3", -45f, "boule_computer1", -43f, "boule_computer2", -40f);
		// Out of the lane, it does not count.
		GameObject.Find("boule_computer2").transform.position = new Vector3(-40, -11, 12.5f);
		// With computer2 out of the lane the computer's best is 3. The player boules at 1 and 2
		// beat it and the one at 5 does not, giving 2 points.
		CochonetScript.step = 1;
		CochonetScript.mstep = 1;
		Game.Run("wait 0.1");
		Assert.Equal(2, Game.Get("pscore"));
		Assert.Equal(0, Game.Get("cscore"));
		Assert.Equal("Player: 2\niPhone: 0\n[Exit]\nPlayer\nscores 2", Game.Screen);
		// After 2 s the balls are cleared and the other side throws the next jack.
		Game.Run("wait 2.1");
		Assert.Null(GameObject.Find("boule_joueur1"));
		Assert.Equal(0, BouleJoueurThrowScript.n);
		Assert.Contains("Player Throws", Game.Screen);

		// The player's only boule is 2 away. computer1 at 0.5 beats it and computer2 at 5 does
		// not, so newRound gives the computer 1 point and the player none.
		Place(-40, "boule_joueur1", -42f, "boule_computer1", -40.5f, "boule_computer2", -45f);
		Game.Call("newRound");
		Assert.Equal(1, Game.Get("cscore"));
		Assert.Equal(0, Game.Get("pscore"));
	}

	[Fact]
	public void RankMovesOnAWinAndOnALoss() {
		// Each row holds the rank before, the match level, 1 for a player win or 0 for a loss, and
		// the rank expected after. For example, rank 4 beating level 10 becomes 7, and rank 10
		// losing at level 2 becomes 8.
		int[,] cases = { { 4, 10, 1, 7 }, { 10, 5, 1, 11 }, { 10, 2, 0, 8 }, { 10, 8, 0, 10 }, { 10, 12, 0, 9 } };
		for (int i = 0; i < cases.GetLength(0); i++) {
			Game.Match(cases[i, 1]);
			MenuScript.rank = cases[i, 0];
			// With one side at winscore, nextRound is expected to end the match, change the rank
			// and save it under PlayerPrefs "rank".
			Game.Set(cases[i, 2] == 1 ? "pscore" : "cscore", CochonetScript.winscore);
			Game.Call("nextRound");
			Assert.Equal(cases[i, 3], MenuScript.rank);
			Assert.Equal(cases[i, 3], PlayerPrefs.GetInt("rank", 0));
		}
	}

	[Fact]
	public void MatchEndsAtThePointsToWinAndTheMenuShowsTheNewRank() {
		Place(-40, "boule_joueur1", -41f);
		MenuScript.level = 30;
		// One point short, the lone player boule 1 from the jack brings the player to winscore.
		Game.Set("pscore", CochonetScript.winscore - 1);
		CochonetScript.step = 1;
		CochonetScript.mstep = 1;
		Game.Run("wait 2.1");
		Assert.Contains("Player wins\nYour rank is now 20", Game.Screen);
		Game.Run("wait 3");
		Assert.StartsWith("Your rank is 20", Game.Screen);
		// The new rank should survive a restart, read back from PlayerPrefs.
		Program.Start();
		Assert.StartsWith("Your rank is 20", Game.Screen);
	}

	/// <summary>
	/// Returns the average distance from the jack of computer boules over several throws at one
	/// level. Each throw puts the jack back at x -45, sets the computer script to step 1 and waits
	/// until it returns to 0. It then measures the newest boule, destroys it and resets n to 0, so
	/// every throw starts alike.
	/// </summary>
	static float Spread(int level, int throws) {
		Game.Match(level);
		CochonetScript.btgame = true;
		GameObject jack = Game.Ball("cochonet", -45, 0);
		float sum = 0;
		for (int i = 0; i < throws; i++) {
			jack.transform.position = new Vector3(-45, -11, 0);
			BouleComputerThrowScript.step = 1;
			Game.Until(() => BouleComputerThrowScript.step == 0);
			GameObject boule = GameObject.Find("boule_computer" + BouleComputerThrowScript.n);
			sum += Vector3.Distance(boule.transform.position, jack.transform.position);
			Object.Destroy(boule);
			BouleComputerThrowScript.n = 0;
		}
		return sum / throws;
	}

	// The z that the computer's next boule starts from, which is where it aims.
	static float Aim() {
		BouleComputerThrowScript.step = 1;
		Game.Until(() => BouleComputerThrowScript.step == 3);
		float z = GameObject.Find("boule_computer" + BouleComputerThrowScript.n).transform.position.z;
		Game.Until(() => BouleComputerThrowScript.step == 0);
		Object.Destroy(GameObject.Find("boule_computer" + BouleComputerThrowScript.n));
		// n goes back to 1 for the one ball placed before the call, so the next Aim finds its
		// boule the same way.
		BouleComputerThrowScript.n = 1;
		return z;
	}

	[Fact]
	public void ComputerBoulesLandNearTheJackCloserAtAHigherLevel() {
		float low = Spread(10, 10);
		float high = Spread(90, 10);
		// At level 90 the average must beat level 10's and stay under 4. The message shows both
		// averages when it fails.
		Assert.True(high < low && high < 4, "level 10: " + low + ", level 90: " + high);
		Assert.Contains("sound: applausehi 0.7", Game.output.ToString());
		// The aim moves 4 aside only for a ball on its line, on either side of it.
		GameObject.Find("cochonet").transform.position = new Vector3(-45, -11, 0);
		// A computer boule at x -30, z -8 is off the line to the jack at z 0, so the aim stays at
		// 0.
		GameObject far = Game.Ball("boule_computer1", -30, -8);
		BouleComputerThrowScript.n = 1;
		Assert.Equal(0, Aim());
		far.name = "boule_joueur1";
		BouleJoueurThrowScript.n = 1;
		// Renamed, the far ball counts as the player's. The new computer boule at z 0.2 sits on
		// the line and moves the aim to 4.
		Game.Ball("boule_computer1", -30, 0.2f);
		Assert.Equal(4, Aim());
		Object.Destroy(far);
		Object.Destroy(GameObject.Find("boule_computer1"));
		// Sometimes it shoots at a player ball near the jack.
		Game.Ball("boule_joueur1", -43, 0);
		BouleJoueurThrowScript.n = 1;
		for (int i = 0; i < 8; i++) {
			BouleComputerThrowScript.step = 1;
			Game.Until(() => BouleComputerThrowScript.step == 0);
		}
		Assert.Contains("sound: pointeoutire 0.7", Game.output.ToString());
	}

	/// <summary>
	/// Starts a player throw and waits 0.1 s for the prompt. It then replays the swipe, waits until
	/// the script is back at step 0 and returns where the boule stopped, destroying it and clearing
	/// n so each call begins alike.
	/// </summary>
	static Vector3 Throw(string swipe) {
		BouleJoueurThrowScript.step = 1;
		Game.Run("wait 0.1");
		Assert.Contains("Player throws", Game.Screen);
		Game.Run(swipe);
		Game.Until(() => BouleJoueurThrowScript.step == 0);
		GameObject boule = GameObject.Find("boule_joueur" + BouleJoueurThrowScript.n);
		Object.Destroy(boule);
		BouleJoueurThrowScript.n = 0;
		return boule.transform.position;
	}

	[Fact]
	public void PlayerBouleFollowsTheSwipe() {
		Game.Match(40);
		CochonetScript.btgame = true;
		Game.Ball("cochonet", -80, 30);
		// A swipe gives its duration, then its points. The plain one moves 300 px upward in 0.4 s
		// at x 320.
		Vector3 plain = Throw("swipe 0.4 320 100 320 400");
		// A 500 px swipe, like the same 300 px in 0.2 s, must land more than 5 further toward
		// negative x.
		Assert.True(Throw("swipe 0.4 320 100 320 600").x < plain.x - 5);
		Assert.True(Throw("swipe 0.2 320 100 320 400").x < plain.x - 5);
		// Starting 160 px right of 320 should land at z 5, within one decimal place.
		Assert.Equal(5, Throw("swipe 0.4 480 100 480 400").z, 1);
		// A last point bending right to 360 should carry the boule more than 1 further in z than
		// the plain throw.
		Assert.True(Throw("swipe 0.4 320 100 320 400 360 420").z > plain.z + 1);
		BouleJoueurThrowScript.step = 1;
		// 900 px in 0.1 s sends the boule outside.
		Game.Run("wait 0.1", "swipe 0.1 320 50 320 950");
		Game.Until(() => Game.Screen.Contains("outside"));
	}

	[Fact]
	public void LandingRollsAndKnocksFollowTheImpactSpeed() {
		Game.Match(40);
		CochonetScript.btgame = true;
		GameObject a = Game.Ball("boule_computer1", -40, 0);
		GameObject b = Game.Ball("boule_joueur1", -41.1f, 0);
		a.AddComponent("SoundScript");
		b.AddComponent("SoundScript");
		// Raised to y 0 with no speed, a drops and should give the roll sound at 0.6.
		a.transform.position = new Vector3(-40, 0, 0);
		a.rigidbody.velocity = new Vector3(0, 0, 0);
		Game.Run("wait 2");
		Assert.Contains("sound: boulequiroule 0.6", Game.output.ToString());
		// b starts 1.1 behind a and moves toward it at 1.5. The knock sound's volume, parsed from
		// the output, must be below 1.
		b.rigidbody.velocity = new Vector3(1.5f, 0, 0);
		Game.Run("wait 0.5");
		Match knock = Regex.Match(Game.output.ToString(), "sound: entrechoc ([0-9.]+)\n");
		Assert.True(knock.Success && float.Parse(knock.Groups[1].Value) < 1);
		// None with Sound Fx off.
		MenuScript.soundfx = false;
		// The output is cleared so that only sounds made after soundfx goes off are checked.
		Game.output.GetStringBuilder().Clear();
		b.transform.position = new Vector3(-41.1f, 0, 0);
		b.rigidbody.velocity = new Vector3(1.5f, 0, 0);
		Game.Run("wait 2");
		Assert.DoesNotContain("sound:", Game.output.ToString());
	}

	[Fact]
	public void ExitClearsTheBallsAndReturnsToTheMenu() {
		Game.Match(40, 3);
		// Waits until the computer has thrown its first boule. Exit should then zero the count,
		// remove the jack and show the menu.
		Game.Until(() => BouleComputerThrowScript.n == 1);
		Game.Run("tap Exit");
		Assert.Equal(0, BouleComputerThrowScript.n);
		Assert.Null(GameObject.Find("cochonet"));
		Assert.StartsWith("Your rank is 10", Game.Screen);
	}
}
