/*
 * Plays the endless run in the Main-unlimited scene, which the constructor loads fresh for each
 * test. Cols exposes the controller's platform columns, and Col and Of search them by platform
 * type. At teleports the bear to a column, and Touch feeds screen touches and then steps frames,
 * so a test reaches a chosen obstacle without waiting for the bear to run there. Results waits for
 * the pause view, which also shows the records at the end of a run. Saved records are read back
 * through PlayerPrefsManager and the UI texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
    public RunTests()
    {
        World.Fresh();
        World.Start("Main-unlimited");
        World.Frames(1);
    }

    /// <summary>
    /// Indexed first by column, then by the platforms in that column. A column can hold more than
    /// one platform, such as an ice block with a star.
    /// </summary>
    static Platform[][] Cols
    {
        get { return GameController.Instance().platforms; }
    }

    static GameObject Bear
    {
        get { return Hero.Instance.gameObject; }
    }

    static void Go()
    {
        World.Find("Controller").GetComponent<ButtonAction>().StartGame();
        World.Frames(1);
    }

    /// <summary>
    /// Sets the bear's x to (i - 0.4) * 1.28, so i = 5 gives 5.888. A y of -4 drops the bear below
    /// the platforms, which the tests use to end a run by falling. One frame then lets the game
    /// react.
    /// </summary>
    static void At(int i, float y = 0.5f)
    {
        Bear.transform.position = new Vector3((i - 0.4f) * 1.28f, y, -101);
        World.Frames(1);
    }

    /// <summary>
    /// A pair of touches, used below as the double tap, is stepped for 8 frames; any other count
    /// gets 2.
    /// </summary>
    static void Touch(params float[] xs)
    {
        Host.SetTouches(xs);
        World.Frames(xs.Length == 2 ? 8 : 2);
    }

    /// <summary>
    /// Returns the first column at or after from that holds a platform of any given type. First
    /// throws if there is none, which fails the test.
    /// </summary>
    static int Col(int from, params int[] types)
    {
        return Enumerable.Range(from, Cols.Length - from).First(i => Cols[i].Any(p => types.Contains(p.platformType)));
    }

    /// <summary>
    /// Returns the first platform of the given types in column i. It is used after Col has found a
    /// column that holds one.
    /// </summary>
    static Platform Of(int i, params int[] types)
    {
        return Cols[i].First(p => types.Contains(p.platformType));
    }

    static string Text(string path)
    {
        return World.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Allows up to 300 frames for the pause view, the screen whose Distance, Best and Gain texts
    /// the result tests read.
    /// </summary>
    static bool Results()
    {
        return World.Until(() => World.Find("Canvas/PauseView").activeSelf, 300);
    }

    [Fact]
    public void RunIsBuiltFromLevelsAndTheBearRunsOverIt()
    {
        // The run opens with three single platforms of type 1 and ends with one of type 12. The
        // controller reports that last column as its end index.
        int end = Cols.Length - 1;
        Assert.All(Cols.Take(3), c => Assert.Equal(1, c.Single().platformType));
        Assert.Equal(12, Cols[end].Single().platformType);
        Assert.Equal(end, GameController.Instance().GetEndIndex());
        Assert.Same(World.Find("Platforms/Platform7").GetComponent<Platform>(), Cols[7][0]);
        World.Frames(30);
        // Thirty frames before Go leave the bear at x = 0, so it does not run until StartGame.
        Assert.Equal(0f, Bear.transform.position.x);
        Go();
        World.Frames(60);
        // After 60 frames the bear is on column 2. The distance, its label and the camera's x all
        // follow the bear's index and position.
        Assert.Equal(2, Hero.currentIndex);
        Assert.Equal(2, Distance.Instance.Number);
        Assert.Equal("2", Text("Canvas/Data/Distance/Number"));
        Assert.Equal(Bear.transform.position.x, Camera.main.transform.position.x);
        Assert.InRange(World.Find("TriggerLine").transform.position.x - Bear.transform.position.x, 1.9f, 2.1f);
        // Finds the first column from 3 that has a platform with added set. The bear is placed two
        // columns before it, where the matching guide's first text must show.
        int g = Enumerable.Range(3, end).First(i => Cols[i].Any(p => p.added != ""));
        At(g - 2);
        LanguageConfig l = Language.Instance.GetLanguageConfig();
        string added = Cols[g].First(p => p.added != "").added;
        // Any added value other than Up, Down or BrokenIce falls back to the trap guide list.
        GuideText[] hint = added == "Up" ? l.guide_up : added == "Down" ? l.guide_down : added == "BrokenIce" ? l.guide_brokenIce : l.guide_trapBotoom;
        Assert.Equal(hint[0].text, Text("Canvas/Guide/Text"));
        Assert.True(World.Find("Canvas/Guide/Text").activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TouchesMoveTheIceAheadAndDoubleTapClearsIt()
    {
        Go();
        // Types 2, 4, 13 and 14 are the platforms that a touch raises or lowers.
        int m = Col(3, 2, 4, 13, 14);
        Platform p = Of(m, 2, 4, 13, 14);
        int h = p.platformHeight;
        float y = p.transform.position.y;
        At(m - 2);
        // A touch at x 1500 raises the platform one height step, which is 0.64 in y. Six touches
        // at x 100 then bring it to height 0, which is h * 0.64 below its starting y.
        Touch(1500);
        Assert.Equal(h + 1, p.platformHeight);
        Assert.Equal(y + 0.64f, p.transform.position.y, 3);
        for (int i = 0; i < 6; i++)
        {
            Touch(100);
        }
        Assert.Equal(0, p.platformHeight);
        Assert.Equal(y - h * 0.64f, p.transform.position.y, 3);
        int t = Col(m + 1, 7, 8);
        GameObject trap = Of(t, 7, 8).transform.Find("Trap").gameObject;
        At(t - 2);
        // Touches at 100 and 1800 together act as the double tap. Here it removes the trap's
        // BoxCollider2D. On the type 5 or 6 ice below, it sets preOperation, and the bear then
        // lands there alive.
        Touch(100, 1800);
        Assert.Null(trap.GetComponent<BoxCollider2D>());
        int b = Col(t + 1, 5, 6);
        Platform ice = Of(b, 5, 6);
        At(b - 2);
        Touch(100, 1800);
        Assert.True(ice.preOperation);
        Assert.True(Host.Collide(Bear, ice.gameObject));
        Assert.False(Hero.Instance.isDie);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StarIsCollectedIntoEnergy()
    {
        Go();
        // Takes the first active star (type 11) in any column. Triggering it adds one to the run's
        // gain, updates the label and hides the star.
        Platform star = Cols.SelectMany(c => c).First(p => p.platformType == 11 && p.gameObject.activeSelf);
        Assert.True(Host.Trigger(Bear, star.gameObject));
        Assert.Equal(1, Energy.Instance().GainNumber);
        Assert.Equal("1", Text("Canvas/Data/Energy/Number"));
        Assert.False(star.gameObject.activeSelf);
    }

    [Fact]
    public void TrapDeathShowsResultsAndSavesRecords()
    {
        // With 5 saved before the run, one star collected before the trap death leaves 6 saved and
        // a gain of 1.
        PlayerPrefsManager.SetEnergyMe(5);
        Energy.Instance().ReStart();
        Go();
        // At(12) sets the distance that is saved as the record, and the trap is searched from
        // column 13 onward.
        At(12);
        Platform star = Cols.SelectMany(c => c).First(p => p.platformType == 11 && p.gameObject.activeSelf);
        Host.Trigger(Bear, star.gameObject);
        int t = Col(13, 7, 8);
        Assert.True(Host.Collide(Bear, Of(t, 7, 8).transform.Find("Trap").gameObject));
        Assert.True(Hero.Instance.isDie);
        Assert.True(Results());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(12, PlayerPrefsManager.GetUnlimitedDistance());
        Assert.Equal(6, PlayerPrefsManager.GetEnergyMe());
        Assert.Equal("12", Text("Canvas/PauseView/Data/Distance/Right/Text"));
        Assert.Equal("12", Text("Canvas/PauseView/Data/Best/Right/Text"));
        Assert.Equal("1", Text("Canvas/PauseView/Data/Gain/Right/Text"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FallOrEndPlatformEndsTheRunWithResults()
    {
        Go();
        At(5);
        // Dropping the bear to y = -4 at column 5 kills it and saves 5 as the unlimited distance.
        At(5, -4);
        Assert.True(Hero.Instance.isDie);
        Assert.True(Results());
        Assert.Equal(5, PlayerPrefsManager.GetUnlimitedDistance());
        // Rebuilds the world to test the end platform alone. Touching the last column's platform
        // shows the results and stops time without killing the bear.
        World.Fresh();
        World.Start("Main-unlimited");
        World.Frames(1);
        Go();
        At(7);
        Assert.True(Host.Collide(Bear, Cols.Last()[0].gameObject));
        Assert.False(Hero.Instance.isDie);
        Assert.True(World.Find("Canvas/PauseView").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("7", Text("Canvas/PauseView/Data/Distance/Right/Text"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseStopsTheBearAndBackKeyLeavesForStart()
    {
        Go();
        // While paused the time scale is 0, and the bear's x stays the same over 10 frames.
        // Resuming lets it move on and hides the pause view.
        Pause.Instance.PauseGame();
        float x = Bear.transform.position.x;
        World.Frames(10);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(x, Bear.transform.position.x);
        Assert.True(World.Find("Canvas/PauseView").activeSelf);
        Pause.Instance.ReusmeGame();
        World.Frames(10);
        Assert.True(Bear.transform.position.x > x);
        Assert.False(World.Find("Canvas/PauseView").activeSelf);
        // Escape and BackClick both return to Start. BackClick is tested after loading the run
        // scene again.
        Host.PressKey(KeyCode.Escape);
        Assert.True(World.Until(() => Host.ActiveScene == "Start", 10));
        World.Start("Main-unlimited");
        World.Frames(1);
        Pause.Instance.BackClick();
        Assert.True(World.Until(() => Host.ActiveScene == "Start", 10));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RestartInPlaceAfterARunAndSceneRestart()
    {
        Go();
        At(6);
        At(6, -4);
        Assert.True(Results());
        // ReStart, in the same scene, puts the bear, index, distance and gain back to 0. The
        // record label keeps 6 from the run before.
        Pause.Instance.ReStart();
        World.Frames(30);
        Assert.Equal(0f, Bear.transform.position.x);
        Assert.Equal(0, Hero.currentIndex);
        Assert.Equal(0, Distance.Instance.Number);
        Assert.Equal(0, Energy.Instance().GainNumber);
        Assert.Equal("6", Text("Canvas/Data/Distance/Record"));
        Assert.False(World.Find("Canvas/PauseView").activeSelf);
        Go();
        World.Frames(60);
        Assert.Equal(2, Distance.Instance.Number);
        GameObject controller = World.Find("Controller");
        // RestartGame reloads the scene, so Controller is a new object and the run has not begun.
        controller.GetComponent<ButtonAction>().RestartGame();
        World.Frames(2);
        Assert.NotEqual(controller, World.Find("Controller"));
        Assert.False(Hero.Instance.isGameBegin);
        // A run set to begin at column 3 restarts there, and however often it restarts, the
        // column 6 + 3 behind the bear is the one recycled.
        Hero.Instance.startIndex = 3;
        for (int r = 0; r < 2; r++)
        {
            Go();
            At(8, -4);
            Assert.True(Results());
            Pause.Instance.ReStart();
            World.Frames(30);
            Assert.Equal(3, Hero.currentIndex);
        }
        Go();
        // With the bear at column 14, the column 6 + 3 behind it is 14 - 9 = 5.
        At(14);
        Assert.False(Cols[5][0].gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TapsWorkOnlyWhileRunningWithinBoundsAndFittingTraps()
    {
        int m = Col(3, 2, 4, 13, 14);
        Platform p = Of(m, 2, 4, 13, 14);
        GameObject hint = World.Find("Canvas/Guide/Text");
        // A touch before Go does nothing, so the platform stays at height 0.
        Touch(1500);
        Assert.Equal(0, p.platformHeight);
        Go();
        At(m - 2);
        // A touch at 100 on a platform already at 0 leaves the guide text showing. Six touches at
        // 1500 then leave it at height 4, and the guide is hidden.
        Touch(100);
        Assert.True(hint.activeSelf);
        for (int i = 0; i < 6; i++)
        {
            Touch(1500);
        }
        Assert.Equal(4, p.platformHeight);
        Assert.False(hint.activeSelf);
        Pause.Instance.PauseGame();
        // Touches are ignored while paused, so the height stays 4.
        Touch(100);
        Assert.Equal(4, p.platformHeight);
        Pause.Instance.ReusmeGame();
        // A double tap clears a type 10 obstacle, so the bear does not collide with it. On type 9
        // the bear still collides and dies.
        int c = Col(m + 1, 10);
        At(c - 2);
        Touch(100, 1800);
        Assert.False(Host.Collide(Bear, Of(c, 10).gameObject));
        int t = Col(c + 1, 9);
        At(t - 2);
        Touch(100, 1800);
        Assert.True(Host.Collide(Bear, Of(t, 9).gameObject));
        Assert.True(Hero.Instance.isDie);
    }

    [Fact]
    public void StarHidesBehindIceAtOrAboveItsHeight()
    {
        Go();
        // Looks for a column of exactly two platforms: a type 4 ice and an active second platform,
        // which is the star that Of(s, 11) takes.
        int s = Enumerable.Range(3, Cols.Length - 3).First(i => Cols[i].Length == 2 && Cols[i].Any(p => p.platformType == 4) && Cols[i][1].gameObject.activeSelf);
        Platform ice = Of(s, 4);
        Platform star = Of(s, 11);
        At(s - 2);
        // Once the ice reaches the star's height the star is hidden, and the next touch at 1500
        // shows it again.
        while (ice.platformHeight < star.platformHeight)
        {
            Touch(1500);
        }
        Assert.False(star.gameObject.activeSelf);
        Touch(1500);
        Assert.True(star.gameObject.activeSelf);
        Platform shelter = Cols.SelectMany(c => c).First(p => p.platformType == 1 && p.platformHeight > star.platformHeight);
        // SetEnergyActive also hides the star when it is given a type 1 platform taller than the
        // star.
        PlatformPool.SetEnergyActive(new[] { shelter, star });
        Assert.False(star.gameObject.activeSelf);
    }

    [Fact]
    public void RecordsKeepTheBestAndAddEnergyOncePerRun()
    {
        Go();
        At(12);
        Host.Trigger(Bear, Cols.SelectMany(c => c).First(p => p.platformType == 11 && p.gameObject.activeSelf).gameObject);
        GameObject trap = Of(Col(13, 7, 8), 7, 8).transform.Find("Trap").gameObject;
        // The first run hits the trap twice and the end platform once, yet saved energy counts one
        // star per run. Two runs give 2, and the best distance stays 12 from the first run.
        Host.Collide(Bear, trap);
        Host.Collide(Bear, trap);
        Host.Collide(Bear, Cols.Last()[0].gameObject);
        Assert.True(Results());
        Pause.Instance.ReStart();
        Go();
        At(4);
        Host.Trigger(Bear, Cols.SelectMany(c => c).First(p => p.platformType == 11 && p.gameObject.activeSelf).gameObject);
        At(4, -4);
        Assert.True(Results());
        Assert.Equal(12, PlayerPrefsManager.GetUnlimitedDistance());
        Assert.Equal(2, PlayerPrefsManager.GetEnergyMe());
        Assert.Equal("2", Text("Canvas/Data/Energy/Number"));
        Assert.Equal("12", Text("Canvas/PauseView/Data/Best/Right/Text"));
    }

    [Fact]
    public void RestartFromAPauseDuringTheSplashRunsOnAndFollowsAgain()
    {
        Go();
        // Three columns before the end, the trigger line is hidden after 90 frames. A trap hit is
        // followed by a pause, a resume and Go. These must start a normal run again: distance 4
        // after 120 frames, the camera on the bear and the trigger line back.
        At(Cols.Length - 3);
        World.Frames(90);
        Assert.False(TriggerLine.Instance().gameObject.activeSelf);
        Assert.True(Host.Collide(Bear, Of(Col(3, 7, 8), 7, 8).transform.Find("Trap").gameObject));
        World.Frames(45);
        World.Find("Canvas/PauseButton").GetComponent<PauseButton>().Click();
        Pause.Instance.ReusmeGame();
        Go();
        World.Frames(120);
        Assert.False(World.Find("Canvas/PauseView").activeSelf);
        Assert.Equal(4, Distance.Instance.Number);
        Assert.Equal(Bear.transform.position.x, Camera.main.transform.position.x);
        Assert.True(TriggerLine.Instance().gameObject.activeSelf);
    }

    [Fact]
    public void LeavingAPausedRunLetsTheNextRunPlay()
    {
        // Leaves with Escape while paused and then replays from Start. The pause must not carry
        // over, so the next run reaches distance 1 in 30 frames.
        Go();
        Pause.Instance.PauseGame();
        Host.PressKey(KeyCode.Escape);
        Assert.True(World.Until(() => Host.ActiveScene == "Start", 10));
        Host.MouseDown(World.Find("PlayButton"));
        Host.MouseUp(World.Find("PlayButton"));
        Assert.True(World.Until(() => Host.ActiveScene == "Main-unlimited", 10));
        World.Frames(1);
        Go();
        World.Frames(30);
        Assert.Equal(1, Distance.Instance.Number);
    }
}
