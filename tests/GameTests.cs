/*
 * Tests drive a simulated game scene through text commands and check the status line each command
 * returns, the values stored in PlayerPrefs, and the console output. The constructor clears stored
 * preferences and launches a fresh scene, so every test starts from a first launch. `Do` plays
 * commands and returns the last status. `Fly` repeats frames until a condition holds, `Hit`
 * crashes the player into the border, and `Under` and `Blocks` walk the level's transform tree.
 * Parallel runs are off because the console writer, PlayerPrefs, the current culture and
 * singletons such as `ResizebleBorder2D.instance` are process-wide.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene from a first launch with cleared PlayerPrefs.
/// </summary>
public class GameTests {
	private Scene scene;
	/// <summary>
	/// Collects everything the game writes to the console, so tests can search it for login, ads
	/// and leaderboard messages.
	/// </summary>
	private StringWriter log = new StringWriter();

	public GameTests() {
		// Redirects the whole process's console output, which is one reason tests must not run in
		// parallel.
		Console.SetOut(log);
		// Clearing PlayerPrefs makes the first launch seed the bone total, which is 20 in
		// `FirstLaunchSeedsBonesSignsInAndScalesTheBorder`.
		PlayerPrefs.DeleteAll();
		Launch();
	}

	/// <summary>
	/// Calling this again keeps PlayerPrefs, so it stands in for restarting the app with saved
	/// settings.
	/// </summary>
	void Launch() {
		scene = new Scene();
		// One frame lets startup run before any test looks at the status.
		scene.Do("wait");
	}

	/// <summary>
	/// Returns null when given no commands.
	/// </summary>
	string Do(params string[] commands) {
		string status = null;
		foreach (string command in commands) {
			status = scene.Do(command);
		}
		return status;
	}

	/// <summary>
	/// Runs frames until the condition holds; when steering, taps whenever the push carries the player
	/// away from the middle.
	/// </summary>
	string Fly(Func<bool> until, bool steer = true) {
		// The cap of 900 frames ends a flight whose condition is never met; callers then check the
		// result themselves.
		for (int i = 0; i < 900 && !until(); i++) {
			// Predicts x from the current velocity. In `TapsInFlightFlipTheDirectionAndThePush` a
			// scale of -1 pushes right, so a predicted x of 1.0 with scale -1 differs in sign and
			// triggers a tap.
			float x = scene.player.transform.position.x + 0.2f * scene.player.rigidbody2D.velocity.x;
			Do(steer && (x > 0) != (scene.player.transform.localScale.x > 0) ? "tap" : "wait");
		}
		return scene.Status();
	}

	/// <summary>
	/// Launches, or goes on from a revive, and lets the push carry the player into the border.
	/// </summary>
	string Hit() {
		// After a revive the start screen is hidden, so only the first call presses play and
		// launches.
		if (scene.gui.startScreen.activeSelf) {
			Do("play", "tap");
		}
		// Waits first for the collider to come on (it is off before a launch or during a revive),
		// then for it to go off on the crash. Steering is off, so the push runs into the border.
		Fly(() => scene.player.collider2D.enabled, false);
		Fly(() => !scene.player.collider2D.enabled, false);
		// 0.4 seconds lets the revive popup or the end of the round show in the status.
		return Do("wait 0.4");
	}

	static IEnumerable<Transform> Under(Transform parent) {
		// Pre-order walk: each child comes before its descendants. Children A (holding A1) and B
		// yield A, A1, B.
		return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).SelectMany(c => Under(c).Prepend(c));
	}

	Transform[] Blocks() {
		// Keeps tree order, so `zone0` comes first when it is still present.
		return Under(scene.level.transform).Where(t => t.GetComponent<BgBlock>() != null).ToArray();
	}

	[Fact]
	public void FirstLaunchSeedsBonesSignsInAndScalesTheBorder() {
		// The trailing space in expected fragments stops "bones=20" from also matching a longer
		// number.
		Assert.Contains("screens=start bones=20 ", Do("wait"));
		Assert.Contains("Got Login Response: True", log.ToString());
		Assert.Equal(0.75f, ResizebleBorder2D.instance.transform.localScale.x);
		PlayerPrefs.SetInt("TotalBones", 5);
		Launch();
		// A stored total of 5 is read back instead of being seeded again.
		Assert.Contains("bones=5 ", Do("wait"));
	}

	[Fact]
	public void PlayShowsTheReadyScreen() {
		Assert.Contains("screens=ready score=0 x=0.00 anim=start_idle speed=0 ", Do("play"));
		Assert.EndsWith("mainMusic=on copter=off", Do("wait"));
	}

	[Fact]
	public void FirstTapLaunchesAndTheTopTenthIsIgnored() {
		// A tap in the top tenth of the screen is ignored, so even a second later the player is
		// still idle.
		Assert.Contains("anim=start_idle", Do("play", "tap 0.95", "wait 1"));
		Assert.Contains("screens=ready score=0 x=0.00 anim=start ", Do("tap"));
		Assert.Contains("anim=start speed=0.5 ", Do("wait 0.6"));
		Assert.Contains("screens=game score=0 ", scene.Status());
		Assert.EndsWith("copter=on", Do("wait 0.5"));
		Assert.True(scene.player.transform.position.x < -0.1f);
		Assert.Contains("ads: banner hidden", log.ToString());
		Do("tap 0.95");
		// A top-tenth tap in flight does not flip the player either.
		Assert.Equal(1, scene.player.transform.localScale.x);
	}

	[Fact]
	public void TapsInFlightFlipTheDirectionAndThePush() {
		Do("play", "tap", "wait 1");
		float velocity = scene.player.rigidbody2D.velocity.x;
		Do("tap", "wait 0.2");
		Assert.Equal(-1, scene.player.transform.localScale.x);
		Assert.True(scene.player.rigidbody2D.velocity.x > velocity + 0.5f);
	}

	[Fact]
	public void TheLevelScrollsAsAChainOfBlocksUnderParallaxLayers() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting uses a comma as its decimal separator, so the layout must not depend
		// on culture-sensitive number handling.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Do("play", "tap", "wait 0.6");
		Fly(() => Blocks().Length == 2);
		Transform[] blocks = Blocks();
		Assert.Equal(2, blocks.Length);
		// Each new block starts at the height of the previous block's `widthPoint`, which chains
		// the blocks together.
		Assert.Equal(blocks[0].GetComponent<BgBlock>().widthPoint.position.y, blocks[1].position.y, 3);
		Assert.True(scene.level.paralax[1].position.y < 0);
		// Layer 0 has moved twice as far down as layer 1.
		Assert.Equal(2 * scene.level.paralax[1].position.y, scene.level.paralax[0].position.y, 3);
		CultureInfo.CurrentCulture = culture;
	}

	[Fact]
	public void BlocksDropOffBelowTheScreenButZone0IsKept() {
		// Starts scrolling with no player in flight, so 12 seconds of scrolling pushes blocks far
		// below the screen.
		scene.level.StartPlay();
		Do("wait 12");
		Transform[] blocks = Blocks();
		Assert.Equal(scene.level.zone0.transform, blocks[0]);
		Assert.True(blocks[0].position.y + 14 < -6.7f);
		Assert.All(blocks.Skip(1), b => Assert.True(b.position.y + 14 >= -6.7f));
	}

	[Fact]
	public void ParallaxLayersWrapToTheTop() {
		// Just above -6.7, so the first frames cross the limit and the layer reappears at 6.7.
		scene.level.paralax[0].position = new Vector3(0, -6.69f);
		scene.level.StartPlay();
		Do("wait 0.1");
		Assert.Equal(6.7f, scene.level.paralax[0].position.y, 1);
	}

	[Fact]
	public void ABoneScoresAndAPalmShakes() {
		Do("play", "tap", "wait 0.6");
		Assert.Contains("score=1 ", Fly(() => scene.game.score == 1));
		Assert.True(SoundsController.instance.score.isPlaying);
		Transform block = Blocks().Last();
		// The palm is the fourth child, which is why index 3 is read next.
		Assert.Equal("widthPoint,bone,bone,palma,wall,fx", string.Join(",", Enumerable.Range(0, block.childCount).Select(i => block.GetChild(i).name)));
		Animator palm = block.GetChild(3).GetComponent<Animator>();
		Fly(() => palm.state == "shake");
		Assert.Equal("shake", palm.state);
		Assert.Equal(2, scene.game.score);
	}

	[Fact]
	public void AWallEndsTheFlight() {
		Do("play", "tap", "wait 0.6");
		Fly(() => !scene.player.collider2D.enabled);
		// Three bones were collected before the wall, and the total stays at 20 until a revive is
		// paid for.
		Assert.Contains("screens=game,popup score=3 price=1 total=20 ", Do("wait 0.4"));
		Assert.Contains(Under(scene.level.transform), t => t.name == "wall" && t.GetComponent<Animator>()?.state == "shake");
	}

	[Fact]
	public void ARevivePaysAndTheRoundGoesOn() {
		Assert.Contains("screens=game,popup score=0 price=1 total=20 ", Hit());
		Assert.True(scene.player.transform.position.x < -2);
		// Saving deducts the price of 1 and stores the total of 19.
		Assert.Contains("total=19 ", Do("save"));
		// A revive puts the player back at x 0 in the idle state; speed rises to 0.5 later.
		Assert.Contains("screens=game,popup score=0 price=1 total=19 x=0.00 anim=idle speed=0 ", Do("wait 0.6"));
		Assert.Contains("anim=idle speed=0.5 ", Do("wait 0.8"));
		Assert.Contains("screens=game score=0 ", scene.Status());
		Assert.Equal(19, PlayerPrefs.GetInt("TotalBones"));
	}

	[Fact]
	public void RevivePricesRiseBy5() {
		// Three revives in one round cost 1, 6 and 11. The fourth crash offers none, and 20 - 1 -
		// 6 - 11 leaves the 2 bones shown.
		foreach (int price in new[] { 1, 6, 11 }) {
			Assert.Contains("popup score=0 price=" + price + " ", Hit());
			Do("save", "wait 1.5");
		}
		Assert.DoesNotContain("popup", Hit());
		Assert.Contains("screens=over overScore=0 best=0 overBones=2 ", Do("wait 5"));
	}

	[Fact]
	public void AnUnusedReviveEndsTheRoundAfter2Seconds() {
		Hit();
		Do("wait 1.5");
		Assert.True(scene.popup.collider2D.enabled);
		// By 1.7 seconds the popup is gone, so saving only logs a message and the total stays 20.
		Do("wait 0.2", "save");
		Assert.Contains("the revive popup is not on screen", log.ToString());
		Assert.Contains("screens=over overScore=0 best=0 overBones=20 ", Do("wait 5"));
	}

	[Fact]
	public void WithoutMoreBonesThanThePriceTheRoundEndsAndIsBanked() {
		// A total equal to the price of 1 is not enough for a revive.
		PlayerPrefs.SetInt("TotalBones", 1);
		Do("play", "tap", "wait 0.6");
		Fly(() => scene.game.score == 2);
		Assert.DoesNotContain("popup", Hit());
		int score = scene.game.score;
		Assert.Contains("screens=over overScore=" + score + " best=" + score + " overBones=1 ", Do("wait 1.5"));
		// After the over screen, the round's score is added to the bone total and saved.
		Assert.Contains("overBones=" + (score + 1) + " ", Do("wait 4"));
		Assert.Equal(score + 1, PlayerPrefs.GetInt("TotalBones"));
		Assert.Equal(score, PlayerPrefs.GetInt("score"));
		Assert.Equal(0, scene.level.zone0.transform.position.y);
		Assert.Equal(new Color(0.7f, 0.7f, 0.7f), scene.gui.bgColor.color);
		Assert.Contains("ads: banner shown", log.ToString());
		Assert.Contains("LEADERBOARD_ID got " + score, log.ToString());
	}

	[Fact]
	public void TheBestScoreIsKeptUnlessBeaten() {
		// A final score of 0 does not beat the stored best of 5.
		PlayerPrefs.SetInt("score", 5);
		PlayerPrefs.SetInt("TotalBones", 1);
		Hit();
		Assert.Contains("overScore=0 best=5 ", Do("wait 2"));
	}

	[Fact]
	public void AnInterstitialShowsInEveryFourthGame() {
		for (int game = 1; game < 4; game++) {
			Hit();
			// The first three games end without an interstitial ad; the fourth shows one.
			Do("wait 4", "replay");
		}
		Assert.DoesNotContain("interstitial shown", log.ToString());
		Hit();
		Do("wait 2");
		Assert.Contains("interstitial shown", log.ToString());
	}

	[Fact]
	public void ReplayStartsARoundThatLaunchesAtOnce() {
		PlayerPrefs.SetInt("TotalBones", 1);
		Hit();
		Do("wait 2");
		// Replay skips the first tap and is already in the launch animation.
		Assert.Contains("screens=ready score=0 x=0.00 anim=start ", Do("replay"));
		Assert.Contains("screens=game ", Do("wait 0.6"));
	}

	[Fact]
	public void PauseStopsTimeAndMutesUntilPressedAgain() {
		Do("play", "tap", "wait 0.6");
		Assert.Contains("timeScale=0 volume=0 music=musicOn pause=unpause ", Do("pause"));
		Assert.Contains("ads: interstitial shown", log.ToString());
		float x = scene.player.transform.position.x;
		// While paused, taps neither flip the player nor move it.
		Do("tap", "wait 1");
		Assert.Equal(x, scene.player.transform.position.x);
		Assert.Equal(1, scene.player.transform.localScale.x);
		Assert.Contains("timeScale=1 volume=1 music=musicOn pause=pause ", Do("pause"));
	}

	[Fact]
	public void MusicButtonTogglesAndIsKeptAcrossLaunches() {
		Assert.Contains("volume=0 music=musicOff ", Do("music"));
		// The music setting lives in PlayerPrefs, so it survives the relaunch.
		Launch();
		Assert.Contains("music=musicOff ", Do("wait"));
		Assert.Contains("volume=1 music=musicOn ", Do("music"));
	}

	[Fact]
	public void LeaderboardButtonShowsTheLeaderboard() {
		Do("board");
		Assert.Contains("play games: LEADERBOARD_ID", log.ToString());
	}

	[Fact]
	public void BackQuitsOnlyOutsideGameplay() {
		// Back on the ready screen does nothing, while back on the start screen quits.
		Do("play", "back");
		Assert.False(Application.isQuitting);
		Launch();
		Do("back");
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void TheBorderScalesToALandscapeScreen() {
		// The screen size is set before the first frame so that startup scales the border to it.
		scene = new Scene();
		Screen.width = 1920;
		Screen.height = 1080;
		scene.Do("wait");
		Assert.Equal(1440f / 1080f, ResizebleBorder2D.instance.transform.localScale.x, 4);
	}

	[Fact]
	public void LabelsShowTheirDefaultTextAndAlign() {
		// The default text appears as soon as the label is shown.
		scene.gui.scoreTF.defText = "5";
		Assert.Contains("score=5 ", Do("play"));
		TextLabel label = scene.gui.scoreTF;
		label.SetText("12");
		Assert.Equal(-0.25f, Scene.Word(label).localPosition.x, 3);
		label.align = TextLabel.TextFieldAlign.RIGHT;
		// With right alignment, "1 2" puts the word at -0.7 and its second child at 0.7.
		label.SetText("1 2");
		Transform word = Scene.Word(label);
		Assert.Equal(-0.7f, word.localPosition.x, 3);
		Assert.Equal(0.7f, word.GetChild(1).localPosition.x, 3);
	}
}
