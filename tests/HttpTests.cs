using System;
using System.Collections.Generic;
using HttpManager;
using UnityEngine;
using Xunit;

public class HttpTests
{
    public HttpTests()
    {
        World.Fresh();
    }

    static string Id()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    static T Wait<T>(Action<Action<T>> send) where T : class
    {
        T got = null;
        send(r => got = r);
        Assert.True(World.Until(() => got != null));
        return got;
    }

    static AuthModel Auth(string oauthId, string name = "", string country = "")
    {
        var dic = new Dictionary<string, string> { { "countryCode", country }, { "displayName", name }, { "oauthId", oauthId }, { "oauthType", "3" }, { "accessToken", "" } };
        return Wait<AuthModel>(cb => new HttpAuth().request(dic, cb));
    }

    static UserModel SignIn(string name, string oauthId)
    {
        AppData.Instance().userModel = null;
        GameCenterManager.Instance().SetOauthInfo(name, oauthId, "3", "");
        Assert.True(World.Until(() => AppData.Instance().userModel != null));
        return AppData.Instance().userModel;
    }

    static UploadDataModel Upload(string uid, string token, string data)
    {
        var dic = new Dictionary<string, string> { { "uid", uid }, { "token", token }, { "data", data } };
        return Wait<UploadDataModel>(cb => new HttpUploadData().request(dic, cb));
    }

    [Fact]
    public void SignInMakesAccountAndFindsItAgain()
    {
        string id = "o" + Id();
        UserModel user = SignIn("Bear" + id, id);
        Assert.True(long.TryParse(user.uid, out _));
        Assert.NotEmpty(user.token);
        Assert.Equal(("Bear" + id, 0, "0"), (user.name, user.rename, user.energy));
        Assert.Same(GameCenterManager.Instance().User, RunTimeControl.Instance.AuthMode);

        UserModel again = SignIn("Other", id);
        Assert.Equal((user.uid, user.token, user.name), (again.uid, again.token, again.name));
        Assert.NotEqual(user.uid, Auth("o" + Id()).uid);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GameInfoAndUpdateAnswer()
    {
        GameInfoModel info = null;
        UpdateModel update = null;
        new HttpGameInfo().request(new Dictionary<string, string>(), r => info = r);
        new HttpUpdate().request(new Dictionary<string, string>(), r => update = r);
        Assert.True(World.Until(() => info != null && update != null));
        Assert.Equal("1000000", info.goalEnergy);
        Assert.True(long.TryParse(info.currentEnergy, out _));
        Assert.Equal("2.0.1", update.gameVr);
    }

    [Fact]
    public void UploadAddsToUserAndWorld()
    {
        string id = "u" + Id();
        AuthModel who = Auth(id);
        GameInfoModel info = Wait<GameInfoModel>(cb => new HttpGameInfo().request(new Dictionary<string, string>(), cb));
        long world = long.Parse(info.currentEnergy);

        UploadDataModel first = Upload(who.uid, who.token, "[{\"energy\":30,\"position\":1},{\"energy\":12,\"position\":2}]");
        Assert.Equal((42L, world + 42), ((long)first.energy, (long)first.totalEnergy));
        UploadDataModel second = Upload(who.uid, who.token, "[{\"energy\":8,\"position\":3}]");
        Assert.Equal((50L, world + 50), ((long)second.energy, (long)second.totalEnergy));
        Assert.Equal("50", SignIn("", id).energy);
    }

    [Fact]
    public void RenameRefusesBadNamesAndTakesGoodOne()
    {
        string taken = Auth("r" + Id(), "N" + Id()).username;
        string id = "r" + Id();
        SignIn("", id);
        foreach (string bad in new[] { "", "ABCDEFGHIJKLM", taken })
        {
            RenameResult r = Wait<RenameResult>(cb => new HttpReName().request(new Dictionary<string, string> { { "name", bad } }, cb));
            Assert.False(r.status);
            Assert.NotEqual("1", r.code);
            Assert.NotEmpty(r.message);
        }
        string good = "G" + Id();
        RenameResult ok = Wait<RenameResult>(cb => new HttpReName().request(new Dictionary<string, string> { { "name", good } }, cb));
        Assert.Equal((true, "1"), (ok.status, ok.code));
        UserModel user = SignIn("", id);
        Assert.Equal((good, 1), (user.name, user.rename));
    }

    [Fact]
    public void RankingsPageAndCarryOwnRow()
    {
        string country = "Z" + Id().ToUpperInvariant();
        GameCenterManager.Instance().SetCountryCode(country);
        UserModel me = SignIn("", "k" + Id());
        AuthModel mate = Auth("k" + Id(), "", country);
        Upload(me.uid, me.token, "[{\"energy\":5,\"position\":1}]");
        Upload(mate.uid, mate.token, "[{\"energy\":7,\"position\":1}]");
        Assert.Equal(country, PlayerPrefsManager.GetCountryCode());

        var page = new Dictionary<string, string> { { "page", "2" }, { "pageSize", "1" } };
        PersonRankingModel person = Wait<PersonRankingModel>(cb => new HttpPersonRanking().request(page, cb));
        Assert.Equal((2, 1, 2), (person.page, person.list.Length, person.list[0].sort));
        Assert.True(person.totalPages >= 2);
        Assert.Equal((int.Parse(me.uid), "5"), (person.user.uid, person.user.energy));

        CountryRankingModel own = Wait<CountryRankingModel>(cb => new HttpCountryRanking().request(new Dictionary<string, string> { { "pageSize", "1" } }, cb));
        Assert.Equal((country, "12"), (own.user.countryCode, own.user.energy));
        Assert.True(own.user.percent > 0);
        page = new Dictionary<string, string> { { "page", own.user.sort.ToString() }, { "pageSize", "1" } };
        CountryRankingModel at = Wait<CountryRankingModel>(cb => new HttpCountryRanking().request(page, cb));
        Assert.Equal((own.user.sort, country, "12"), (at.list[0].sort, at.list[0].countryCode, at.list[0].energy));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WrongTokenGetsNoCallbackButRenameIsAnswered()
    {
        string id = "w" + Id();
        AuthModel who = Auth(id);
        var bad = new Dictionary<string, string> { { "uid", who.uid }, { "token", "bad" } };
        bool called = false;
        new HttpUploadData().request(new Dictionary<string, string>(bad) { { "data", "[{\"energy\":1,\"position\":1}]" } }, r => called = true);
        new HttpPersonRanking().request(new Dictionary<string, string>(bad), r => called = true);
        new HttpCountryRanking().request(new Dictionary<string, string>(bad), r => called = true);
        RenameResult renamed = Wait<RenameResult>(cb => new HttpReName().request(new Dictionary<string, string>(bad) { { "name", "Fine" } }, cb));
        Assert.False(renamed.status);
        World.Until(() => called, 600);
        Assert.False(called);
        Assert.Equal("0", Auth(id).energy);
    }
}
