/*
 * Exercises the HTTP request classes against the server that World starts. Each request takes a
 * parameter dictionary and a callback. Wait runs frames until that callback delivers a reply.
 * Every test begins from World.Fresh, so each one has a new device and player.
 */
using System;
using System.Collections.Generic;
using HttpManager;
using Xunit;

public class HttpTests
{
    public HttpTests()
    {
        World.Fresh();
    }

    /// <summary>
    /// Keeps the callback's argument and runs frames until it is set. If no reply comes within
    /// Until's frame limit, the assertion fails. A callback that passes null counts as no reply.
    /// </summary>
    static T Wait<T>(Action<Action<T>> send) where T : class
    {
        T got = null;
        send(r => got = r);
        Assert.True(World.Until(() => got != null));
        return got;
    }

    /// <summary>
    /// The wrong-token test calls this twice with one id, so the second call rereads that account's
    /// energy.
    /// </summary>
    static AuthModel Auth(string oauthId)
    {
        var dic = new Dictionary<string, string> { { "countryCode", "" }, { "displayName", "" }, { "oauthId", oauthId }, { "oauthType", "3" }, { "accessToken", "" } };
        return Wait<AuthModel>(cb => new HttpAuth().request(dic, cb));
    }

    [Fact]
    public void UpdateReadsTheServerVersion()
    {
        Assert.Equal("2.0.1", Wait<UpdateModel>(cb => new HttpUpdate().request(new Dictionary<string, string>(), cb)).gameVr);
    }

    [Fact]
    public void WrongTokenGetsNoCallbackButRenameIsAnswered()
    {
        string id = "w" + Guid.NewGuid().ToString("N");
        AuthModel who = Auth(id);
        var bad = new Dictionary<string, string> { { "uid", who.uid }, { "token", "bad" } };
        bool called = false;
        new HttpUploadData().request(new Dictionary<string, string>(bad) { { "data", "[{\"energy\":1,\"position\":1}]" } }, r => called = true);
        new HttpPersonRanking().request(new Dictionary<string, string>(bad), r => called = true);
        new HttpCountryRanking().request(new Dictionary<string, string>(bad), r => called = true);
        RenameResult renamed = Wait<RenameResult>(cb => new HttpReName().request(new Dictionary<string, string>(bad) { { "name", "Fine" } }, cb));
        Assert.False(renamed.status);
        // Gives the three requests with the bad token up to 600 frames to call back. The result is
        // ignored because the next line asserts that none of them did.
        World.Until(() => called, 600);
        Assert.False(called);
        Assert.Equal("0", Auth(id).energy);
    }
}
