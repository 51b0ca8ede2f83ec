/*
 * Every test starts Example.dll afresh through Game.Play at a scene index (0 splash, 1 menu, 2
 * course, 3 the faces plane), sends a script of touches, waits, calls, hits, keys and shows, and
 * then checks the printed lines. The tests before the rules marker each follow one job end to end,
 * and the ones after it pin down the rules those jobs rest on. Waits give the game time to act
 * before a show reads its state.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// One test a job, each from the start as a player would run it.
public class Jobs {
	/// <summary>
	/// This is the printed colour of Facebook rows; local rows print a colour whose red part is
	/// 1.000.
	/// </summary>
	const string Cyan = "RGBA(0.000, 1.000, 1.000, 1.000)";
	const string NextCourse = "call \"Main Camera\" NextCourse";
	// Both balls in, then on to the next course.
	static readonly string[] HoleOut = { "hit Ball1 Hole", "wait 0.1", "hit Ball2 Hole", NextCourse, "wait 0.5" };

	[Fact]
	public void SplashLoadsTheMenuAfterThreeAndAHalfSeconds() {
		// Shows at 3.4 s and 3.6 s bracket the 3.5 s switch: Splash is still active at first, then
		// Scene 1 has loaded and Splash is gone.
		string output = Game.Play(0, "wait 3.4", "show Splash", "wait 0.2", "show Splash");
		Game.InOrder(output, "Splash: active", "Scene 1", "no object Splash");
	}

	[Fact]
	public void FirstRunSpawnsTheMusicAndWritesTheDefaults() {
		// With no stored preferences the bottom row must hold the defaults Player and 0, and the
		// music object must exist as a clone.
		string output = Game.Play(1, "wait 0.1", "call HighScore PopulateLocalTable", "show Name9", "show Score9", "show \"Music(Clone)\"");
		Assert.Contains("text \"Player\"", Game.Shows(output, "Name9")[0]);
		Assert.Contains("text \"0\"", Game.Shows(output, "Score9")[0]);
		Assert.EndsWith("clip MenuMusic playing, volume 1", Game.Shows(output, "Music(Clone)")[0]);
	}

	[Fact]
	public void MusicFollowsTheSceneAndTheMuteSetting() {
		// The mute set in the menu must carry over: the game clip plays at volume 0 until the
		// second MuteSound call sets it back to 1.
		string output = Game.Play(1, "wait 0.1", "call \"Music(Clone)\" MuteSound", "show \"Music(Clone)\"", Game.Navigate(432),
			"show \"Music(Clone)\"", "call \"Music(Clone)\" MuteSound", "show \"Music(Clone)\"");
		Assert.Equal(new[] { "clip MenuMusic playing, volume 0", "clip GameMusic playing, volume 0", "clip GameMusic playing, volume 1" },
			Game.Shows(output, "Music(Clone)").Select(l => l.Substring(l.IndexOf("clip"))));
	}

	[Fact]
	public void MenuSlidesToTheTappedPanelAndPlayLoadsTheCourse() {
		// Taps at heights 288, 72 and 144 should bring the camera to x -26.67, 0 and 26.67, and
		// the tap at 432 starts the course.
		string output = Game.Play(1, "wait 0.1", "show StoreHolder", Game.Navigate(288), "show \"Main Camera\"", Game.Navigate(72), "show \"Main Camera\"",
			Game.Navigate(144), "show \"Main Camera\"", Game.Navigate(72), Game.Navigate(432));
		Assert.Equal(-26.67f, Game.Position(Game.Shows(output, "StoreHolder")[0])[0], 2);
		Assert.Equal(new[] { -26.67f, 0, 26.67f }, Game.Shows(output, "Main Camera").Select(l => (float)Math.Round(Game.Position(l)[0], 2)));
		Assert.Contains("Scene 2", output);
	}

	[Fact]
	public void FacebookLoginShowsThePlayersScoresAndLogoutTheLocalTable() {
		// After logging in and posting 150, row 0 shows the Facebook entry in cyan; switching to
		// local shows Player, and after logging out the Facebook switch falls back to the local
		// table.
		string output = Game.Play(1, "wait 0.1", "call HighScore LogToFB", "show FB-Login", "call FBController ForceSendScore 150",
			"call HighScore SwitchScores false", "wait 0.1", "show Name0", "show Score0", "show Picture0",
			"call HighScore SwitchScores true", "show Name0", "call HighScore SwitchScores false", "wait 0.1",
			"call HighScore LogToFB", "show FB-Login", "show Name0", "show Picture0");
		Assert.Contains("sprite LogOut", Game.Shows(output, "FB-Login")[0]);
		Assert.Contains("sprite LogIn", Game.Shows(output, "FB-Login")[1]);
		Assert.Contains("text \"Stand-in Player\", color " + Cyan, Game.Shows(output, "Name0")[0]);
		Assert.Contains("text \"150\", color " + Cyan, Game.Shows(output, "Score0")[0]);
		Assert.Contains("text \"Player\", color RGBA(1.000", Game.Shows(output, "Name0")[1]);
		Assert.Equal("Player", Game.Texts(output, "Name0")[2]);
		Assert.EndsWith("sprite blank", Game.Shows(output, "Picture0")[0]);
		Assert.EndsWith("sprite NoPicture", Game.Shows(output, "Picture0")[1]);
	}

	[Fact]
	public void FBControllerLogsInSendsFetchesSharesInvitesAndLogsOut() {
		string output = Game.Play(1, "wait 0.1", "call FBController LogIn", "call FBController SendScore 120", "wait 0.1",
			"call FBController FetchHighScores", "wait 0.1", "call FBController ShareScore 120", "call FBController InviteFriends",
			"call FBController ForceSendScore 10", "call FBController LogOut", "wait 0.5", "call FBController LoadScene");
		Game.InOrder(output, "logged in with email", "logged in with publish_actions", "GET /me/scores", "POST /me/scores score=120",
			"GET /app/scores", "\"score\":120", "Facebook share: Fix Me! | I just got  120 score", "Facebook invite: Try my Game",
			"POST /me/scores score=10", "logged out", "Scene 2");
	}

	[Fact]
	public void StoreInitializesAndAnswersABuyUnpaid() {
		// Without a paid receipt the buy must fail and grant no gems; InScene covers the paid
		// path.
		string output = Game.Play(1, "wait 0.1", "call IAPManager Buy100Gem");
		Game.InOrder(output, "OnInitialized: PASS", "Purchasing product asychronously: 'gem100'", "OnPurchaseFailed: FAIL. Product: 'gem100'");
		Assert.DoesNotContain("gems += 100", output);
	}

	[Fact]
	public void HeldTapStrikesTheBallAndTheTurnPassesWhenItStops() {
		// One half-second stroke on Ball1; after five seconds Ball1 has stopped and gone inactive
		// and Ball2 has the turn, then a second stroke sends Ball2 into Boundary2.
		string output = Game.Play(2, "wait 0.1", Game.Stroke(0.5f), "wait 0.1", "show Ball1", "show StrokeText", "show ParText", "wait 5",
			"show Ball1", "show Ball2", Game.Stroke(0.5f), "hit Ball2 Boundary2", "show Ball2");
		string[] ball1 = Game.Shows(output, "Ball1");
		// A z above -17 a tenth of a second after the stroke shows the ball has moved away from
		// its start.
		Assert.True(Game.Position(ball1[0])[2] > -17f);
		Assert.Contains("text \"Strokes = 1\"", Game.Shows(output, "StrokeText")[0]);
		Assert.Contains("text \"par = 3\"", Game.Shows(output, "ParText")[0]);
		Assert.StartsWith("Ball1: inactive", ball1[1]);
		Assert.Equal(new[] { "Ball2: active, position (2.50, 0.30, -17.70)", "Ball2: inactive, position (42.50, 0.50, -18.20)" },
			Game.Shows(output, "Ball2").Select(l => l.Split(", material")[0]));
	}

	[Fact]
	public void HolingBothBallsShowsTheScoreboardAndStopsTheStrokes() {
		// After two taps both balls are holed in turn; Course1 must read -2 after each ball, the
		// scoreboard must appear, and ParText must already show the next par, 5.
		string output = Game.Play(2, "wait 0.1", Game.Tap, Game.Tap, "hit Ball1 Hole", "wait 0.1", "show Course1", "show Ball2", "hit Ball2 Hole",
			"show Course1", "show ScoreBoard", "show ParText", Game.Stroke(0.5f), "wait 0.1", "show StrokeText", NextCourse);
		Assert.Equal(new[] { "-2", "-2" }, Game.Texts(output, "Course1"));
		Assert.StartsWith("Ball2: active", Game.Shows(output, "Ball2")[0]);
		Assert.StartsWith("ScoreBoard: active", Game.Shows(output, "ScoreBoard")[0]);
		Assert.Contains("text \"par = 5\"", Game.Shows(output, "ParText")[0]);
		Assert.Contains("text \"Strokes = 1\"", Game.Shows(output, "StrokeText")[0]);
		// The -4 total is expected in the output once NextCourse has run.
		Assert.Contains("Analytics gameOver: score = -4", output);
	}

	[Fact]
	public void NextCourseMovesOnTwiceThenSavesAndReturnsToTheMenu() {
		// Of three HoleOuts, the first two move GameStuff on to the next course and the third
		// returns to the menu, where the music switches back and a new game counts strokes from
		// the start.
		string output = Game.Play(2, "wait 0.1", HoleOut, "show GameStuff", "show ScoreBoard", "show Ball1", HoleOut, "show GameStuff",
			HoleOut, "show \"Music(Clone)\"", Game.Navigate(432), Game.Stroke(0.5f), "wait 0.1", "show StrokeText");
		Assert.Equal(new[] { "(40.00, 0.50, -16.00)", "(85.00, 16.00, -25.00)" }, Game.Shows(output, "GameStuff").Select(l => l.Split("position ")[1].Trim()));
		Assert.StartsWith("ScoreBoard: inactive", Game.Shows(output, "ScoreBoard")[0]);
		Assert.StartsWith("Ball1: active", Game.Shows(output, "Ball1")[0]);
		Game.InOrder(output, "Analytics gameOver: score = -6", "Analytics gameOver: score = 10", "Scene 1");
		Assert.Contains("clip MenuMusic", Game.Shows(output, "Music(Clone)")[0]);
		// Strokes = 1 after a single stroke in the new game shows that the count was reset.
		Assert.Equal("Strokes = 1", Game.Texts(output, "StrokeText")[0]);
	}

	[Fact]
	public void CameraOrbitsWithASwipeAndFollowsTheBall() {
		// A 320-pixel swipe held for a second must turn the camera without counting a stroke,
		// while TextCharge and FingerTap show and Finger hides.
		string output = Game.Play(2, "wait 0.1", "show \"Main Camera\"", "touch Began 640 360", "touch Moved 960 360", "wait 1",
			"touch Ended 960 360", "show \"Main Camera\"", "show StrokeText", "show TextCharge", "show FingerTap", "show Finger",
			Game.Stroke(0.5f), "wait 1", "show \"Main Camera\"", "show Ball1");
		string[] camera = Game.Shows(output, "Main Camera");
		Assert.NotEqual(Game.Position(camera[0])[0], Game.Position(camera[1])[0], 1);
		Assert.Contains("Strokes = 0", Game.Shows(output, "StrokeText")[0]);
		Assert.StartsWith("TextCharge: active", Game.Shows(output, "TextCharge")[0]);
		Assert.StartsWith("FingerTap: active", Game.Shows(output, "FingerTap")[0]);
		Assert.StartsWith("Finger: inactive", Game.Shows(output, "Finger")[0]);
		float[] eye = Game.Position(camera[2]), ball = Game.Position(Game.Shows(output, "Ball1")[0]);
		Assert.NotEqual(-17.7f, ball[2], 1);
		// The straight-line distance from camera to ball, from the three coordinate differences,
		// must be 6.58 once the ball has left z -17.7.
		Assert.Equal(6.58, Math.Sqrt(Enumerable.Range(0, 3).Sum(i => Math.Pow(eye[i] - ball[i], 2))), 2);
	}

	[Fact]
	public void ObstacleButtonSwitchesToTheItemCameraAndPlacesObstacles() {
		// ObstacleBTN should hide Main Camera and ObstacleButton and show MineButton and the
		// placing tip; each Place call adds one obstacle, and returnBTN switches back.
		string output = Game.Play(2, "wait 0.1", "call ItemPlacement ObstacleBTN", "show \"Main Camera\"", "show MineButton", "show ObstacleButton",
			"show TutPlace", "call ItemPlacement PlaceMine", "call ItemPlacement PlaceSand", "show \"Mine(Clone)\"", "show \"SandPit(Clone)\"",
			"show TutPlace", "show TutDrag", "call ItemPlacement returnBTN", "show \"Main Camera\"", "show MineButton");
		// Splitting "Main Camera: inactive, ..." at spaces and commas puts the state at index 2;
		// one-word names have it at index 1.
		Assert.Equal(new[] { "inactive", "active" }, Game.Shows(output, "Main Camera").Select(l => l.Split(' ', ',')[2]));
		Assert.Equal(new[] { "active", "inactive" }, Game.Shows(output, "MineButton").Select(l => l.Split(' ', ',')[1]));
		Assert.StartsWith("ObstacleButton: inactive", Game.Shows(output, "ObstacleButton")[0]);
		Assert.Equal(new[] { "active", "inactive" }, Game.Shows(output, "TutPlace").Select(l => l.Split(' ', ',')[1]));
		// The mine lands at z -10 and the sand pit at z -14, both on x 2.50.
		Assert.StartsWith("Mine(Clone): active, position (2.50, 0.30, -10.00)", Game.Shows(output, "Mine(Clone)")[0]);
		Assert.StartsWith("SandPit(Clone): active, position (2.50, 0.30, -14.00)", Game.Shows(output, "SandPit(Clone)")[0]);
		Assert.StartsWith("TutDrag: active", Game.Shows(output, "TutDrag")[0]);
	}

	[Fact]
	public void DraggingMovesTheTouchedObstacleWithTheFinger() {
		string output = Game.Play(2, "wait 0.1", "call ItemPlacement ObstacleBTN", "call ItemPlacement PlaceMine",
			"touch Began 640 360", "touch Moved 740 360", "touch Ended 740 360", "show DragMine", "show TutDrag");
		// A 100-pixel drag to the right must carry the mine to x 5.66 with y and z unchanged, and
		// the drag tip must hide.
		Assert.StartsWith("DragMine: active, position (5.66, 0.30, -10.00)", Game.Shows(output, "DragMine")[0]);
		Assert.StartsWith("TutDrag: inactive", Game.Shows(output, "TutDrag")[0]);
	}

	[Fact]
	public void MinePushesTheBallAndGoesAndSandChangesItsMaterial() {
		string output = Game.Play(2, "wait 0.1", "call ItemPlacement ObstacleBTN", "call ItemPlacement PlaceMine", "call ItemPlacement PlaceSand",
			"call ItemPlacement returnBTN", "hit Ball1 DragMine", "show Ball1", "show \"Mine(Clone)\"", "hit Ball1 \"SandPit(Clone)\"",
			"show Ball1", "leave Ball1 \"SandPit(Clone)\"", "show Ball1");
		string[] ball = Game.Shows(output, "Ball1");
		// The resting height is 0.3, so a higher y after the mine hit shows the push.
		Assert.True(Game.Position(ball[0])[1] > 0.3f);
		Assert.StartsWith("Mine(Clone): inactive", Game.Shows(output, "Mine(Clone)")[0]);
		// The material goes from Grass to Sand on entering the pit and back to Grass on leaving
		// it.
		Assert.Equal(new[] { "Grass", "Sand", "Grass" }, ball.Select(l => l.Split("material ")[1].Trim()));
	}

	[Fact]
	public void PauseFreezesTheGameAndMainMenuReturnsWithTimeRunning() {
		// Ball1 is shown three times: while paused, after one more second paused, and half a
		// second after resuming.
		string output = Game.Play(2, "wait 0.1", Game.Stroke(0.5f), "call Menu Pause", "show PauseScreen", "show Ball1", "wait 1", "show Ball1",
			"call Menu Pause", "show PauseScreen", "wait 0.5", "show Ball1", "call Menu Pause", "call Menu MainMenu", "wait 0.1",
			Game.Navigate(288), "show \"Main Camera\"");
		Assert.Equal(new[] { "active", "inactive" }, Game.Shows(output, "PauseScreen").Select(l => l.Split(' ', ',')[1]));
		float[] z = Game.Shows(output, "Ball1").Select(l => Game.Position(l)[2]).ToArray();
		Assert.Equal(z[0], z[1]);
		Assert.True(z[2] > z[1]);
		// The menu slide is checked after pausing and then choosing MainMenu, so time must be
		// running again in the menu.
		Assert.Equal(-26.67f, Game.Position(Game.Shows(output, "Main Camera")[0])[0], 2);
	}

	[Fact]
	public void NearestFaceUnderTheMovingObjectIsTheOnlyBlueOne() {
		string output = Game.Play(3, "wait 1", "show Seeker", "show Plane", "wait 2", "show Seeker", "show Plane");
		string[] seeker = Game.Shows(output, "Seeker"), plane = Game.Shows(output, "Plane");
		for (int i = 0; i < 2; i++) {
			float[] at = Game.Position(seeker[i]);
			// Faces form a grid 25 wide with 2-unit cells, indexed by z row and then x column: a
			// seeker at x 5, z 7 gives 3 * 25 + 2 = 77.
			Assert.EndsWith("blue faces " + ((int)(at[2] / 2) * 25 + (int)(at[0] / 2)), plane[i].Trim());
		}
		Assert.NotEqual(seeker[0], seeker[1]);
	}

	// The rules the jobs rest on.

	[Fact]
	public void ScoreAgainstParCountsEachBallsStrokes() {
		// Tap[0] and Tap[1] without the trailing wait make a sixth tap; Course1 must read 0 after
		// Ball1 is holed and +1 after Ball2, and Course2 must read +4 when Ball1 is holed first
		// there.
		string output = Game.Play(2, "wait 0.1", Game.Tap, Game.Tap, Game.Tap, Game.Tap, Game.Tap[0], Game.Tap[1], "hit Ball1 Hole", "show Course1",
			Game.Tap, Game.Tap, "hit Ball2 Hole", "show Course1", NextCourse, "wait 0.5", "hit Ball1 Hole", "show Course2");
		Assert.Equal(new[] { "0", "+1" }, Game.Texts(output, "Course1"));
		Assert.Contains("text \"+4\"", Game.Shows(output, "Course2")[0]);
	}

	[Fact]
	public void HeldLongerStrikesHarder() {
		string output = Game.Play(2, "wait 0.1", Game.Stroke(0.2f), "wait 5", "show Ball1", Game.Stroke(0.8f), "wait 5", "show Ball2");
		// Ball2's resting z after a 0.8 s hold must exceed Ball1's after a 0.2 s hold by more than
		// 4.
		Assert.True(Game.Position(Game.Shows(output, "Ball2")[0])[2] - Game.Position(Game.Shows(output, "Ball1")[0])[2] > 4);
	}

	[Fact]
	public void FacebookScoreIsPostedOnlyWhenBetter() {
		string output = Game.Play(1, "wait 0.1", "call FBController LogIn", "call FBController SendScore 5", "wait 0.1", "call FBController SendScore 3",
			"call FBController SendScore 8", Game.Navigate(432), HoleOut, HoleOut, HoleOut);
		// After 5, SendScore 3 posts nothing and 8 is posted; the end of the round posts 10 but
		// not the lower -6, and since the pattern takes negative scores, a posted -6 would show.
		Assert.Equal(new[] { "5", "8", "10" }, Regex.Matches(output, "POST /me/scores score=(-?\\d+)").Select(m => m.Groups[1].Value));
		Assert.Contains("Analytics gameOver: score = -6", output);
	}

	[Fact]
	public void EscapeGoesBackAndQuitsFromTheMenu() {
		// Navigate(144) moves the camera to 26.67, Escape brings it back to 0, and a second Escape
		// on the home panel quits, after which the last show prints nothing.
		string output = Game.Play(1, "wait 0.1", Game.Navigate(144), "key Escape", "wait 2", "show \"Main Camera\"", "key Escape", "show \"Main Camera\"");
		Assert.Single(Game.Shows(output, "Main Camera"));
		Assert.Equal(0, Game.Position(Game.Shows(output, "Main Camera")[0])[0], 2);
		Assert.Contains("Application.Quit", output);
		// In a second run, Escape during obstacle placement must bring Main Camera back.
		output = Game.Play(2, "wait 0.1", "call ItemPlacement ObstacleBTN", "key Escape", "show \"Main Camera\"");
		Assert.StartsWith("Main Camera: active", Game.Shows(output, "Main Camera")[0]);
	}

	[Fact]
	public void AtMostThreeObstaclesArePlaced() {
		string output = Game.Play(2, "wait 0.1", "call ItemPlacement ObstacleBTN", "call ItemPlacement PlaceMine", "call ItemPlacement PlaceMine",
			"call ItemPlacement PlaceMine", "call ItemPlacement PlaceMine", "call ItemPlacement returnBTN",
			"hit Ball1 DragMine", "hit Ball1 DragMine", "hit Ball1 DragMine", "hit Ball1 DragMine");
		// Four PlaceMine calls should yield three mines and each hit removes one, so only the
		// fourth hit finds no DragMine.
		Assert.Single(Regex.Matches(output, "no object DragMine"));
	}
}
