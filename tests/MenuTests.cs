using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's menu scene on fresh PlayerPrefs and taps as the example does.
public class MenuTests {
    readonly StringWriter log = new StringWriter();
    MenuScene scene;

    public MenuTests() {
        PlayerPrefs.DeleteAll();
        UIController.SelectedMissionMode = 1;
        UIController.SelectedLevel = 1;
        UIController.LevelStar = 1;
        AdsManager.answerPaid = false;
        Console.SetOut(log);
    }

    void Open(string moreGamesURL = null) {
        scene = new MenuScene(moreGamesURL);
        PlayerLoop.Run(1f);
    }

    void Tap(string button, string arg = null, float seconds = 1f) {
        Assert.True(scene.Tap(button, arg));
        PlayerLoop.Run(seconds);
    }

    GameObject Level(int n) {
        return scene.levelSelection.levelList[n - 1];
    }

    [Fact]
    public void MenuOpensWithSavedCashAndScore() {
        PlayerPrefs.SetInt("TotalCash", 250);
        PlayerPrefs.SetInt("TotalScore", 40);
        PlayerPrefs.SetInt("isPlayerDieOnce", 1);
        Open();
        Assert.Equal("250", scene.ui.totalCash.text);
        Assert.Equal("40", scene.ui.totalScore.text);
        Assert.Contains("Ad: menu banner shows", log.ToString());
        Assert.Contains("Sound MenuMusic plays", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("isPlayerDieOnce"));
        Assert.True(Level(1).GetComponent<UnityEngine.UI.Button>().interactable);
    }
}
