/*
 * Launches for the TapTap market from the loading scene. Within one frame it checks the market,
 * the loading text and the level list. It then waits for the Start scene, with the server's energy
 * goal saved and the update panel shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests
{
    public LaunchTests()
    {
        World.Fresh();
    }

    [Fact]
    public void LaunchReachesStartWithGameInfoSaved()
    {
        // Clears both level lists first, so the NotNull check below proves that the launch itself
        // loaded them.
        JsonLevelManager.list = null;
        JsonLevelManager.RandomLevelList = null;
        World.Start(tapTap: true);
        World.Frames(1);
        Assert.Equal("TapTap", PlayerPrefsManager.GetMarket());
        Assert.False(RunTimeControl.Instance.BlAppStore);
        Assert.Equal(Language.Instance.GetLanguageConfig().headset, World.Find("LoadingPage/LoadingPage/Text").GetComponent<Text>().text);
        Assert.NotNull(JsonLevelManager.list);

        Assert.True(World.Until(() => Host.ActiveScene == "Start"));
        Assert.True(World.Until(() => AppData.Instance().isSetGoalEnergy));
        Assert.Equal(World.GoalEnergy, PlayerPrefsManager.GetEnergyGoal());
        Assert.True(World.Find("Canvas/Update").activeSelf);
        Assert.Empty(Host.Errors);
    }
}
