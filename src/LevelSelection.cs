/*
 * Builds the level-select grid for the mission mode held in UIController.SelectedMissionMode and
 * keeps that mode's progress in PlayerPrefs. An unlock count is stored under "MissionMode_<mode>",
 * and a star count per level under "MissionModeStars_<mode>_<level>". CheckToUpdateLevelsUnlock
 * locks all ten buttons, then unlocks the first N and lights their stars. Clicking a level records
 * it in UIController.SelectedLevel and shows that level's objective entries. The static setters
 * are the write side of the same keys: they raise the unlock count and the star count for the
 * selected level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour {
    [System.Serializable]
    public class Stars {
        public string name;
        public GameObject[] totalStar;
    }
    public Stars[] levelwiseStars;
    public GameObject[] levelList;
    public Sprite[] LevelImgList;
    /// <summary>
    /// Sprite index for the next unlocked button; it cycles 0, 1, 2.
    /// </summary>
    private int LevelImgIndex;

    public GameObject[] totalObjectivesList;
    public GameObject LevelUIPanel;

    private UIController uiController;

    private SoundController soundController;

    public GameObject playBtn;

    /// <summary>
    /// Objective counts per level, indexed by level minus one. LevelObjectiveDescription picks the
    /// array for the current mission mode.
    /// </summary>
    private int[] EasyModeNoOfTask = new int[] { 1, 2, 2, 2, 2, 2, 3, 3, 3, 3 };
    private int[] MediumModeNoOfTask = new int[] { 2, 2, 3, 3, 3, 3, 4, 4, 4, 4 };
    private int[] HardModeNoOfTask = new int[] { 3, 3, 3, 4, 4, 4, 4, 4, 4, 4 };

    void OnEnable() {

    }

    private void Start() {
        Initialize();
        CheckToUpdateLevelsUnlock();
        uiController = FindObjectOfType<UIController>();
        soundController = FindObjectOfType<SoundController>();
    }

    void Initialize() {
        // Ensures the unlock key exists with value 1, so level 1 is always open in a mode being
        // visited for the first time.
        string missionModeKey = "MissionMode_" + UIController.SelectedMissionMode;
        if (!PlayerPrefs.HasKey(missionModeKey)) {
            PlayerPrefs.SetInt(missionModeKey, 1);
        }
    }

    public static int GetTotalUnlockLevels() {
        // Returns 0 if Initialize has not yet run for the current mode.
        return PlayerPrefs.GetInt("MissionMode_" + UIController.SelectedMissionMode);
    }

    public static void SetTotalUnlockLevels() {
        // Unlocks one more level only when the level just played is the newest unlocked one and is
        // below 10. With 3 unlocked, finishing level 3 stores 4; replaying level 2 leaves 3; level
        // 10 never raises the count.
        if (UIController.SelectedLevel < 10) {
            if (UIController.SelectedLevel == GetTotalUnlockLevels()) {
                int newUnlockValue = GetTotalUnlockLevels();
                newUnlockValue++;
                PlayerPrefs.SetInt("MissionMode_" + UIController.SelectedMissionMode, newUnlockValue);
            }
        }
    }

    public static int GetTotalStarsInEachLevel(int levelno) {
        return PlayerPrefs.GetInt("MissionModeStars_" + UIController.SelectedMissionMode + "_" + levelno, 0);
    }

    public static void SetTotalStarsInEachLevel(int newVal) {
        // Writes only when the stars earned (UIController.LevelStar) beat the stored count. The
        // new value is the stored count plus newVal, capped at 3. For example, stored 1 with
        // newVal 2 gives 3.
        if (UIController.LevelStar > GetTotalStarsInEachLevel(UIController.SelectedLevel)) {
            int stars = GetTotalStarsInEachLevel(UIController.SelectedLevel);
            stars += newVal;

            if (stars > 3) {
                stars = 3;
            }

            PlayerPrefs.SetInt("MissionModeStars_" + UIController.SelectedMissionMode + "_" + UIController.SelectedLevel, stars);
        }
    }
    
    void DisableAllStars() {
        // Assumes ten levels with three star objects each.
        for (int i = 0; i < 10; i++) {
            for (int j = 0; j < 3; j++) {
                levelwiseStars[i].totalStar[j].SetActive(false);
            }
        }
    }

    public void CheckToUpdateLevelsUnlock() {
        // PressedMissionMode changes the mode before calling this method, so the key for the new
        // mode must exist. Without it, GetInt would return 0 and every level would stay locked.
        Initialize();

        for (int i = 0; i < 10; i++) {
            levelList[i].GetComponent<Button>().interactable = false;
            // Sprite index 3 marks a locked level. The loop below overwrites it for unlocked
            // levels.
            levelList[i].GetComponent<Image>().sprite = LevelImgList[3];
        }

        int totalLevelsUnlocked = GetTotalUnlockLevels();

        DisableAllStars();

        LevelImgIndex = 0;
        // Unlocked levels take sprites 0, 1, 2, 0, 1, … in order. SetNativeSize resizes each
        // button to its sprite.
        for (int i = 0; i < totalLevelsUnlocked; i++) {
            levelList[i].GetComponent<Image>().sprite = LevelImgList[LevelImgIndex];
            levelList[i].GetComponent<Button>().interactable = true;
            levelList[i].GetComponent<Image>().SetNativeSize();
            
            if (LevelImgIndex == 2) {
                LevelImgIndex = 0;
            } else {
                LevelImgIndex++;
            }

            // Star keys are 1-based, so grid slot i reads level i + 1.
            int count = GetTotalStarsInEachLevel(i + 1);

            for (int j = 0; j < count; j++) {
                levelwiseStars[i].totalStar[j].SetActive(true);
            }
        }
    }

    /// <summary>
    /// val is the 1-based level number. Loading and the star and unlock setters later read it
    /// through UIController.SelectedLevel.
    /// </summary>
    public void LevelsClick(int val) {
        LevelObjectiveDescription(val);
        UIController.SelectedLevel = val;
        playBtn.SetActive(true);
        soundController.ButtonSoundPlay();
    }
    
    public void PlayBtnClicked() {
        soundController.ButtonSoundPlay();
    }

    public void BackBtnClicked() {
        // Hides every objective entry and moves the panel to x = 440 while keeping its y. Mode 2
        // is not 1, so the mission-mode tweens play forward.
        WaitForDelay(0);
        LevelUIPanel.transform.localPosition = new Vector2(440f, LevelUIPanel.transform.localPosition.y);
        uiController.PlayTweenAnim(2);
        playBtn.SetActive(false);
        soundController.ButtonSoundPlay();
    }

    public void WaitForDelay(int val) {
        // Runs immediately, with no delay; only val 0 has any effect.
        if (val == 0) {
            for (int j = 0; j < totalObjectivesList.Length; j++) {
                totalObjectivesList[j].SetActive(false);
            }
        }
    }
   
    void LevelObjectiveDescription(int val) {
        int totalObjectivesNo = 0;

        // A mode other than 1–3 leaves the count at 0, so no objectives are shown.
        if (UIController.SelectedMissionMode == 1) {
            totalObjectivesNo = EasyModeNoOfTask[val - 1];
        } else if (UIController.SelectedMissionMode == 2) {
            totalObjectivesNo = MediumModeNoOfTask[val - 1];
        } else if (UIController.SelectedMissionMode == 3) {
            totalObjectivesNo = HardModeNoOfTask[val - 1];
        }

        // Everything is hidden first, so a level with fewer objectives does not keep entries from
        // one clicked earlier. The list must hold at least four entries, the largest count in the
        // arrays.
        for (int j = 0; j < totalObjectivesList.Length; j++) {
            totalObjectivesList[j].SetActive(false);
        }

        for (int i = 0; i < totalObjectivesNo; i++) {
            totalObjectivesList[i].SetActive(true);
        }
    }
}
