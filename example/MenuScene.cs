/*
 * Builds the menu scene in code: it loads an empty scene, then creates each object, attaches the
 * menu scripts and assigns the fields they read. Tap routes a button name and its argument to the
 * matching script method. Each object's active state is set before its component is added. Scripts
 * on active objects therefore wake during the constructor, while Store, Loading and the more-games
 * panel wake only when something activates them. Start of each active script runs on the first
 * PlayerLoop frame, after every field here is set, so callers run the loop right after
 * construction.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does Unity's part for the menu scene: loads it, builds its objects and sets the public fields that
// the scripts read, as the scene file would. Art is blank placeholders. Tap calls what a button's
// OnClick would call.
public class MenuScene {
    public UIController ui;
    public LevelSelection levelSelection;
    public Store store;
    public Loading loading;
    public LoadAssets loadAssets;

    public MenuScene(string moreGamesURL = null) {
        // Comes first: LoadScene marks every existing object destroyed and empties the object
        // list, so objects from an earlier MenuScene drop out and none made below are caught by
        // it.
        SceneManager.LoadScene("MainMenu");
        // Added first and on an active object, so its Awake sets AdsManager.Instance before any
        // menu script wakes or starts.
        new GameObject("AdsManager").AddComponent<AdsManager>();
        SoundController sound = Add<SoundController>("SoundController", null);
        sound.buttonSound = Add<AudioSource>("ButtonSound", sound.gameObject);
        sound.menuMusic = Add<AudioSource>("MenuMusic", sound.gameObject);

        // MainMenu is active, so any UIController Awake runs here, before totalCash and the other
        // fields below are assigned; only code from Start on sees them set.
        ui = Add<UIController>("MainMenu", null);
        GameObject menu = ui.gameObject;
        ui.totalCash = Add<Text>("TotalCash", menu);
        ui.totalScore = Add<Text>("TotalScore", menu);

        levelSelection = Add<LevelSelection>("Levels", menu);
        GameObject levels = levelSelection.gameObject;
        ui.levelSelection = levelSelection;
        // Each panel rests at its `to` X: MissionModes at 0 and Levels at 440, so the mode list
        // shows first; choosing a mode moves MissionModes to -440, as the tests check.
        ui.missionModeAnim = new[] { Tween(Make("MissionModes", menu), -440f, 0f), Tween(levels, 0f, 440f) };
        // Order matters: the tests expect unlocked level n to use LevelSprite((n-1)%3), e.g. level
        // 4 uses LevelSprite0, and locked levels the fourth entry.
        levelSelection.LevelImgList = new[] { Blank("LevelSprite0"), Blank("LevelSprite1"), Blank("LevelSprite2"), Blank("LevelLocked") };
        levelSelection.levelList = new GameObject[10];
        levelSelection.levelwiseStars = new LevelSelection.Stars[10];
        // Ten levels, each with an Image for its sprite and a Button whose interactable flag the
        // tests read as unlocked.
        for (int i = 0; i < 10; i++) {
            GameObject level = Make("Level" + (i + 1), levels);
            level.AddComponent<Image>();
            level.AddComponent<Button>();
            levelSelection.levelList[i] = level;
            levelSelection.levelwiseStars[i] = new LevelSelection.Stars { name = level.name, totalStar = new GameObject[3] };
            for (int j = 0; j < 3; j++) {
                // Stars start hidden, named like Level3Star2.
                levelSelection.levelwiseStars[i].totalStar[j] = Make(level.name + "Star" + (j + 1), level, false);
            }
        }
        levelSelection.LevelUIPanel = Make("LevelUIPanel", levels);
        // Parked at x 440 beside the level list; the back button returns it there.
        levelSelection.LevelUIPanel.transform.localPosition = new Vector2(440f, 0f);
        levelSelection.totalObjectivesList = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            levelSelection.totalObjectivesList[i] = Make("Objective" + (i + 1), levelSelection.LevelUIPanel, false);
        }
        // Hidden until a level is picked.
        levelSelection.playBtn = Add<Button>("PlayBtn", levelSelection.LevelUIPanel, false).gameObject;

        // Inactive, so Store wakes only when the store button opens it; its tween rests at 0.
        store = Add<Store>("Store", menu, false);
        store.tweenPos = Tween(store.gameObject, -720f, 0f);
        ui.storeUI = store.gameObject;

        // Stays inactive until the play tap activates it; its Start then runs on the next frame.
        loading = Add<Loading>("Loading", menu, false);
        loading.levelNo = Add<Text>("LevelNo", loading.gameObject);
        loading.ProgressBarPanel = Make("ProgressBarPanel", loading.gameObject);
        loading.ProgressBarSlider = Add<Image>("ProgressBar", loading.ProgressBarPanel);
        // Starts empty; Program's screen listing prints fill only while it is below 1.
        loading.ProgressBarSlider.fillAmount = 0f;
        loading.continueBtn = Add<Button>("ContinueBtn", loading.gameObject, false).gameObject;

        loadAssets = Add<LoadAssets>("MoreGames", menu, false);
        GameObject moreGames = loadAssets.gameObject;
        ui.moreGames = loadAssets.MoreGamesPanel = moreGames;
        // A null argument keeps the address LoadAssets already holds.
        loadAssets.MoreGamesURL = moreGamesURL ?? loadAssets.MoreGamesURL;
        loadAssets.anim = moreGames.AddComponent<Animator>();
        loadAssets.URL = new string[3];
        loadAssets.Panel = (RectTransform)Make("GamesPanel", moreGames).transform;
        // The 720-wide panel holds exactly three 240-wide cells.
        loadAssets.Panel.rect = new Rect(0f, 0f, 720f, 200f);
        loadAssets.Cell = (RectTransform)Make("Cell", loadAssets.Panel.gameObject).transform;
        loadAssets.Cell.rect = new Rect(0f, 0f, 240f, 200f);
        loadAssets.anrdoid = Make("Android", moreGames, false);
        loadAssets.GamesIcon = new GameObject[3];
        loadAssets.Selecter = new GameObject[3];
        loadAssets.LargeGame = new RawImage[3];
        loadAssets.LargeImage = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            loadAssets.GamesIcon[i] = Add<Image>("GameIcon" + (i + 1), loadAssets.anrdoid).gameObject;
            // Only the first game's selector and large image start visible (i == 0), so game 1 is
            // selected until another is tapped.
            loadAssets.Selecter[i] = Make("Selecter" + (i + 1), loadAssets.anrdoid, i == 0);
            loadAssets.LargeGame[i] = Add<RawImage>("LargeImage" + (i + 1), loadAssets.anrdoid, i == 0);
            loadAssets.LargeImage[i] = loadAssets.LargeGame[i].gameObject;
            loadAssets.LargeImage[i].AddComponent<Animator>();
        }
    }

    /// <summary>
    /// Returns false and does nothing for an unknown name. mode, level and feature parse arg with
    /// int.Parse, so a missing or non-numeric arg throws, which Program catches and prints.
    /// </summary>
    public bool Tap(string button, string arg) {
        switch (button) {
            case "mode": ui.PressedMissionMode(int.Parse(arg)); break;
            case "level": levelSelection.LevelsClick(int.Parse(arg)); break;
            case "play":
                levelSelection.PlayBtnClicked();
                // After PlayBtnClicked, Loading is activated here, which wakes it; its Start runs
                // on the next PlayerLoop frame.
                loading.gameObject.SetActive(true);
                break;
            case "continue": loading.ContinueBtnClicked(); break;
            case "back": levelSelection.BackBtnClicked(); break;
            case "store": ui.StoreBtnClicked(); break;
            case "buy": store.CurrencyPack(arg); break;
            case "storeback": store.BackBtnClicked(); break;
            case "pack": ui.CurrencyPack(arg); break;
            case "freecash": ui.FreeCashBtnClicked(); break;
            case "removeads": ui.Removed_ads(); break;
            case "moregames": ui.MoreGameBtnClicked(); break;
            case "game": loadAssets.OnClicked(arg); break;
            case "open": loadAssets.OpenSelectedUrl(); break;
            case "feature": loadAssets.OnFeatureClick(int.Parse(arg)); break;
            case "close": loadAssets.CloseApp(); break;
            case "settings": ui.SettingBtnClicked(); break;
            case "exit": ui.ExitBtnClicked(); break;
            case "dailybonus": ui.DailyBonusBtnClicked(); break;
            case "privacy": ui.PrivacyPolicyBtn(arg); break;
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// A null parent leaves the object at the root. The active state is set before any component
    /// goes on, so a script added to an inactive object gets no Awake until it is activated.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Moves the object to `to` by hand, where an unplayed TweenPosition rests, so the first
    /// PlayForward or PlayReverse starts from there.
    /// </summary>
    static TweenPosition Tween(GameObject go, float fromX, float toX) {
        TweenPosition tween = go.AddComponent<TweenPosition>();
        tween.from = new Vector2(fromX, 0f);
        tween.to = new Vector2(toX, 0f);
        go.transform.localPosition = tween.to;
        return tween;
    }

    /// <summary>
    /// A named sprite with no texture, so the screen listing shows its name without a size.
    /// </summary>
    static Sprite Blank(string name) {
        return new Sprite { name = name };
    }
}
