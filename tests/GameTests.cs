/*
 * Plays the game end to end through a Player that takes text commands such as "tap", "key", "wait"
 * and "show". Each test checks what the game prints and the state of scene objects found through
 * Engine. Every Player in a test instance gets the same temporary folder, so a second Start in one
 * test reloads what the first one saved. All console output goes into one StringWriter, and Start
 * and Run clear it before each batch, so the string they return holds only that batch's messages.
 * The constructor's Advertisement flags make a rewarded video ready and watched to the end, unless
 * a test changes them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs, played through the player's scenes and commands.</summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// Receives everything written to Console. Start and Run clear it before each batch of
	/// commands.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// One folder per test instance, handed to every Player it makes. Saved data lasts across Start
	/// calls within a test but not between tests.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid());
	/// <summary>
	/// The player made most recently, by Start or by a test. Run sends its commands here.
	/// </summary>
	Player player;

	public GameTests()
	{
		Console.SetOut(output);
		// A video is ready and counts as watched in full. The tests for no video and for a skipped
		// video override these values.
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
	}

	public void Dispose()
	{
		// Puts back a real standard-output writer. AutoFlush keeps later output from waiting in a
		// buffer.
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Directory.Delete(folder, true);
	}

	string Start(params string[] args)
	{
		output.GetStringBuilder().Clear();
		// A new Player on the same folder reloads whatever earlier players in this test saved.
		player = new Player(args, folder);
		// Waiting 5.2 seconds gets past the splash and its countdown, so the menu is up when Start
		// returns. Startup messages such as music, banner and sign-in are part of the returned
		// string.
		player.Run("wait 5.2");
		return output.ToString();
	}

	string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
			player.Run(command);
		return output.ToString();
	}

	/// <summary>
	/// First is used, so this throws if no active object has exactly this name.
	/// </summary>
	static GameObject Find(string name) => Engine.Active().First(o => o.name == name);
	/// <summary>
	/// Popups carry the "(Clone)" suffix on their names, so the popup is found by that name and its
	/// subtree is searched for the child.
	/// </summary>
	static GameObject In(string popup, string child) => Engine.Tree(Find(popup + "(Clone)")).First(o => o.name == child);
	static string Text(string name) => Find(name).GetComponent<Text>().text;
	static string TextIn(string popup, string child = "Text") => In(popup, child).GetComponent<Text>().text;
	static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
	/// <summary>
	/// A popup can exist and still be hidden. It counts as shown only while its Animator's
	/// IsDisplayed bool is set.
	/// </summary>
	static bool Displayed(string popup) => Find(popup + "(Clone)").GetComponent<Animator>().bools["IsDisplayed"];
	/// <summary>
	/// The scanner animator's lightLeft bool decides which side is the correct tap. RightSide and
	/// WrongSide read it again on each use, so every tap follows the current light.
	/// </summary>
	static bool LightLeft => Find("Scanner").GetComponent<Animator>().bools["lightLeft"];
	static string RightSide => LightLeft ? "tap LeftSideScreen" : "tap RightSideScreen";
	static string WrongSide => LightLeft ? "tap RightSideScreen" : "tap LeftSideScreen";
	/// <summary>
	/// This is null until the countdown has activated the game (see the countdown test).
	/// </summary>
	static Gameplay Game => UnityEngine.Object.FindObjectOfType<Gameplay>();

	/// <summary>Starts a round past the first play's tutorial, then scores and loses it.</summary>
	void PlayRound(int score)
	{
		// OkButton closes the tutorial that PlayButton opens.
		Run("tap PlayButton", "tap OkButton");
		for (int i = 0; i < score; i++)
			Run(RightSide);
		// The end popup appears only about 0.6 seconds after the wrong tap, so the wait lets it
		// come up.
		Run(WrongSide, "wait 0.6");
	}

	[Fact]
	public void TheSplashSpinsThenTheMenuStartsWithMusicBannerAndSignIn()
	{
		player = new Player(new string[0], folder);
		// One second in, the splash spinner is up and the menu is not there yet.
		Assert.Contains("Spinner", Run("wait 1", "show"));
		Assert.DoesNotContain("PlayButton", Run("show"));

		// With the earlier second this makes 5.2 seconds, the same wait Start uses.
		string started = Run("wait 4.2");
		Assert.Contains("music: backgroundMusic", started);
		Assert.Contains("banner shown", started);
		Assert.Contains("Google Play: signed in", started);
		Assert.Contains("PlayButton at", Run("show"));
		Assert.Equal("g_plus_loginImage", Sprite("SocialLogButton"));
	}

	[Fact]
	public void ARoundShowsTheTutorialCountsTheRightSideAndEndsOnTheWrongOne()
	{
		Start();
		Run("tap PlayButton");
		Assert.StartsWith("Watch the scanner's light", TextIn("TutorialPopup"));
		// While the tutorial is open the side screens are not on screen. The player reports the
		// tap instead of failing.
		Assert.Contains("no button LeftSideScreen on screen", Run("tap LeftSideScreen"));
		Run("tap OkButton");
		Run(RightSide);
		Run(RightSide);
		Assert.Equal("2", Text("TextCounter"));

		// The game-over sound and the cursing officer come at once. The popup stays hidden until
		// the 0.6 second wait.
		Assert.Contains("sound: gameOver", Run(WrongSide));
		Assert.Equal("securityTalkCurse", Sprite("OfficerTalk"));
		Assert.False(Displayed("EndGamePopup"));
		Run("wait 0.6");
		Assert.True(Displayed("EndGamePopup"));
	}

	[Fact]
	public void LeftAloneTheBarDrainsToGameOver()
	{
		Start();
		Run("tap PlayButton", "tap OkButton", "wait 7");
		// The range leaves room for where frame boundaries fall during the 7 seconds.
		Assert.InRange(Game.progressBarCounter, 39, 42);
		// Another 30 seconds empties the bar and ends the round.
		Assert.Contains("sound: gameOver", Run("wait 30"));
		Assert.Equal(0, Game.progressBarCounter);
		Run("wait 0.6");
		Assert.True(Displayed("EndGamePopup"));
	}

	/// <summary>
	/// Advances about one 30 fps frame at a time, for at most 30 frames (about one second). It
	/// returns how far the bar fell on the first frame where it changed, or 0 if it never changed.
	/// before is read again after each frame.
	/// </summary>
	int DrainStep()
	{
		for (int i = 0, before = Game.progressBarCounter; i < 30; i++, before = Game.progressBarCounter)
		{
			Run("wait 0.0333");
			if (Game.progressBarCounter != before)
				return before - Game.progressBarCounter;
		}
		return 0;
	}

	[Fact]
	public void TheBarDrainsOneStepThenTwoFrom30RightThenThreeFrom60()
	{
		Start();
		Run("tap PlayButton", "tap OkButton");
		// Before any scan the bar drains one unit per step.
		Assert.Equal(1, DrainStep());
		for (int i = 0; i < 30; i++)
			Run(RightSide);
		// After 30 correct scans each step drains two.
		Assert.Equal(2, DrainStep());
		int before = Game.progressBarCounter;
		Run(RightSide);
		// A correct scan raises the bar by 2.
		Assert.Equal(before + 2, Game.progressBarCounter);
		// 29 more scans bring the total to 60, where the step grows to three.
		for (int i = 0; i < 29; i++)
			Run(RightSide);
		Assert.Equal(3, DrainStep());
	}

	[Fact]
	public void APersonReachesATargetAsFarFromTheCentreAsItsStart()
	{
		Start();
		// A Move built by hand outside the scenes. obj is the object it moves.
		GameObject person = new GameObject();
		Move move = person.AddComponent<Move>();
		move.obj = person;
		person.transform.position = new Vector3(-100, 0, 0);
		move.posEnd = new Vector2(100, 0);
		move.duration = 10;
		move.moving = true;
		// Three seconds is enough although duration is 10. The start is -100 and the target 100,
		// the same distance from the centre, and the move ends with x on the target.
		Run("wait 3");
		Assert.False(move.moving);
		Assert.Equal(100, person.transform.position.x, 3);
	}

	[Fact]
	public void ANewBestIsAnnouncedSavedAndReportedAndAnOldOneIsNot()
	{
		Start();
		PlayRound(3);
		// With a video ready, the end popup offers another chance.
		Assert.Equal("Watch a video for another chance!", TextIn("EndGamePopup", "AnotherChanceText"));
		Assert.True(In("EndGamePopup", "PlayVideoButton").activeSelf);
		// The new-best sound and the score report come during the following second, not at the
		// moment of game over.
		string best = Run("wait 1");
		Assert.Contains("sound: newRecord", best);
		Assert.Contains("Google Play: score 3 reported to SCORE", best);
		Assert.Equal("MoveInLeftMoveOutRight", Find("NewRecord").GetComponent<Animator>().state);

		Run("tap ExitButton");
		Assert.Contains("PlayButton at", Run("show"));
		Run("tap PlayButton");
		// Losing at 0 does not beat 3, so no new-best sound follows.
		Run(WrongSide);
		Assert.DoesNotContain("newRecord", Run("wait 2"));

		// After a restart on the same folder, the saved best of 3 is still shown.
		Start();
		Run("tap PlayButton");
		Assert.Equal("Top 3", Text("TextBestScore"));
	}

	[Fact]
	public void WithNoVideoReadyTheEndPopupSaysTryAgainAndReplayStartsANewRound()
	{
		Start();
		// Set after Start so that startup is not affected.
		Advertisement.ready = false;
		PlayRound(1);
		Assert.Equal("Try again!", Text("GameOverText"));
		Assert.False(In("EndGamePopup", "PlayVideoButton").activeSelf);

		// Replay starts from zero: one scan gives a count of 1.
		Run("tap ReplayButton");
		Run(RightSide);
		Assert.Equal("1", Text("TextCounter"));
	}

	[Fact]
	public void AVideoRevivesTheRoundWithTheSameCountAndTheBarAtHalf()
	{
		Start();
		PlayRound(2);
		// A Finished video closes the popup and sets the bar to 50 while keeping the count.
		Assert.Contains("video ad rewardedVideo: Finished", Run("tap PlayVideoButton"));
		Assert.False(Displayed("EndGamePopup"));
		Assert.Equal(50, Game.progressBarCounter);
		Run(RightSide);
		Assert.Equal("3", Text("TextCounter"));
		// The total is 3: two scans before the revival and one after. The revival does not count
		// the first two again.
		Run(WrongSide, "wait 0.6", "tap ShopButton");
		Assert.Equal("Total scanned: 3", Text("TotalText"));
	}

	[Fact]
	public void ASkippedVideoDoesNotReviveAndTheEndPopupComesBack()
	{
		Start();
		PlayRound(2);
		// A skipped video leaves the round over.
		Advertisement.result = ShowResult.Skipped;
		Run("tap PlayVideoButton");
		Assert.True(Displayed("EndGamePopup"));
		Run("tap ReplayButton");
		Run(RightSide);
		Assert.Equal("1", Text("TextCounter"));
	}

	[Fact]
	public void TheShopBrowsesUnlocksByTotalScannedAndEquipsASkin()
	{
		Start();
		PlayRound(1);
		Run("tap ShopButton");
		// The shop opens on the first skin, so there is no left button.
		Assert.Equal("SECURITY", Text("SkinText"));
		Assert.False(In("ShopPopup", "LeftButton").activeSelf);

		Run("tap RightButton");
		Assert.Equal("DREAD", Text("SkinText"));
		// A locked skin shows its unlock rule and has no equip button.
		Assert.Equal("Scan 60 travellers in total to unlock", Text("PriceText"));
		Assert.Contains("no button EquipButton on screen", Run("tap EquipButton"));

		// A finished video here raises the total scanned from 1 to 201, that is by 200. This
		// unlocks the 60-scan skin and clears its price text.
		Run("tap PlayVideoButton");
		Assert.Equal("Total scanned: 201", Text("TotalText"));
		Assert.Equal("", Text("PriceText"));
		// Equipping closes the shop and returns to the end popup.
		Run("tap EquipButton");
		Assert.True(Displayed("EndGamePopup"));
		Run("tap ReplayButton");
		// The equipped head shows in the next round and again after a restart, so the choice is
		// saved.
		Assert.Equal("securityHead1", Sprite("Head"));

		Start();
		Run("tap PlayButton");
		Assert.Equal("securityHead1", Sprite("Head"));
	}

	[Fact]
	public void TheRightButtonHidesAtTheLastSkin()
	{
		Start();
		PlayRound(0);
		Run("tap ShopButton");
		// 17 taps from the first skin reach the last, so the shop has 18 skins.
		for (int i = 0; i < 17; i++)
			Run("tap RightButton");
		Assert.Equal("ALIEN HELMET", Text("SkinText"));
		Assert.Contains("no button RightButton on screen", Run("tap RightButton"));
	}

	[Fact]
	public void ShareHidesThePopupOpensTheSheetWithAScreenshotAndComesBack()
	{
		Start();
		PlayRound(4);
		// Lets the new-best announcement finish before sharing.
		Run("wait 1");
		Assert.Contains("banner hidden", Run("tap ShareButton"));
		Assert.False(Displayed("EndGamePopup"));
		Assert.Equal("securityTalkShare", Sprite("OfficerTalk"));
		// The share sheet opens 0.7 seconds after the tap. About 0.5 seconds later the banner and
		// the popup come back.
		Assert.Contains("share sheet: I scanned 4 travellers at the airport! Can you beat me? http://www.balofogames.com.br [with screenshot]", Run("wait 0.7"));
		Assert.Contains("banner shown", Run("wait 0.5"));
		Assert.True(Displayed("EndGamePopup"));
	}

	[Fact]
	public void BackPausesTheRoundAndEscapeResumesIt()
	{
		Start();
		// BackButton during a round opens the pause popup.
		Run("tap PlayButton", "tap OkButton", "tap BackButton");
		Assert.True(Displayed("PausePopup"));
		Assert.Equal("Paused\nPress back to go on", TextIn("PausePopup"));
		// Escape resumes the round, and the first scan after it counts.
		Run("key Escape", RightSide);
		Assert.False(Displayed("PausePopup"));
		Assert.Equal("1", Text("TextCounter"));
	}

	[Fact]
	public void SoundAndLanguageChangeAndAreKeptAndAboutShowsNameAndVersion()
	{
		Start();
		// The sound toggle sets the listener volume to 0, and the next tap sets it back to 1.
		Run("tap ConfigButton", "tap SoundButton");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("soundOffImage", Sprite("SoundButton"));
		// Muted clicks are still logged, marked as muted.
		Assert.Contains("sound: buttonClick (muted)", Run("tap LanguageButton", "tap pt", "tap BackButton"));
		// The pause popup's label is read even though it is not shown, to check it already follows
		// the new language.
		Assert.Equal("Pausado\nAperte voltar para continuar", TextIn("PausePopup"));

		Run("tap AboutButton");
		Assert.True(Displayed("AboutPopup"));
		Assert.StartsWith("Scanner Shift\nVersão 1.0", TextIn("AboutPopup"));
		Run("tap BackButton");
		Assert.True(Displayed("ConfigPopup"));

		// After a restart, both the mute and the chosen language are still in effect.
		Start();
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("pt", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Run("tap ConfigButton", "tap SoundButton");
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void SignOutAndInAgainAndTheLeaderboardShowsReportedScores()
	{
		Start();
		PlayRound(5);
		// ExitButton goes back to the menu, where the config popup holds the sign-in button.
		Run("wait 1", "tap ExitButton", "tap ConfigButton");
		Assert.Contains("Google Play: signed out", Run("tap SocialLogButton"));
		// The button shows the logout image while signed out and the login image while signed in.
		Assert.Equal("g_plus_logoutImage", Sprite("SocialLogButton"));
		Assert.Contains("Google Play: signed in", Run("tap SocialLogButton"));
		Assert.Equal("g_plus_loginImage", Sprite("SocialLogButton"));
		// The leaderboard lists the score reported at the end of the round.
		Assert.Contains("Google Play leaderboard:\n  SCORE: 5", Run("tap LeaderboardButton"));
	}

	[Fact]
	public void MoreGamesShowsAnInterstitial()
	{
		Start();
		Assert.Contains("interstitial ad shown", Run("tap MoreGamesButton"));
	}

	[Fact]
	public void EscapeClosesEachPopupBackToWhereItCameFromAndQuitsFromTheMenu()
	{
		Start();
		// Escape closes the language popup and returns to config.
		Run("tap ConfigButton", "tap LanguageButton", "key Escape");
		Assert.True(Displayed("ConfigPopup"));
		Run("tap AboutButton", "key Escape");
		Assert.True(Displayed("ConfigPopup"));
		Run("key Escape");
		Assert.False(Displayed("ConfigPopup"));

		// Escape on the tutorial closes it. BackButton pauses the round and Escape resumes it.
		Run("tap PlayButton", "key Escape");
		Assert.False(Displayed("TutorialPopup"));
		Run("tap BackButton", "key Escape");
		Assert.False(Displayed("PausePopup"));

		// Escape from the shop returns to the end popup, and the next Escape goes to the menu.
		Run(WrongSide, "wait 0.6", "tap ShopButton", "key Escape");
		Assert.True(Displayed("EndGamePopup"));
		Run("key Escape");
		Assert.Contains("PlayButton at", Run("show"));
		// Escape on the menu quits the application.
		Assert.Contains("Application quit", Run("key Escape"));
		// After quitting, Run returns false.
		Assert.False(player.Run("show"));
	}

	[Fact]
	public void CheatsPlayAlone()
	{
		// Settings are passed as "Class.FIELD=value" arguments. With cheats on, the round scans by
		// itself: 3 scans in 3.5 seconds.
		Start("DefinesList.USE_CHEATS=true");
		Run("tap PlayButton", "tap OkButton", "wait 3.5");
		Assert.Equal("3", Text("TextCounter"));
	}

	[Fact]
	public void SlideMeRemovesMoreGamesSocialAndShare()
	{
		// This build does not sign in at startup.
		Assert.DoesNotContain("signed in", Start("DefinesList.SLIDEME_BUILD=true"));
		Assert.Contains("no button MoreGamesButton on screen", Run("tap MoreGamesButton"));
		Run("tap ConfigButton");
		Assert.False(In("ConfigPopup", "SocialLogButton").activeSelf);
		Run("key Escape");
		PlayRound(0);
		Assert.Contains("no button ShareButton on screen", Run("tap ShareButton"));
	}

	[Fact]
	public void WithoutGooglePlusThereIsNoSignInAndInDebugModeNoBanner()
	{
		// Without the sign-in option there is no leaderboard button. Debug mode for ads suppresses
		// the banner.
		string started = Start("DefinesList.USE_G_PLUS=false", "AdsHelper.DEBUG_MODE=true");
		Assert.DoesNotContain("signed in", started);
		Assert.DoesNotContain("banner", started);
		Run("tap ConfigButton");
		Assert.Contains("no button LeaderboardButton on screen", Run("tap LeaderboardButton"));
	}

	[Fact]
	public void ASettingThatDoesNotConvertIsReportedAndTheOthersStillApply()
	{
		// A value that fails to convert is reported and skipped. Debug mode still takes effect, so
		// the banner does not appear.
		string started = Start("Gameplay.progressDelay=abc", "AdsHelper.DEBUG_MODE=true");
		Assert.Contains("not set, the value does not convert: Gameplay.progressDelay=abc", started);
		Assert.Contains("music: backgroundMusic", started);
		Assert.DoesNotContain("banner", started);
	}

	[Fact]
	public void ALocalizedLabelShowsItsKeysTextAndFollowsALanguageChange()
	{
		Start();
		Assert.StartsWith("Watch the scanner's light", Text("HowToPlayText"));
		Run("tap ConfigButton", "tap LanguageButton", "tap pt", "tap BackButton");
		Assert.StartsWith("Olhe a luz do scanner", Text("HowToPlayText"));
	}

	[Fact]
	public void ScreenshotKeysWriteEachLanguageAndOrientationAndWithoutTheSwitchItIsGone()
	{
		// Screenshots go under the data path, which is cleared first so only this run's files are
		// counted.
		string shots = Path.Combine(Application.dataPath, "screenshots");
		if (Directory.Exists(shots))
			Directory.Delete(shots, true);
		Start("CaptureScreenshot.enableScreenshot=true");
		// Key A writes both orientations for each language. The first 16 characters are "screen_"
		// plus the size, so the file names are compared without whatever follows.
		Run("key A", "wait 1");
		Assert.Equal(new[] { "screen_1080x1920", "screen_1920x1080" }, Directory.GetFiles(Path.Combine(shots, "en")).Select(f => Path.GetFileName(f)[..16]).Order());
		Assert.Equal(2, Directory.GetFiles(Path.Combine(shots, "pt")).Length);

		Directory.Delete(shots, true);
		// Key P writes portrait only and key L landscape only. Each writes two files in all.
		Run("key P", "wait 1");
		Assert.All(Directory.GetFiles(shots, "*", SearchOption.AllDirectories), f => Assert.Contains("1080x1920", f));
		Directory.Delete(shots, true);
		Run("key L", "wait 1");
		Assert.All(Directory.GetFiles(shots, "*", SearchOption.AllDirectories), f => Assert.Contains("1920x1080", f));
		Assert.Equal(2, Directory.GetFiles(shots, "*", SearchOption.AllDirectories).Length);
		Directory.Delete(shots, true);

		Start();
		// Without the switch, the capture component is gone from the scene.
		Assert.Null(UnityEngine.Object.FindObjectOfType<CaptureScreenshot>());
	}

	[Fact]
	public void TheSpinnerTurnsWrappingAt360AndTheTitleSwingsPastItsDistanceAndBack()
	{
		// No Start here, so the splash is watched from time zero.
		player = new Player(new string[0], folder);
		Run("wait 4");
		Quaternion turned = Find("Spinner").transform.localRotation;
		// After 4 seconds the spinner has turned 400 degrees, which wraps to 40. Only w is
		// compared, to 3 places.
		Assert.Equal(Quaternion.AngleAxis(400 - 360, new Vector3(0, 0, 1)).w, turned.w, 3);

		Run("wait 1.2");
		// Samples the title's x position over 120 frames of about 1/30 second each.
		float[] x = Enumerable.Range(0, 120).Select(_ => { Run("wait 0.0333"); return Find("Title").transform.localPosition.x; }).ToArray();
		// The swing reaches 40 each way. It may overshoot by at most one frame's step of 50/30,
		// plus a small tolerance.
		Assert.InRange(x.Max(), 40, 40 + 50 / 30f + 0.01f);
		Assert.InRange(x.Min(), -40 - 50 / 30f - 0.01f, -40);
	}

	[Fact]
	public void TheAboutLinkOpensItsUrl()
	{
		Start();
		Run("tap ConfigButton", "tap AboutButton");
		Assert.Contains("open URL: http://www.balofogames.com.br", Run("tap SiteLink"));
	}

	[Fact]
	public void TheMenuSoundButtonFlipsItsSpriteAndTheSound()
	{
		Start();
		Run("tap MenuSoundButton");
		Assert.Equal("soundOffImage", Sprite("MenuSoundButton"));
		Assert.Equal(0, AudioListener.volume);
		Run("tap MenuSoundButton");
		Assert.Equal("soundOnImage", Sprite("MenuSoundButton"));
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void TheCountdownWaitsItsTimeoutThenActivatesTheGame()
	{
		player = new Player(new string[0], folder);
		// At 4.9 seconds the game is not active yet. By 5.1 seconds it is.
		Run("wait 4.9");
		Assert.Null(Game);
		Run("wait 0.2");
		Assert.NotNull(Game);
	}
}
