/*
 * xUnit tests that drive both scenes the way typed lines do, through Game.Send, then check the
 * object tree, PlayerPrefs, Time, AudioListener and the ad calls the stub records. xUnit makes a
 * new instance for each test, so the constructor clears saved values, the level-complete flag and
 * the ad log, captures console output and reopens the game from Splash. Parallel runs are turned
 * off for the assembly because every test shares this static state. Play(level) is the common path
 * into the GamePlay scene, and the helpers reach objects by child index, so they rely on the order
 * in which Game builds them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Console output collects here, so tests can search the printed store links and scene lines.
    /// </summary>
    StringWriter output = new StringWriter();

    public JobTests()
    {
        // Saved values are cleared before Open, so the menu starts from empty prefs; SetOut also
        // comes before Open, so the scene lines of this load are captured.
        PlayerPrefs.DeleteAll();
        GamePlayDesign.isLevelComplete = false;
        AdsManager.Instance.calls.Clear();
        Console.SetOut(output);
        Game.Open();
    }

    /// <summary>
    /// Returns the first match in creation order and throws if the current scene has none, for
    /// example reading Level while the menu is loaded.
    /// </summary>
    static T Script<T>() { return GameObject.scene.SelectMany(g => g.components).OfType<T>().First(); }
    static MainMenu Menu { get { return Script<MainMenu>(); } }
    static GamePlayDesign Level { get { return Script<GamePlayDesign>(); } }
    static Transform MapButton(int i) { return Menu.MapPanel.transform.GetChild(0).GetChild(i); }
    /// <summary>
    /// Counts calls by method name, which the stub records through CallerMemberName.
    /// </summary>
    static int Ads(string name) { return AdsManager.Instance.calls.Count(c => c == name); }

    static void Send(params string[] lines)
    {
        foreach (string line in lines) Game.Send(line);
    }

    static void Play(int level)
    {
        // Opens the map, picks the level, gives it level + 2 enemies as BuildLevel places them,
        // and presses play; callers then read Level, so the GamePlay scene is expected to be
        // loaded afterwards.
        Send("MainMenu.TopPanel MainMenuPlay", "MainMenu.levelSelection " + level, "MainMenu.TotalEnemies " + (level + 2), "MainMenu.TopPanel play");
    }

    [Fact]
    public void MenuOpensWithSavedState()
    {
        PlayerPrefs.SetInt("levels", 2);
        PlayerPrefs.SetInt("gold", 70);
        PlayerPrefs.SetInt("autoaim", 1);
        PlayerPrefs.SetFloat("sensitvity", 3);
        PlayerPrefs.SetInt("music", 1);
        // Opening again reloads from Splash, so the new menu reads the values set above; the key
        // names must match the script's spelling as written.
        Game.Open();
        // levels = 2 is expected to unlock map indexes up to 2, which are levels 1 to 3, and to
        // keep index 3, level 4, locked.
        Assert.True(MapButton(2).GetComponent<Button>().interactable);
        Assert.False(MapButton(3).GetComponent<Button>().interactable);
        Assert.Equal("70", Menu.GoldText.text);
        Assert.Equal("aim off", Menu.AutoAimButton.image.sprite.name);
        Assert.Equal(3, Menu.sensitivity.value);
        Assert.Equal("music off", Menu.music[1].GetComponent<Image>().sprite.name);
        Assert.True(AudioListener.pause);
        Assert.Equal(1, MainMenu.CurrentLevel);
        // Two banners are expected: one from the constructor's Open and one from this test's,
        // because the ad log is cleared only before the first.
        Assert.Equal(2, Ads("ShowBannerAtTop"));
        Assert.False(Menu.MapPanel.activeSelf);
    }

    [Fact]
    public void MenuNavigation()
    {
        Send("MainMenu.TopPanel MainMenuPlay");
        Assert.True(Menu.MapPanel.activeSelf && Menu.LevelPanel.activeSelf && !Menu.newGamPanel.activeSelf);
        // Child 1 of AudioSource is the click source, expected to be playing after the button
        // press.
        Assert.True(GameObject.Find("AudioSource").transform.GetChild(1).GetComponent<AudioSource>().isPlaying);
        Send("MainMenu.TopPanel shop");
        Assert.True(Menu.shopPanel.activeSelf && !Menu.MapPanel.activeSelf);
        Send("MainMenu.TopPanel back");
        Assert.True(Menu.MapPanel.activeSelf && !Menu.shopPanel.activeSelf);
        Send("MainMenu.TopPanel back");
        Assert.True(Menu.newGamPanel.activeSelf && !Menu.MapPanel.activeSelf && !Menu.LevelPanel.activeSelf);
        Send("MainMenu.TopPanel back");
        Assert.True(Menu.QuitPanel.activeSelf && !Menu.newGamPanel.activeSelf);
        Assert.Equal(2, Ads("ShowAppLovin"));
        Send("MainMenu.TopPanel back", "MainMenu.TopPanel setting");
        Assert.True(Menu.SettingPanel.activeSelf && !Menu.newGamPanel.activeSelf && !Menu.QuitPanel.activeSelf);
        Send("MainMenu.TopPanel SB", "MainMenu.TopPanel setting", "MainMenu.TopPanel back", "MainMenu.TopPanel map");
        Assert.True(Menu.newGamPanel.activeSelf && !Menu.SettingPanel.activeSelf && Menu.MapPanel.activeSelf);
        Assert.Equal(5, Ads("ShowBannerAtTopRight"));
    }

    [Fact]
    public void BackClosesTheMapBeforeOtherPanels()
    {
        Send("MainMenu.TopPanel MainMenuPlay", "MainMenu.TopPanel setting", "MainMenu.TopPanel back");
        // The first back closes the map while the settings panel stays open.
        Assert.True(!Menu.MapPanel.activeSelf && Menu.newGamPanel.activeSelf && Menu.SettingPanel.activeSelf);
        Send("MainMenu.TopPanel back");
        Assert.True(Menu.QuitPanel.activeSelf && Menu.SettingPanel.activeSelf);
    }

    [Fact]
    public void UnknownButtonChangesNothing()
    {
        // The log is cleared again so the banner from the constructor's Open is not counted and
        // the exact list below holds.
        AdsManager.Instance.calls.Clear();
        Send("MainMenu.TopPanel none");
        Assert.True(Menu.newGamPanel.activeSelf && !Menu.MapPanel.activeSelf && !Menu.QuitPanel.activeSelf);
        Play(1);
        Send("GamePlayDesign.Buttons none");
        Assert.True(Level.HUD[0].activeSelf && Level.RewardPanel.activeSelf && !Level.LevelFailPanel.activeSelf);
        Assert.Equal(new[] { "ShowBannerAtTopRight", "HideBanner" }, AdsManager.Instance.calls);
    }

    [Fact]
    public void ChooseALevel()
    {
        Send("MainMenu.levelSelection 3", "MainMenu.levelSelection 5", "MainMenu.TotalEnemies 7");
        // Choosing level 5 after level 3 turns the earlier button, index 2, back to white and the
        // new one, index 4, green.
        Assert.Equal(Color.white, MapButton(2).GetComponent<Image>().color);
        Assert.Equal(Menu.green, MapButton(4).GetComponent<Image>().color);
        Assert.Equal(5, MainMenu.CurrentLevel);
        Assert.Equal(7, MainMenu.CurrentEnemies);
    }

    [Fact]
    public void StartTheChosenLevel()
    {
        Send("MainMenu.TopPanel play");
        Assert.True(Menu.MapPanel.activeSelf);
        // wait 2.9 runs 29 frames, reaching 2.9 s: the loading panel and one interstitial are
        // expected by then, and the level scene, index 2, after 0.2 s more.
        Send("MainMenu.TopPanel GetSetGo", "wait 2.9");
        Assert.True(Menu.loadingPanel.activeSelf);
        Assert.Equal(1, Ads("ShowInterstitial"));
        Send("wait 0.2");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void MusicOnOff()
    {
        Send("MainMenu.TopPanel music");
        Assert.Equal("music off", Menu.music[0].GetComponent<Image>().sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.True(AudioListener.pause);
        // The pause flag is reset by hand so the next assert shows the level scene applying the
        // saved music setting itself.
        AudioListener.pause = false;
        Play(1);
        Assert.True(AudioListener.pause);
        Send("GamePlayDesign.Buttons home", "MainMenu.TopPanel music");
        Assert.Equal("music on", Menu.music[1].GetComponent<Image>().sprite.name);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void AutoAimInTheMenu()
    {
        Send("MainMenu.TopPanel autoaim");
        Assert.Equal(1, PlayerPrefs.GetInt("autoaim"));
        Assert.Equal("aim off", Menu.AutoAimButton.image.sprite.name);
        Send("MainMenu.TopPanel autoaim");
        Assert.Equal("aim on", Menu.AutoAimButton.image.sprite.name);
    }

    [Fact]
    public void SensitivityInTheMenu()
    {
        // set writes the slider value directly, and the handler called next is expected to save
        // it.
        Send("MainMenu.TopPanel setting", "set sensitivity 2.5", "MainMenu.sensitvityValueChanged");
        Assert.Equal(2.5f, PlayerPrefs.GetFloat("sensitvity"));
    }

    [Fact]
    public void StorePages()
    {
        Send("MainMenu.TopPanel rateus", "MainMenu.TopPanel kung");
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.shootergame\n", output.ToString());
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.fightgame&hl=en\n", output.ToString());
    }

    [Fact]
    public void QuitKeepsSavedValues()
    {
        Send("MainMenu.TopPanel music", "MainMenu.TopPanel quit");
        Assert.False(Engine.running);
        Assert.Contains("music=1", File.ReadAllLines("PlayerPrefs.txt"));
        // Quit cleared this static flag; restoring it keeps later tests and the input loop
        // running.
        Engine.running = true;
    }

    [Fact]
    public void GoldLabelRefresh()
    {
        PlayerPrefs.SetInt("gold", 40);
        // GoldUpdate is expected to read the saved gold again.
        Send("MainMenu.GoldUpdate");
        Assert.Equal("40", Menu.GoldText.text);
    }

    [Fact]
    public void LevelStart()
    {
        PlayerPrefs.SetFloat("sensitvity", 2);
        PlayerPrefs.SetInt("autoaim", 1);
        Play(7);
        // Level 7: spawn 7 lies at x 70, and the counter shows 7 + 2 = 9 enemies.
        Assert.Equal(70, Level.player.transform.position.x);
        Assert.Equal("9", Level.enemiesTargetText.text);
        Vector2 look = Level.MousePad.GetComponent<vp_UITouchLook>().RotationSensitivity;
        // A saved sensitivity of 2 is expected to give look x 2, look y 1 and slider 2, so y is
        // half the value.
        Assert.Equal(new[] { 2f, 1f, 2f }, new[] { look.x, look.y, Level.slider.value });
        Assert.False(Level.AutoAim.GetComponent<vp_NGUICrosshair>().AssistedTargeting);
        Assert.Equal("aim off", Level.AutoAimButton.image.sprite.name);
        // Child 6 is level 7's group, which must now be active.
        Assert.True(Level.LevelsToEnable.transform.GetChild(6).gameObject.activeSelf);
        Assert.True(Level.player.activeSelf && Level.Knob.activeSelf && Level.HUD[1].activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("HideBanner", AdsManager.Instance.calls.Last());
    }

    /// <summary>
    /// Border cases: levels up to 5 expect environment 0, levels 6 to 10 environment 1, and level
    /// 11 environment 2; the other two must stay off.
    /// </summary>
    [Theory]
    [InlineData(5, 0)]
    [InlineData(6, 1)]
    [InlineData(10, 1)]
    [InlineData(11, 2)]
    public void EnvironmentByLevel(int level, int environment)
    {
        Play(level);
        for (int e = 0; e < 3; e++) Assert.Equal(e == environment, Level.Environments.transform.GetChild(e).gameObject.activeSelf);
    }

    [Fact]
    public void EnemyCountAndLevelComplete()
    {
        Play(1);
        Assert.Equal("3", Level.enemiesTargetText.text);
        // Three kills clear level 1's three enemies. The 1.4 s wait lets the completion show, and
        // the completion ad is expected only after 2 s more.
        Send("kill", "kill", "kill", "wait 1.4");
        Assert.Equal("0", Level.enemiesTargetText.text);
        Assert.True(Level.LevelCompletePanel.activeSelf && !Level.HUD[0].activeSelf && !Level.HUD[1].activeSelf);
        // Rewards are expected at 10 gold per kill: 3 kills give 30 here, and one kill on the fail
        // panel gives 10.
        Assert.Equal(new[] { "3", "30" }, new[] { Level.enemyKilledRewardText[1].text, Level.RewardText[1].text });
        Assert.Equal(1, PlayerPrefs.GetInt("levels"));
        Assert.Equal(0, Ads("CompleteAd_Unity_Admob_Applovin_StartAppIntertitial"));
        Send("wait 2");
        Assert.Equal(1, Ads("CompleteAd_Unity_Admob_Applovin_StartAppIntertitial"));
        Assert.Equal(30, PlayerPrefs.GetInt("gold"));
    }

    [Fact]
    public void LevelsNeverLowered()
    {
        PlayerPrefs.SetInt("levels", 5);
        Play(2);
        Send("kill", "kill", "kill", "kill");
        Assert.True(Level.LevelCompletePanel.activeSelf);
        // Completing level 2 must not lower saved progress of 5.
        Assert.Equal(5, PlayerPrefs.GetInt("levels"));
    }

    [Fact]
    public void LevelFailOnce()
    {
        Play(2);
        Send("kill", "GamePlayDesign.LevelFail");
        Assert.True(Level.LevelFailPanel.activeSelf && !Level.HUD[0].activeSelf && !Level.HUD[1].activeSelf);
        Assert.Equal(new[] { "1", "10" }, new[] { Level.enemyKilledRewardText[0].text, Level.RewardText[0].text });
        // A second LevelFail must add no gold and no second ad, so gold stays 10 and one fail ad
        // is shown.
        Send("GamePlayDesign.LevelFail", "wait 2");
        Assert.Equal(10, PlayerPrefs.GetInt("gold"));
        Assert.Equal(1, Ads("FailAd_Heyzapp_Admob_Unity_Applovin_Startapp"));
    }

    [Fact]
    public void ContinueAfterAFail()
    {
        Play(1);
        Send("kill", "GamePlayDesign.LevelFail", "GamePlayDesign.rewardFun");
        Assert.True(Level.contButton.activeSelf && !Level.rewardButton.activeSelf);
        // The HUD component is disabled by hand so the assert below shows that continue turns it
        // back on.
        Level.player.GetComponent<vp_NGUISimpleHUDMobile>().enabled = false;
        Send("GamePlayDesign.Buttons continue");
        // Index 3 of HUD[0] is the health slider, expected to be refilled to 100.
        Assert.Equal(100, Level.HUD[0].transform.GetChild(3).GetComponent<Slider>().value);
        Assert.True(Level.HUD[0].activeSelf && Level.HUD[1].activeSelf && !Level.LevelFailPanel.activeSelf);
        // The respawner picks one of the two spawn points, at z 5 or -5, at random, so only the
        // absolute value is fixed.
        Assert.Equal(5, Math.Abs(Level.player.transform.position.z));
        Assert.True(Level.player.GetComponent<vp_NGUISimpleHUDMobile>().enabled);
        Assert.True(Level.rewardButton.activeSelf && !Level.contButton.activeSelf);
        // One kill came earlier, so two more finish level 1's three enemies.
        Send("kill", "kill");
        Assert.True(Level.LevelCompletePanel.activeSelf);
    }

    [Fact]
    public void PauseAndResume()
    {
        Play(1);
        // Pausing twice within half a second is still expected to show one pause ad after 0.5 s,
        // and time should stop only after a further 0.5 s.
        Send("GamePlayDesign.Pause", "GamePlayDesign.Pause", "wait 0.5");
        Assert.True(Level.PausePanel.activeSelf && !Level.HUD[0].activeSelf && !Level.HUD[1].activeSelf);
        Assert.Equal(1, Ads("PauseAd_Unity_Heyzapp_admob_applovin_Startapp"));
        Send("wait 0.5");
        Assert.Equal(0, Time.timeScale);
        Send("set slider 3", "GamePlayDesign.Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(!Level.PausePanel.activeSelf && Level.HUD[0].activeSelf && Level.HUD[1].activeSelf);
        Assert.Equal(3, PlayerPrefs.GetFloat("sensitvity"));
        // Slider 3 is saved as 3, and look y is expected at half that value, 1.5.
        Assert.Equal(1.5f, Level.MousePad.GetComponent<vp_UITouchLook>().RotationSensitivity.y);
    }

    [Fact]
    public void ResumeBeforeHalfASecondCancelsAdAndTimeStop()
    {
        Play(1);
        // Resuming after 0.3 s must cancel both the pending ad and the time stop, so a further
        // second shows neither.
        Send("GamePlayDesign.Pause", "wait 0.3", "GamePlayDesign.Resume", "wait 1");
        Assert.Equal(0, Ads("PauseAd_Unity_Heyzapp_admob_applovin_Startapp"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AutoAimInTheLevel()
    {
        Play(1);
        Send("GamePlayDesign.Buttons autoaim");
        Assert.Equal(1, PlayerPrefs.GetInt("autoaim"));
        Assert.Equal("aim off", Level.AutoAimButton.image.sprite.name);
        Assert.False(Level.AutoAim.GetComponent<vp_NGUICrosshair>().AssistedTargeting);
    }

    [Fact]
    public void LevelSceneButtons()
    {
        Play(1);
        Send("GamePlayDesign.Buttons close", "GamePlayDesign.Buttons kung");
        Assert.False(Level.RewardPanel.activeSelf);
        // Retry after one kill is expected to restart with level 1's three enemies.
        Send("kill", "GamePlayDesign.Buttons retry");
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.fightgame&hl=en\n", output.ToString());
        Assert.Equal("3", Level.enemiesTargetText.text);
        Send("GamePlayDesign.Buttons home");
        // The text after the last GamePlay scene line must show home reloading from Splash into
        // the menu.
        Assert.Contains("scene Splash\nscene MainMenu\n", output.ToString().Split("scene GamePlay").Last());
        Assert.True(Menu.newGamPanel.activeSelf && !Menu.MapPanel.activeSelf);
        Play(1);
        Send("kill", "kill", "kill", "GamePlayDesign.Buttons next");
        // Next after completing level 1 is expected to return to the open map with level 2, map
        // index 1, unlocked.
        Assert.True(Menu.MapPanel.activeSelf && Menu.LevelPanel.activeSelf && !Menu.newGamPanel.activeSelf);
        Assert.True(MapButton(1).GetComponent<Button>().interactable);
    }
}
