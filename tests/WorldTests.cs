/*
 * Checks scene systems beside the run rules: weather draws, music and effect sounds, moving
 * scenery and reacting ice, achievements and leaderboards, and the flash hooks. The weather is
 * driven by setting Hero.currentIndex directly, one frame per index, so draws happen at chosen
 * columns without a run. AnyRoot and Host.Roots inspect the scene's root objects. A played effect
 * sound appears among them as an object named Audio: followed by the clip.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests
{
    public WorldTests()
    {
        World.Fresh();
    }

    static bool AnyRoot(string name)
    {
        return Host.Roots.Any(r => r.name == name && r.activeSelf);
    }

    [Fact]
    public void WeatherDrawsEachKindOnceUntilReset()
    {
        World.Start("Main-unlimited");
        World.Frames(1);
        WeatherManager weather = WeatherManager.Instance();
        GameObject rain = weather.Rain.transform.Find("SubRan").gameObject;
        GameObject meteor = Host.Roots.First(r => r.name == "MeteorStar");
        Material sky = World.Find("BackgroundNight/skyNight1").GetComponent<SpriteRenderer>().material;
        // Show activates the meteor, which deactivates itself within 1000 frames at a y below
        // 2.45.
        Meteor.Instance().Show();
        World.Frames(1);
        Assert.True(meteor.activeSelf);
        Assert.True(World.Until(() => !meteor.activeSelf, 1000));
        Assert.True(meteor.transform.position.y < 2.45f);
        ParticleSystem drops = rain.GetComponent<ParticleSystem>();
        Animator moon = World.Find("Moon").GetComponent<Animator>();
        // Reports whether snow shows, whether rain shows with emission on, and whether the meteor
        // shows. A change from false to true across one frame counts as one start.
        Func<bool[]> shown = () => new[] { weather.Snow.activeSelf, rain.activeSelf && drops.emission.enabled, meteor.activeSelf };
        int[] seen = new int[3];
        // Runs fourteen cycles of 120 columns. Cycle k = 0 draws at 60 and visits columns 60 to 79
        // and 121 to 139, the windows where a start and its stop fall.
        for (int k = 0; k < 14; k++)
        {
            // A weather starts 1 to 19 columns after the draw and stops 60 columns later.
            int draw = 60 + 120 * k;
            foreach (int index in Enumerable.Range(draw, 20).Concat(Enumerable.Range(draw + 61, 19)))
            {
                if (k == 6 && index > draw + 60)
                {
                    // A restart resets the weather while the seventh kind plays, before its stop.
                    weather.Reset();
                    World.Frames(30);
                    break;
                }
                bool[] before = shown();
                Hero.currentIndex = index;
                World.Frames(1);
                bool[] after = shown();
                for (int i = 0; i < 3; i++)
                {
                    seen[i] += !before[i] && after[i] ? 1 : 0;
                }
            }
            if (k == 7)
            {
                // The restart costs no cycle: the next draw (the night, with the tests' seed) plays.
                Assert.Equal(2, moon.triggers.Count(t => t == "MoonHidden"));
            }
        }
        // Across the fourteen draws, each of the three watched kinds started exactly twice, and
        // the moon was hidden twice.
        Assert.Equal(new[] { 2, 2, 2 }, seen);
        Assert.Equal(2, moon.triggers.Count(t => t == "MoonHidden"));
        // Every drawn weather has stopped: the second night's rain still falls 9 s after it began,
        // and no meteor comes back.
        bool nightRain = false;
        for (int i = 0; i < 900; i++)
        {
            World.Frames(1);
            nightRain |= rain.activeSelf && drops.emission.enabled;
            Assert.False(meteor.activeSelf);
        }
        Assert.True(nightRain);
        // The night sky's alpha ends at one of 0.3, 0.5 or 0.7.
        Assert.Contains(sky.color.a, new[] { 0.3f, 0.5f, 0.7f });
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MusicFollowsTheRunAndEffectsObeyTheSwitch()
    {
        // With music off, an effect sound creates no Audio: object. After switching music on and
        // reloading, the star clip appears, and the scene's Audio Source is the manager's
        // background source.
        PlayerPrefsManager.SettingMusicOff(true);
        World.Start("Main-unlimited");
        World.Frames(1);
        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_STAR, AudioType.AUDIOTYPE_EFFECT);
        Assert.DoesNotContain(Host.Roots, r => r.name.StartsWith("Audio:"));

        PlayerPrefsManager.SettingMusicOff(false);
        SceneManager.LoadScene("Main-unlimited");
        World.Frames(2);
        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_STAR, AudioType.AUDIOTYPE_EFFECT);
        Assert.True(AnyRoot("Audio:StarClip"));
        AudioSource music = World.Find("Audio Source").GetComponent<AudioSource>();
        Assert.Same(music, AudioManager.Instance.mBackgroundAudioMgr);
        // Background music plays after StartGame, stops while paused and plays again on resume.
        World.Find("Controller").GetComponent<ButtonAction>().StartGame();
        Assert.True(music.isPlaying);
        Pause.Instance.PauseGame();
        Assert.False(music.isPlaying);
        Pause.Instance.ReusmeGame();
        Assert.True(music.isPlaying);

        GameObject trap = World.Children(World.Find("Platforms").transform).First(t => t.GetComponent<TrapTop>() != null).gameObject;
        // A trap hit fades the music to 0.3 or below within 80 frames, and it then holds between
        // 0.27 and 0.3. ReStart sets it back to 1 at once.
        Assert.True(Host.Collide(World.Find("Hero"), trap));
        Assert.True(World.Until(() => music.volume <= 0.3f, 80));
        World.Frames(10);
        Assert.InRange(music.volume, 0.27f, 0.3f);
        Pause.Instance.ReStart();
        Assert.Equal(1f, music.volume);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SceneryMovesAndIceReactsToTheBear()
    {
        World.Start("Start");
        World.Frames(1);
        Transform stars = World.Find("Stars").transform;
        // Exactly 30 star children named xingxing are animating.
        Assert.Equal(30, World.Children(stars).Count(s => s.name == "xingxing" && s.GetComponent<Animation>().isPlaying));
        Transform rocks = World.Find("Rocks").transform;
        Func<GameObject[]> moving = () => World.Children(rocks).Select(t => t.gameObject).Where(g => g.activeSelf).ToArray();
        // Two rocks move at a time. One pushed to x = 11 deactivates, leaving one, and a second is
        // active again within 300 frames.
        Assert.True(World.Until(() => moving().Length == 2, 300));
        GameObject rock = moving()[0];
        Vector3 at = rock.transform.position;
        World.Frames(1);
        Assert.NotEqual(at, rock.transform.position);
        rock.transform.position = new Vector3(11, 0, 0);
        World.Frames(1);
        Assert.False(rock.activeSelf);
        Assert.Single(moving());
        Assert.True(World.Until(() => moving().Length == 2, 300));

        Transform star = World.Find("RotationStar/Star").transform;
        // A user model is set before the ranking panel opens. Over one frame the rotating star
        // turns with positive z and the loading circle with negative z.
        AppData.Instance().userModel = new UserModel { uid = "0", token = "0", name = "", countryCode = "", energy = "0" };
        World.Find("Canvas/Ranking").SetActive(true);
        Transform circle = World.Find("Canvas/Ranking/Loading").transform;
        Quaternion starAt = star.localRotation;
        Quaternion circleAt = circle.localRotation;
        World.Frames(1);
        Assert.True((Quaternion.Inverse(starAt) * star.localRotation).z > 0);
        Assert.True((Quaternion.Inverse(circleAt) * circle.localRotation).z < 0);

        SceneManager.LoadScene("Main-unlimited");
        World.Frames(2);
        Platform[] plats = World.Children(World.Find("Platforms").transform).Select(t => t.GetComponent<Platform>()).Where(p => p != null).ToArray();
        // Picks an ice platform past index 10 with type 1 or 2 that has a Stampede.
        Platform ice = plats.First(p => p.index > 10 && p.platformType <= 2 && p.GetComponent<Stampede>() != null);
        Transform floatIce = World.Find("FloatIce").transform;
        Transform piece = World.Children(floatIce).First(t => t.gameObject.activeSelf);
        float pieceX = piece.position.x;
        GameObject hero = World.Find("Hero");
        // A landing before StartGame adds no joint. After it, a double landing still makes exactly
        // one joint and a dynamic body. Recycle removes the joint and makes the body kinematic,
        // and this is checked twice.
        Host.Collide(hero, ice.gameObject);
        Assert.False(AnyRoot("SpringJiontConnect"));
        World.Find("Controller").GetComponent<ButtonAction>().StartGame();
        for (int i = 0; i < 2; i++)
        {
            Host.Collide(hero, ice.gameObject);
            Host.Collide(hero, ice.gameObject);
            Assert.Equal(1, Host.Roots.Count(r => r.name == "SpringJiontConnect" && r.activeSelf));
            Assert.Equal(RigidbodyType2D.Dynamic, ice.GetComponent<Rigidbody2D>().bodyType);
            ice.GetComponent<Stampede>().Recycle();
            Assert.False(AnyRoot("SpringJiontConnect"));
            Assert.Equal(RigidbodyType2D.Kinematic, ice.GetComponent<Rigidbody2D>().bodyType);
        }

        // As the camera moves past 0.5, the float ice stays within 0.1 behind the camera's x, and
        // its active piece drifts left.
        World.Frames(30);
        Assert.True(Camera.main.transform.position.x > 0.5f);
        Assert.InRange(floatIce.position.x, Camera.main.transform.position.x - 0.1f, Camera.main.transform.position.x);
        Assert.True(piece.position.x < pieceX);

        Platform icicle = plats.First(p => p.platformType == 3);
        // An icicle hitting the hero sets a sprite on the platform's Broken child.
        Host.Collide(icicle.transform.Find("Icicle").gameObject, hero);
        Assert.NotNull(icicle.transform.Find("Broken").GetComponent<SpriteRenderer>().sprite);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AchievementsReachTheSignedInPlayer()
    {
        for (int level = 1; level <= 8; level += 7)
        {
            // Saves level 1 with 29 deaths, 1 star and 41 tries, and level 8 with 22 deaths, 8
            // stars and 48 tries, each with one success. These give the sums 9, 51, 2 and 89
            // checked below.
            LevelItemInfo info = new LevelItemInfo { trackData = new TrackData { DieTimes = 30 - level, StarTimes = level, TryTimes = 40 + level, SuccessTimes = 1 } };
            PlayerPrefsExtend.Save("level" + level, info);
        }
        // Before authentication, InitData reports no progress or scores to Social.
        AppData.Instance().InitData();
        Assert.Empty(Social.Active.progress);
        Assert.Empty(Social.Active.scores);

        Social.localUser.Authenticate(ok => { });
        AppData.Instance().InitData();
        Assert.Equal((9, 51, 2, 89), (AppData.Instance().starsNum, AppData.Instance().dieNum, AppData.Instance().successNum, AppData.Instance().tryNum));
        // After sign-in only achievement ID_6 is reported, at 100, and leaderboard ID_12 gets the
        // try total 89.
        Assert.Equal(100, Social.Active.progress["YOUR_ACHIEVEMENT_ID_6"]);
        Assert.Equal(89, Social.Active.scores["YOUR_LEADERBOARD_ID_12"]);
        Assert.Single(Social.Active.progress);

        // Adding 9 energy unlocks nothing. One more makes 10 and unlocks ID_0, and each further 10
        // unlocks the next id, one per step up to ID_4.
        PlayerPrefsManager.IncrByEnergyMe(9);
        Assert.Single(Social.Active.progress);
        for (int i = 0; i < 5; i++)
        {
            PlayerPrefsManager.IncrByEnergyMe(i == 0 ? 1 : 10);
            Assert.Equal(100, Social.Active.progress["YOUR_ACHIEVEMENT_ID_" + i]);
            Assert.Equal(i + 2, Social.Active.progress.Count);
        }

        World.Start("Start");
        World.Frames(1);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // Achievement prints each achievement with its percentage, which is read here from the
        // captured console output.
        World.Find("GameCenterButton").GetComponent<UIButton>().Achievement();
        Console.SetOut(console);
        Assert.Contains("achievements: YOUR_ACHIEVEMENT_ID_6 100%", output.ToString());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlashHooksTriggerTheFlashAnimators()
    {
        World.Start("Main-unlimited");
        World.Frames(1);
        FlashTest hooks = World.Find("FlashManager").AddComponent<FlashTest>();
        // PlayFlash and ActionA each trigger FlashA, and ActionB triggers FlashB. FlashManager's
        // PlayFlash adds one more trigger and plays the flash clip.
        hooks.PlayFlash();
        hooks.ActionA();
        hooks.ActionB();
        Assert.Equal(new[] { "PlayTrigger", "PlayTrigger" }, World.Find("FlashA").GetComponent<Animator>().triggers);
        Assert.Equal(new[] { "PlayTrigger" }, World.Find("FlashB").GetComponent<Animator>().triggers);
        FlashManager.Instance().PlayFlash();
        Assert.Equal(4, World.Find("FlashA").GetComponent<Animator>().triggers.Count + World.Find("FlashB").GetComponent<Animator>().triggers.Count);
        Assert.True(AnyRoot("Audio:FlashClip"));
    }
}
