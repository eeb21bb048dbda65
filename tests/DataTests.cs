using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// xUnit builds a new DataTests for every [Fact], so this runs before each one. Exact totals
    /// below, such as 12 after adding 5 and 7, need the energy to start from zero each time.
    /// </summary>
    public DataTests()
    {
        World.Fresh();
    }

    [Fact]
    public void LevelRunShowsEveryThirdStar()
    {
        JsonLevelManager.Instance().InitLevelData();
        // The checks are repeated on ten successive calls of GetPlatInfos, so they must hold for
        // every layout those calls give.
        for (int run = 0; run < 10; run++)
        {
            // Platforms of type 11 are counted as stars, grouped by column. Columns with none are
            // dropped, so s[0] below always exists.
            List<PlatInfo[]> starColumns = JsonLevelManager.Instance().GetPlatInfos().Select(c => c.Where(p => p.platformType == 11).ToArray()).Where(s => s.Length > 0).ToList();
            int stars = starColumns.Sum(s => s.Length);
            Assert.True(stars >= 3);
            // With 9 stars, for example, at least 3 must show, and the columns whose first star
            // shows must number between 1 and 3.
            Assert.True(starColumns.Sum(s => s.Count(p => p.isShow)) >= stars / 3);
            Assert.InRange(starColumns.Count(s => s[0].isShow), 1, stars / 3);
            // Within a column every star has the same isShow, so a column is shown or hidden as a
            // whole.
            Assert.All(starColumns, s => Assert.Single(s.Select(p => p.isShow).Distinct()));
        }
    }

    [Fact]
    public void CountriesPairCodesWithNamesAndFlags()
    {
        Country[] countries = JsonManager.Instance().CountryList;
        Assert.NotEmpty(countries);
        foreach (Country country in countries)
        {
            // Each code must map back to its country's name, and that name must find a flag sprite
            // carrying the same name.
            Assert.Equal(country.name, JsonManager.Instance().GetCountryNameByCode(country.code));
            Assert.Equal(country.name, CountryFlag.Instance.GetSpriteByName(country.name).name);
        }
        // An unknown code gives the empty string, while an unknown name gives a null sprite.
        Assert.Equal("", JsonManager.Instance().GetCountryNameByCode("ZZ"));
        Assert.Null(CountryFlag.Instance.GetSpriteByName("Atlantis"));
    }

    [Fact]
    public void PlayerPrefsManagerAddsEnergyClearsLocalListAndReadsRankGuide()
    {
        PlayerPrefsManager.SetEnergyGlobal(1000);
        PlayerPrefsManager.IncrByEnergyMe(5);
        PlayerPrefsManager.IncrByEnergyMe(7);
        Assert.Equal(12, PlayerPrefsManager.GetEnergyMe());
        // 1000 + 5 + 7 = 1012, so each IncrByEnergyMe also raises the global count.
        Assert.Equal(1012, PlayerPrefsManager.GetEnergyGlobal());
        PlayerPrefsManager.SetEnergyLocal(new List<LocalEnergy> { new LocalEnergy { gainNumber = 3 } });
        Assert.Equal(3, PlayerPrefsManager.GetEnergyLocal().Single().gainNumber);
        // Saving an empty list stores it as empty rather than keeping the earlier entry, unlike
        // the PlayerPrefsX arrays below.
        PlayerPrefsManager.SetEnergyLocal(new List<LocalEnergy>());
        Assert.Empty(PlayerPrefsManager.GetEnergyLocal());

        // RENAME at 2 reads as guide 0, while 1 and 0 both read as 1.
        PlayerPrefs.SetInt("RENAME", 2);
        Assert.Equal(0, PlayerPrefsManager.GetRankGuide());
        PlayerPrefs.SetInt("RENAME", 1);
        Assert.Equal(1, PlayerPrefsManager.GetRankGuide());
        PlayerPrefs.SetInt("RENAME", 0);
        Assert.Equal(1, PlayerPrefsManager.GetRankGuide());
    }

    [Fact]
    public void PlayerPrefsXArraysRoundTripAndKeepOldOnEmpty()
    {
        Assert.True(PlayerPrefsX.SetIntArray("i", 3, -1, 0));
        Assert.True(PlayerPrefsX.SetFloatArray("f", 1.5f, -0.25f));
        Assert.True(PlayerPrefsX.SetBoolArray("b", true, false));
        // Spaces, empty entries and '|' inside entries must all survive the round trip.
        Assert.True(PlayerPrefsX.SetStringArray("s", "a b", "", "c|d"));
        // This overload takes the separator character, which must be passed again when reading.
        Assert.True(PlayerPrefsX.SetStringArray("t", ',', "x", "y"));
        Assert.Equal(new[] { 3, -1, 0 }, PlayerPrefsX.GetIntArray("i"));
        Assert.Equal(new[] { 1.5f, -0.25f }, PlayerPrefsX.GetFloatArray("f"));
        Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("b"));
        Assert.Equal(new[] { "a b", "", "c|d" }, PlayerPrefsX.GetStringArray("s"));
        Assert.Equal(new[] { "x", "y" }, PlayerPrefsX.GetStringArray("t", ','));

        // An empty set returns false and writes nothing, so the old array under "i" stays and no
        // "new" key appears.
        Assert.False(PlayerPrefsX.SetIntArray("i"));
        Assert.False(PlayerPrefsX.SetStringArray("new"));
        Assert.Equal(new[] { 3, -1, 0 }, PlayerPrefsX.GetIntArray("i"));
        Assert.False(PlayerPrefs.HasKey("new"));
        Assert.Empty(PlayerPrefsX.GetStringArray("new"));

        // When a length and a default are given, a stored array still wins; a missing key gives
        // that many copies of the default, such as 7 twice.
        Assert.Equal(new[] { 3, -1, 0 }, PlayerPrefsX.GetIntArray("i", 7, 2));
        Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 2));
        Assert.Equal(new[] { true, true }, PlayerPrefsX.GetBoolArray("none", true, 2));
        Assert.Equal(new[] { 0.5f }, PlayerPrefsX.GetFloatArray("none", 0.5f, 1));
        Assert.Equal(new[] { "d", "d" }, PlayerPrefsX.GetStringArray("none", "d", 2));
    }

    [Fact]
    public void PlayerPrefsExtendSavesEachFieldKindAndNestedTrackData()
    {
        LevelItemInfo info = new LevelItemInfo { levelName = 3, percent = 40, isLocked = false, type = 1, stars = new[] { 1, 0, 1 } };
        info.trackData = new TrackData { TryTimes = 5, DieTimes = 2, SuccessTimes = 1, StarTimes = 9, TrapTimes = 4 };
        PlayerPrefsExtend.Save("level3", info);
        LevelItemInfo back = PlayerPrefsExtend.GetValue<LevelItemInfo>("level3");
        // isHardlock is never set on info, yet the test expects true after the round trip.
        Assert.Equal((3, 40, false, true, 1), (back.levelName, back.percent, back.isLocked, back.isHardlock, back.type));
        Assert.Equal(new[] { 1, 0, 1 }, back.stars);
        Assert.Equal((5, 2, 1, 9, 4), (back.trackData.TryTimes, back.trackData.DieTimes, back.trackData.SuccessTimes, back.trackData.StarTimes, back.trackData.TrapTimes));
        // Reading a key that was never saved still gives an object, whose isSend is expected to be
        // true.
        Assert.True(PlayerPrefsExtend.GetValue<LocalEnergy>("none").isSend);
        // A user from the server may lack fields; the rest are still saved.
        PlayerPrefsManager.SetUerInfo(new UserModel { name = "Bear", uid = "u1", rename = 1 });
        UserModel user = PlayerPrefsManager.GetUerInfo();
        // token was never set, yet it comes back as the empty string.
        Assert.Equal(("Bear", "u1", "", 1), (user.name, user.uid, user.token, user.rename));
        // A float and a long field, on a type outside the game's models, must round-trip too.
        PlayerPrefsExtend.Save("reading", new Reading { speed = 2.5f, energy = 7 });
        Reading reading = PlayerPrefsExtend.GetValue<Reading>("reading");
        Assert.Equal((2.5f, 7L), (reading.speed, reading.energy));
    }

    public class Reading
    {
        public float speed;
        public long energy;
    }

    [Fact]
    public void Md5StringIsLowercaseHexOfUtf8()
    {
        // The known MD5 of empty input. The loop then compares the helper with .NET's MD5 over
        // UTF-8 bytes, so multibyte text must be encoded as UTF-8 and the digest written as
        // lowercase hex.
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5.MD5String(""));
        foreach (string text in new[] { "abc", "北极熊 polar bear" })
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
            Assert.Equal(Convert.ToHexString(hash).ToLowerInvariant(), MD5.MD5String(text));
        }
    }
}
