/*
 * Drives the Start scene through several features. These are the first-launch captions and country
 * choice, the bear and gauge chosen from world energy, sign-in, the update prompt, renaming, the
 * ranking board and the sprite buttons. Launch sets up a returning player's saved preferences,
 * loads a scene and waits until Start is active. Users creates other accounts on the server, so
 * names can collide and ranking pages fill. Rows, Shown and Label read the grid rows by child
 * path. Printed captures console output, where the game writes the URLs it opens and its social
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DragonBones;
using HttpManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The person and country grids under this board hold one child per ranking row.
    /// </summary>
    const string Board = "Canvas/Ranking/Background/";
    const string Persons = Board + "RankPersion/RankPersion/Grids";
    const string Countries = Board + "RankCountry/RankCountry/Grids";

    public StartTests()
    {
        World.Fresh();
    }

    static T Get<T>(string path)
    {
        return World.Find(path).GetComponent<T>();
    }

    // A later launch; from the loading scene, its game info and market come as the game sets them.
    static void Launch(string country, long global = 0, long energyMe = 0, string scene = "Start", bool tapTap = false)
    {
        // Marks the player as not new, fixes the energy goal at 1000000 and sets the world and own
        // energy before loading.
        PlayerPrefsManager.SetIsFirstIn(1);
        PlayerPrefsManager.SetCountryCode(country);
        PlayerPrefsManager.SetEnergyGoal(1000000);
        PlayerPrefsManager.SetEnergyGlobal(global);
        PlayerPrefsManager.SetEnergyMe(energyMe);
        World.Start(scene, tapTap);
        Assert.True(World.Until(() => Host.ActiveScene == "Start"));
        World.Frames(1);
    }

    static bool SignedIn()
    {
        return World.Until(() => AppData.Instance().isSetUserModel);
    }

    static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        // Console output is redirected only while the action runs, then restored, so the caller
        // gets exactly what the action printed.
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        action();
        Console.SetOut(old);
        return writer.ToString();
    }

    static string Name()
    {
        // Builds a name from U plus the first 8 hex digits of a new GUID, so it is not yet taken
        // on the server.
        return "U" + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    static void Users(params string[] names)
    {
        int done = 0;
        foreach (string name in names)
        {
            // Signs each name in as a JP player, using the name as both display name and oauth id.
            // It counts replies until all have come back.
            new HttpAuth().request(new Dictionary<string, string> { { "countryCode", "JP" }, { "displayName", name }, { "oauthId", name } }, m => done++);
        }
        Assert.True(World.Until(() => done == names.Length));
    }

    static Transform[] Rows(string path)
    {
        Transform grids = World.Find(path).transform;
        return Enumerable.Range(0, grids.childCount).Select(i => grids.GetChild(i)).ToArray();
    }

    static int Shown(string path)
    {
        return Rows(path).Count(r => r.gameObject.activeSelf);
    }

    static string[] Bears()
    {
        // Returns which of the three logo bears are visible in the hierarchy. The tests expect
        // exactly one of them.
        return new[] { "Bear1", "Bear2", "Bear3" }.Where(b => World.Find("Canvas/LogoAndYear/LOGO/" + b).activeInHierarchy).ToArray();
    }

    static bool Active(string path)
    {
        return World.Find(path).activeSelf;
    }

    static void Click(string button)
    {
        GameObject go = World.Find(button);
        Host.MouseDown(go);
        Host.MouseUp(go);
        // Two frames after the press and release let the button's handler run.
        World.Frames(2);
    }

    static string Label(Transform row, string path)
    {
        return row.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void FirstLaunchWaitsForCountryThenSignsInWithIt()
    {
        // No IsFirstIn is set, so this is a first launch. The captions play one after another up
        // to the last. The logo does not animate and the energy stays hidden until a country is
        // confirmed.
        World.Start("Start");
        World.Frames(90);
        Assert.True(Get<Animation>("Canvas/Caption/2").isPlaying);
        Assert.False(Get<Animation>("Canvas/Caption/3").isPlaying);
        World.Frames(600);
        Assert.True(Get<Animation>("Canvas/Caption/12").isPlaying);
        World.Frames(200);
        Assert.True(Active("Canvas/Caption"));
        Assert.False(Get<Animation>("Canvas/LogoAndYear").isPlaying);
        Assert.False(Active("Canvas/Energy"));

        StartAnim anim = Get<StartAnim>("StartAnim");
        anim.SelectCountry();
        Assert.False(Active("Canvas/Caption"));
        Transform[] items = Rows("Canvas/Country/Background/Background/Grids");
        // The country list holds these six entries in this order, and each flag sprite is named
        // after its country.
        Assert.Equal(new[] { "中国", "美国", "日本", "英国", "法国", "德国" }, items.Select(i => Label(i, "Bg/countryname")));
        Assert.Equal("美国", items[1].Find("Bg/country").GetComponent<Image>().sprite.name);
        // Confirming with no country selected keeps the panel open.
        anim.CountrySelectConfirm();
        Assert.True(Active("Canvas/Country"));

        // Sign-in finishes before a country is chosen. Picking the second entry and confirming
        // saves US, starts the logo and shows the energy. The signed-in user model then reads US.
        Assert.True(SignedIn());
        items[1].GetComponent<CountryData>().Select();
        anim.CountrySelectConfirm();
        Assert.Equal("US", PlayerPrefsManager.GetCountryCode());
        Assert.False(Active("Canvas/Country"));
        Assert.True(Get<Animation>("Canvas/LogoAndYear").isPlaying);
        Assert.True(Active("Canvas/Energy"));
        Assert.True(World.Until(() => AppData.Instance().userModel.countryCode == "US"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnsetCountryReadsEmptyAndAsksForItOnLaterLaunch()
    {
        PlayerPrefsManager.SetIsFirstIn(1);
        World.Start("Start");
        World.Frames(1);
        // With no saved country the code reads as the empty string, and the last caption plays
        // even on a later launch.
        Assert.Equal(string.Empty, PlayerPrefsManager.GetCountryCode());
        Assert.True(Get<Animation>("Canvas/Caption/12").isPlaying);
        // Without a country, Ranking does not open the rename panel, while SelectCountry does open
        // the country panel.
        Get<UIStart>("Canvas").Ranking();
        Assert.False(Active("Canvas/ChangeName"));
        Get<StartAnim>("StartAnim").SelectCountry();
        Assert.True(Active("Canvas/Country"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LaterLaunchShowsBearAndGaugeByWorldEnergy()
    {
        // A world energy of 350000 shows Bear2. It sets the armature progress to 0.65 and the
        // gauge animation time near it, and it lights the shine and overlay.
        Launch("CN", 350000, 5);
        Assert.Equal(new[] { "Bear2" }, Bears());
        Assert.Equal(0.65f, Get<UnityArmatureComponent>("StartAnim").animation.progress, 4);
        Assert.InRange(Get<Animation>("Canvas/Temperature")["TemperatureNew"].time, 0.64f, 0.67f);
        Assert.True(Active("Canvas/Temperature/Shine"));
        Assert.True(Active("Canvas/TemperatureOverlay"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BearAndRankGuideRules()
    {
        // Each tuple gives the world energy, the expected bear, the own energy, the saved rank
        // guide flag and whether the shine shows. 300000 shows Bear1, 450000 and 2000000 show
        // Bear3, and only 2000000 shines.
        foreach ((long global, string bear, long me, int guide, bool shine) in new[] { (300000L, "Bear1", 0L, 0, false), (450000L, "Bear3", 5L, 1, false), (2000000L, "Bear3", 5L, 0, true) })
        {
            World.Fresh();
            PlayerPrefs.SetInt("RANK_GUIDE", guide);
            Launch("CN", global, me);
            Assert.Equal(new[] { bear }, Bears());
            Assert.Equal(shine, Active("Canvas/Temperature/Shine"));
            Assert.Equal(shine, Active("Canvas/TemperatureOverlay"));
        }
        // This checks the state left by the last case, where world energy is 2000000 and the guide
        // flag is 0.
        Assert.Equal(0f, Get<UnityArmatureComponent>("StartAnim").animation.progress);
    }

    [Fact]
    public void SignInSavesUserAndTakesHigherServerEnergy()
    {
        Launch("CN");
        Assert.True(SignedIn());
        // The first sign-in saves the environment's player name as the user's name.
        Assert.Equal(Environment.GetEnvironmentVariable("PLAYER_NAME"), PlayerPrefsManager.GetUerInfo().name);

        string device = Environment.GetEnvironmentVariable("DEVICE_ID");
        foreach (long local in new[] { 0L, 100L })
        {
            World.Fresh();
            // Fresh creates a new device id, so the old one is restored. The saved user then pairs
            // this device id with the uid that was signed in.
            Environment.SetEnvironmentVariable("DEVICE_ID", device);
            Launch("CN", 0, local, Scenes.Loading, tapTap: true);
            Assert.True(SignedIn());
            UserModel user = PlayerPrefsManager.GetUerInfo();
            Assert.Equal(device + AppData.Instance().userModel.uid, user.name + user.uid);
            // In the first pass the server's 0 stays and 500 is uploaded. In the second pass, with
            // 100 saved locally, the higher 500 from the server wins and shows on the energy text.
            long expected = local == 0 ? 0 : 500;
            Assert.Equal(expected, PlayerPrefsManager.GetEnergyMe());
            Assert.Equal(expected.ToString(), Get<Text>("Canvas/Energy/Text").text);
            if (local == 0)
            {
                bool uploaded = false;
                Dictionary<string, string> args = new Dictionary<string, string> { { "uid", user.uid }, { "token", user.token }, { "data", "[{\"energy\":500,\"position\":1}]" } };
                new HttpUploadData().request(args, m => uploaded = m.energy == 500);
                Assert.True(World.Until(() => uploaded));
            }
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GameInfoUpdatePromptCancelAndOpenAddress()
    {
        // Launching from the loading scene shows the update panel. Ensure prints the open-URL line
        // with the server's download address, and Cancel hides the panel.
        Launch("CN", scene: Scenes.Loading);
        Assert.True(World.Until(() => Active("Canvas/Update")));
        VersionUpdate update = Get<VersionUpdate>("Canvas/Update");
        Assert.Contains("open URL: http://localhost/download", Printed(update.Ensure));
        update.Cancel();
        Assert.False(Active("Canvas/Update"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RenameBeforeFirstRanking()
    {
        // Another account already has this name, so submitting it shows "name is taken". An empty
        // name leaves that error unchanged for 60 frames. A fresh name opens the ranking and saves
        // rename as 1.
        string other = Name();
        Users(other);
        Launch("CN");
        Assert.True(SignedIn());
        UIStart start = Get<UIStart>("Canvas");
        start.Ranking();
        Assert.True(Active("Canvas/ChangeName"));
        InputField input = Get<InputField>("Canvas/ChangeName/Bg/InputArea/InputField");
        Text error = Get<Text>("Canvas/ChangeName/ErrorInfo");
        input.text = other;
        start.NameEditConfirm();
        Assert.True(World.Until(() => error.text == "name is taken"));
        input.text = string.Empty;
        start.NameEditConfirm();
        World.Frames(60);
        Assert.Equal("name is taken", error.text);

        input.text = Name();
        start.NameEditConfirm();
        Assert.True(World.Until(() => Active("Canvas/Ranking")));
        Assert.False(Active("Canvas/ChangeName"));
        Assert.Equal(1, PlayerPrefsManager.GetRename());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RankingTabsPagesReopenAndProgress()
    {
        // Twenty-one other players plus this one give more person rows than the 20 that one page
        // shows.
        Users(Enumerable.Range(0, 21).Select(i => Name()).ToArray());
        Launch("CN", 15154);
        Assert.True(SignedIn());
        PlayerPrefsManager.SetRename(1);
        UIStart start = Get<UIStart>("Canvas");
        start.Ranking();
        Ranking ranking = Get<Ranking>("Canvas/Ranking");
        GameObject loading = World.Find("Canvas/Ranking/Loading");
        Func<bool> idle = () => !loading.activeSelf;
        RectTransform progress = Get<RectTransform>(Board + "Banner/progress");
        Assert.True(World.Until(idle));
        // With world energy 15154 the progress bar is 20 wide. After it is set to 500000 below,
        // the bar is 660 wide.
        Assert.Equal(20f, progress.sizeDelta.x);

        GameObject scroll = World.Find(Board + "RankPersion/RankPersion");
        // A drag ending at 0.5 loads nothing. Drags ending at -0.1 load more pages until the row
        // count stops growing, and one more drag leaves the loading circle off.
        Host.EndDrag(scroll, 0.5f);
        Assert.True(idle());
        int rows;
        do
        {
            rows = Rows(Persons).Length;
            Host.EndDrag(scroll, -0.1f);
        }
        while (World.Until(idle) && Rows(Persons).Length > rows);
        Assert.True(rows > 21);
        Host.EndDrag(scroll, -0.1f);
        Assert.True(idle());
        string me = Board + "RankPersion/Me/";
        string name = Environment.GetEnvironmentVariable("PLAYER_NAME");
        Assert.Equal(name, Get<Text>(me + "Username").text);
        // The player's own row is somewhere in the grid, and the Me bar shows the same rank text
        // as that row.
        Transform mine = Rows(Persons).Single(r => Label(r, "Bg/userName") == name);
        Assert.Equal(Label(mine, "Bg/Sort/Text"), Get<Text>(me + "Sort/Text").text);

        ranking.CountryRanking();
        Assert.False(Active(Board + "RankPersion"));
        Assert.True(World.Until(idle));
        // China's country row shows its energy as a percentage, and the country tab's Me bar shows
        // the same value.
        Transform cn = Rows(Countries).Single(r => Label(r, "Bg/Country/Text") == "中国");
        Assert.EndsWith("%", Label(cn, "Bg/Energy/Percent"));
        Assert.Equal(Label(cn, "Bg/Energy/Percent"), Get<Text>(Board + "RankCountry/Me/Energy/Percent").text);
        int countries = Rows(Countries).Length;

        ranking.Close();
        // Closing hides every row in both grids.
        Assert.Equal(0, Shown(Persons) + Shown(Countries));
        PlayerPrefsManager.SetEnergyGlobal(500000);
        start.Ranking();
        Assert.True(World.Until(idle));
        Assert.Equal(660f, progress.sizeDelta.x, 2);
        // Only page 1 is fetched again; rows of later pages stay hidden, also across tab switches.
        Assert.Equal(20, Shown(Persons));
        ranking.CountryRanking();
        Assert.True(World.Until(idle));
        Assert.Equal(countries, Shown(Countries));
        ranking.PersionRanking();
        Assert.Equal(20, Shown(Persons));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpriteButtonsSwitchScenesAndShowLeaderboard()
    {
        Launch("CN");
        Assert.True(SignedIn());
        // The Game Center button prints its sign-in line. The other buttons then go to Setting,
        // back to Start and into the run scene, in that order.
        Assert.Contains("[sign-in] leaderboards", Printed(() => Click("GameCenterButton")));
        foreach ((string button, string scene) in new[] { ("SettingButton", "Setting"), ("BackButton", "Start"), ("PlayButton", "Main-unlimited") })
        {
            Click(button);
            Assert.Equal(scene, Host.ActiveScene);
        }
        Assert.Empty(Host.Errors);
    }
}
