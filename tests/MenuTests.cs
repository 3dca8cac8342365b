/*
 * Menu screens are driven from Game.Launch through taps and slides and checked by screen text,
 * where brackets mark buttons and angle brackets a slider's value. Settings are checked again
 * after Program.Start restarts, read back from PlayerPrefs and the MenuScript statics.
 */
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void MainMenuShowsTheRankAndPlaysMusic() {
		Game.Launch();
		Assert.Equal("Your rank is 10\n[Play]\n[Preferences]\n[Intructions]\n[Credits]", Game.Screen);
		Assert.Contains("sound: musique 0.9", Game.output.ToString());
		// The rank is read from PlayerPrefs "rank" when the program starts.
		PlayerPrefs.SetInt("rank", 42);
		Program.Start();
		Assert.Contains("Your rank is 42", Game.Screen);
	}

	[Fact]
	public void PreferencesAreSetAndKeptAfterARestart() {
		Game.Launch();
		// Slider 1 set to 20 shows 9 balls, and slider 2 set to 4 shows 5 points.
		Game.Run("tap Preferences", "slide 1 20", "slide 2 4");
		Assert.Contains("Number of balls per round: 9\n<9>\nNumber of points to win: 5\n<5>", Game.Screen);
		// Each tapped toggle flips its label. Music stops the musique sound, and Sound Fx sets
		// soundfx to false.
		Game.Run("slide 1 5", "slide 2 11", "tap Music On", "tap Sound Fx On");
		Assert.Contains("Number of balls per round: 5\n<5>\nNumber of points to win: 11\n<11>\n[Music Off]\n[Sound Fx Off]", Game.Screen);
		Assert.Contains("sound: musique stopped", Game.output.ToString());
		Assert.False(MenuScript.soundfx);
		Game.output.GetStringBuilder().Clear();
		Game.Run("tap Music Off");
		Assert.Contains("sound: musique 0.9", Game.output.ToString());
		Game.Run("tap Music On", "tap Exit");
		Assert.StartsWith("Your rank is 10", Game.Screen);

		// Balls and points are saved when a match starts; the toggles at once.
		Game.Run("tap Play", "tap Play");
		Game.output.GetStringBuilder().Clear();
		// Music stays off after a restart, so no musique line is written.
		Program.Start();
		Assert.DoesNotContain("sound: musique", Game.output.ToString());
		Game.Run("tap Preferences");
		Assert.Contains("<5>\nNumber of points to win: 11\n<11>\n[Music Off]\n[Sound Fx Off]", Game.Screen);
	}

	[Fact]
	public void InstructionsHaveTwoPages() {
		Game.Launch();
		Game.Run("tap Intructions");
		Assert.Contains("slide your finger upward", Game.Screen);
		Game.Run("tap Next");
		Assert.Contains("To apply a lift to the ball", Game.Screen);
		Game.Run("tap Exit");
		Assert.StartsWith("Your rank is 10", Game.Screen);
	}

	[Fact]
	public void CreditsPage() {
		Game.Launch();
		Game.Run("tap Credits");
		Assert.StartsWith("Design & Code\nPaul Durand\n3D Graphics", Game.Screen);
		Game.Run("tap Exit");
		Assert.StartsWith("Your rank is 10", Game.Screen);
	}

	[Fact]
	public void ChallengeStartsTheMatchWithTheChosenSettings() {
		Game.Launch();
		Game.Run("tap Preferences", "slide 1 4", "slide 2 6", "tap Exit", "tap Play");
		// The challenge is offered at rank 20 before the slider moves it to 35.
		Assert.Equal("Challenge iPhone rank: 20\n<20>\n\n[Play]", Game.Screen);
		Game.Run("slide 1 35", "tap Play");
		Assert.Contains("Loading...", Game.output.ToString());
		Assert.Contains("Challenging iPhone rank 35", Game.Screen);
		Assert.Equal(4, PlayerPrefs.GetInt("nballs", 0));
		Assert.Equal(6, PlayerPrefs.GetInt("winscore", 0));
		Assert.Equal(4, CochonetScript.npshoot);
		Assert.Equal(6, CochonetScript.winscore);
		Assert.Equal(35, CochonetScript.level);

		// The match requested an interstitial, shown when the next match loads; the challenge never starts above 100.
		Game.Run("tap Exit");
		// With the rank at 95, the offered challenge is 100.
		MenuScript.rank = 95;
		PlayerPrefs.SetInt("rank", 95);
		Program.Start();
		Game.Run("tap Play");
		Assert.Contains("Challenge iPhone rank: 100", Game.Screen);
		Game.Run("tap Play");
		Assert.Contains("ad: interstitial ca-app-pub-", Game.output.ToString());
	}
}
