/*
 * Drives the menu end to end through MenuScene and PlayerLoop and checks three things: the script
 * fields and GameObject states the scene exposes, the keys saved in PlayerPrefs, and the lines the
 * stubs print to the captured console. Saved progress is often seeded before Open, either by
 * setting PlayerPrefs or UIController's static selection fields or by calling LevelSelection's
 * static savers, since the menu reads it when it starts. PlayerPrefs, the console, the scene's
 * object list and those static fields are process-wide, so tests run one at a time and the
 * constructor resets them before each test.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's menu scene on fresh PlayerPrefs and taps as the example does.
public class MenuTests {
    readonly StringWriter log = new StringWriter();
    MenuScene scene;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test: it clears saved
    /// data, sets the selection back to mode 1, level 1, one star, makes purchases answer unpaid
    /// and sends console output to the log the asserts read.
    /// </summary>
    public MenuTests() {
        PlayerPrefs.DeleteAll();
        UIController.SelectedMissionMode = 1;
        UIController.SelectedLevel = 1;
        UIController.LevelStar = 1;
        AdsManager.answerPaid = false;
        Console.SetOut(log);
    }

    /// <summary>
    /// One second of frames lets every active script run Start and the first steps of its
    /// coroutines.
    /// </summary>
    void Open(string moreGamesURL = null) {
        scene = new MenuScene(moreGamesURL);
        PlayerLoop.Run(1f);
    }

    /// <summary>
    /// Fails the test on an unknown button name, then runs two seconds of frames by default.
    /// </summary>
    void Tap(string button, string arg = null, float seconds = 2f) {
        Assert.True(scene.Tap(button, arg));
        PlayerLoop.Run(seconds);
    }

    GameObject Level(int n) {
        return scene.levelSelection.levelList[n - 1];
    }

    bool Unlocked(int n) {
        return Level(n).GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Reads the star's own activeSelf flag, so the answer does not depend on whether its panel is
    /// shown.
    /// </summary>
    bool Star(int level, int n) {
        return scene.levelSelection.levelwiseStars[level - 1].totalStar[n - 1].activeSelf;
    }

    int ObjectivesShown() {
        return Array.FindAll(scene.levelSelection.totalObjectivesList, o => o.activeSelf).Length;
    }

    [Fact]
    public void MenuOpensWithSavedCashAndScore() {
        PlayerPrefs.SetInt("TotalCash", 250);
        PlayerPrefs.SetInt("TotalScore", 40);
        // Set to 1 to show that opening the menu resets it to 0.
        PlayerPrefs.SetInt("isPlayerDieOnce", 1);
        Open();
        Assert.Equal("250", scene.ui.totalCash.text);
        Assert.Equal("40", scene.ui.totalScore.text);
        Assert.Contains("Ad: menu banner shows", log.ToString());
        Assert.Contains("Sound MenuMusic plays", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("isPlayerDieOnce"));
        Assert.True(Unlocked(1));
    }

    [Fact]
    public void ChoosingAModeShowsItsUnlockedLevelsAndStars() {
        // Mode 2 has four unlocked levels and two stars on its level 2, as the asserts below read
        // them.
        PlayerPrefs.SetInt("MissionMode_2", 4);
        PlayerPrefs.SetInt("MissionModeStars_2_2", 2);
        Open();
        Tap("mode", "2");
        Assert.Equal(-440f, scene.ui.missionModeAnim[0].transform.localPosition.x);
        for (int n = 1; n <= 4; n++) {
            Assert.True(Unlocked(n));
            // Sprites cycle by level: level 4 gives (4-1)%3 = 0, so LevelSprite0.
            Assert.Equal("LevelSprite" + (n - 1) % 3, Level(n).GetComponent<Image>().sprite.name);
        }
        Assert.False(Unlocked(5));
        Assert.Equal("LevelLocked", Level(5).GetComponent<Image>().sprite.name);
        Assert.True(Star(2, 2));
        Assert.False(Star(2, 3));
        Assert.False(Star(1, 1));
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 2)]
    [InlineData(3, 3)]
    public void PickingALevelShowsItsModesObjectivesAndBackHidesThem(int mode, int objectives) {
        Open();
        Tap("mode", mode.ToString());
        Tap("level", "1");
        Assert.Equal(objectives, ObjectivesShown());
        Assert.Equal(1, UIController.SelectedLevel);
        Assert.True(scene.levelSelection.playBtn.activeSelf);
        // Moved to 0 by hand, so the 440 check after back shows that back moved it.
        scene.levelSelection.LevelUIPanel.transform.localPosition = new Vector2(0f, 0f);
        Tap("back");
        Assert.Equal(0, ObjectivesShown());
        Assert.False(scene.levelSelection.playBtn.activeSelf);
        Assert.Equal(440f, scene.levelSelection.LevelUIPanel.transform.localPosition.x);
        Assert.Equal(0f, scene.ui.missionModeAnim[0].transform.localPosition.x);
    }

    [Fact]
    public void AFinishedLevelUnlocksTheNextAndSavesItsStars() {
        // The saves go to the selected mode and level, mode 1 and level 1 from the constructor, as
        // the asserts after Open show.
        UIController.LevelStar = 2;
        LevelSelection.SetTotalStarsInEachLevel(2);
        PlayerPrefs.SetInt("MissionMode_1", 1);
        // With one level unlocked and level 1 finished, this unlocks level 2.
        LevelSelection.SetTotalUnlockLevels();
        Open();
        Assert.True(Unlocked(2));
        Assert.True(Star(1, 2));
        Assert.False(Star(1, 3));
    }

    [Fact]
    public void OnlyTheLastUnlockedLevelBelowTenUnlocksTheNext() {
        PlayerPrefs.SetInt("MissionMode_1", 3);
        // Level 2 is not the last unlocked level (3), so nothing new unlocks.
        UIController.SelectedLevel = 2;
        LevelSelection.SetTotalUnlockLevels();
        Assert.Equal(3, LevelSelection.GetTotalUnlockLevels());
        PlayerPrefs.SetInt("MissionMode_1", 10);
        // At level 10 the count stays at 10.
        UIController.SelectedLevel = 10;
        LevelSelection.SetTotalUnlockLevels();
        Assert.Equal(10, LevelSelection.GetTotalUnlockLevels());
    }

    [Fact]
    public void StarsAreSavedOnlyWhenBeatenAndNeverAboveThree() {
        PlayerPrefs.SetInt("MissionModeStars_1_1", 2);
        UIController.LevelStar = 2;
        // Finishing with the same two stars leaves 2; finishing with three raises it to 3.
        LevelSelection.SetTotalStarsInEachLevel(2);
        Assert.Equal(2, LevelSelection.GetTotalStarsInEachLevel(1));
        UIController.LevelStar = 3;
        LevelSelection.SetTotalStarsInEachLevel(3);
        Assert.Equal(3, LevelSelection.GetTotalStarsInEachLevel(1));
    }

    [Fact]
    public void EachModeKeepsItsOwnLevelsAndStars() {
        UIController.SelectedMissionMode = 2;
        UIController.LevelStar = 1;
        LevelSelection.SetTotalStarsInEachLevel(1);
        PlayerPrefs.SetInt("MissionMode_2", 1);
        LevelSelection.SetTotalUnlockLevels();
        // Back to mode 1 before Open, so the menu starts on mode 1 and mode 2's progress shows
        // only after choosing it.
        UIController.SelectedMissionMode = 1;
        Open();
        Assert.False(Unlocked(2));
        Assert.False(Star(1, 1));
        Tap("mode", "2");
        Assert.True(Unlocked(2));
        Assert.True(Star(1, 1));
    }

    [Fact]
    public void LoadingFillsThenContinueLoadsGamePlay() {
        Open();
        // Half a second per tap: after play the bar is only part filled (0.2 to 0.4) and Continue
        // is hidden; 1.5 s more finishes it.
        Tap("level", "3", 0.5f);
        Tap("play", null, 0.5f);
        Assert.Equal("level # 3", scene.loading.levelNo.text);
        Assert.InRange(scene.loading.ProgressBarSlider.fillAmount, 0.2f, 0.4f);
        Assert.False(scene.loading.continueBtn.activeSelf);
        PlayerLoop.Run(1.5f);
        Assert.True(scene.loading.continueBtn.activeSelf);
        Assert.False(scene.loading.ProgressBarPanel.activeSelf);
        // About three frames after Continue the interstitial has shown but GamePlay has not
        // loaded; it loads within six more frames.
        Tap("continue", null, 0.05f);
        Assert.Contains("Ad: interstitial shows", log.ToString());
        Assert.DoesNotContain("Scene GamePlay loads", log.ToString());
        PlayerLoop.Run(0.1f);
        Assert.Contains("Scene GamePlay loads", log.ToString());
        // Loading a scene destroys the menu's objects, so no UIController is found.
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIController>());
    }

    [Theory]
    [InlineData("cp_1", 300)]
    [InlineData("cp_2", 800)]
    [InlineData("cp_3", 1200)]
    public void PaidStorePackAddsItsCash(string pack, int cash) {
        // Paid answers come only from this flag on the AdsManager stub.
        AdsManager.answerPaid = true;
        Open();
        Tap("store");
        Assert.True(scene.store.gameObject.activeSelf);
        Tap("buy", pack);
        Assert.Equal(cash.ToString(), scene.ui.totalCash.text);
        Tap("storeback");
        Assert.False(scene.store.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("cp_1", 500)]
    [InlineData("cp_2", 800)]
    [InlineData("cp_3", 1200)]
    public void PaidMenuPackAddsItsCash(string pack, int cash) {
        AdsManager.answerPaid = true;
        Open();
        // From the menu, cp_1 adds 500, not the store's 300; the other packs match.
        Tap("pack", pack);
        Assert.Equal(cash, Constants.GetTotalCash());
    }

    [Fact]
    public void UnpaidPurchasesAddNothing() {
        Open();
        Tap("store");
        // With the stub answering unpaid, none of these purchases changes cash or saves RemoveAds.
        Tap("buy", "cp_3");
        Tap("pack", "cp_3");
        Tap("removeads");
        Assert.Equal(0, Constants.GetTotalCash());
        Assert.Equal("0", scene.ui.totalCash.text);
        Assert.False(PlayerPrefs.HasKey("RemoveAds"));
    }

    [Fact]
    public void RemovingAdsStopsBannersAndInterstitials() {
        AdsManager.answerPaid = true;
        Open();
        Tap("removeads");
        Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
        // Clears the log and builds the menu again on the same saved data, so the check covers
        // both the new menu's banner and the settings tap.
        log.GetStringBuilder().Clear();
        Open();
        Tap("settings");
        Assert.DoesNotContain("Ad:", log.ToString());
    }

    [Fact]
    public void FinishedRewardedVideoAddsFreeCash() {
        Open();
        // The stub finishes every rewarded video, and a finished one adds 100 cash.
        Tap("freecash");
        Assert.Equal("100", scene.ui.totalCash.text);
    }

    [Fact]
    public void OtherButtons() {
        Open();
        Tap("settings");
        Tap("exit");
        Tap("dailybonus");
        Tap("privacy", "https://privacy.example/policy");
        // Across the four taps: two interstitials and three button sounds.
        Assert.Equal(2, log.ToString().Split("Ad: interstitial shows").Length - 1);
        Assert.Equal(3, log.ToString().Split("Sound ButtonSound plays").Length - 1);
        Assert.Contains("OpenURL https://privacy.example/policy", log.ToString());
        // Quit calls each active script's OnApplicationQuit, which saves NowDate.
        Application.Quit();
        Assert.True(PlayerPrefs.HasKey("NowDate"));
    }

    static string Png(string folder, string name, int width, int height) {
        byte[] png = new byte[24];
        Encoding.ASCII.GetBytes("IHDR").CopyTo(png, 12);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), width);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), height);
        File.WriteAllBytes(Path.Combine(folder, name), png);
        return new Uri(Path.Combine(folder, name)).AbsoluteUri;
    }

    [Fact]
    public void MoreGamesShowsTheListAndOpensTheChosenGame() {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string games = "";
        // Widths 161/162 and 481/482 tell the games apart, so the checks below prove each image
        // went to its own slot.
        for (int n = 1; n <= 2; n++) {
            games += "<Game><Title>Game " + n + "</Title><PlayStoreLink>https://store.example/" + n + "</PlayStoreLink><Thumb>"
                + Png(folder, "thumb" + n + ".png", 160 + n, 101) + "</Thumb><Large>" + Png(folder, "large" + n + ".png", 480 + n, 200) + "</Large></Game>";
        }
        File.WriteAllText(Path.Combine(folder, "MoreGames.xml"), "<MoreGames><Android>" + games + "</Android></MoreGames>");
        Open(new Uri(Path.Combine(folder, "MoreGames.xml")).AbsoluteUri);
        // The panel's In trigger has not fired at 4.9 s but has by 5.1 s.
        Tap("moregames", null, 4.9f);
        Assert.DoesNotContain("MoreGames: In", log.ToString());
        PlayerLoop.Run(0.2f);
        Assert.Contains("MoreGames: In", log.ToString());
        for (int n = 1; n <= 2; n++) {
            Assert.Equal(160 + n, scene.loadAssets.GamesIcon[n - 1].GetComponent<Image>().sprite.texture.width);
            Assert.Equal(480 + n, scene.loadAssets.LargeGame[n - 1].texture.width);
        }
        // The argument counts from 1, so "2" selects slot index 1.
        Tap("game", "2");
        Assert.True(scene.loadAssets.Selecter[1].activeSelf && scene.loadAssets.LargeImage[1].activeSelf);
        Assert.False(scene.loadAssets.Selecter[0].activeSelf || scene.loadAssets.LargeImage[0].activeSelf);
        Tap("open");
        Assert.Contains("OpenURL https://store.example/2", log.ToString());
        Tap("close");
        Assert.False(scene.loadAssets.gameObject.activeSelf);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void MoreGamesListThatFailsLogsErrorAndLoadsNoImage() {
        // A file that does not exist makes WWW fail with an error.
        Open(new Uri(Path.Combine(Path.GetTempPath(), "missing", "MoreGames.xml")).AbsoluteUri);
        Tap("moregames");
        Assert.Contains("ERROR: ", log.ToString());
        Assert.Null(scene.loadAssets.LargeGame[0].texture);
        // The game slots stay hidden and no large image loads.
        Assert.False(scene.loadAssets.anrdoid.activeSelf);
    }
}
