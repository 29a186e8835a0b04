/*
 * Drives the loading screen. It shows the selected level number and fills a progress bar a little
 * each frame. When the bar is full, it hides the bar panel and shows a continue button. Pressing
 * continue plays a click sound, shows an interstitial if an AdsManager exists, and loads the
 * "GamePlay" scene after 0.1 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {
    public Image ProgressBarSlider;
    public GameObject ProgressBarPanel;
    private bool isProgBarStart;

    public GameObject continueBtn;

    SoundController soundController;
    public Text levelNo;

    void OnEnable() {
        // Arms the flag that lets Update advance the bar.
        isProgBarStart = true;
    }

    void Start() {
        soundController = FindObjectOfType<SoundController>();
        LevelNoHeadingUpdateUI();
    }

    void Update() {
        if (ProgressBarSlider.fillAmount <= 1 && isProgBarStart) {
            // Each step adds 0.01, so the bar fills in about 100 frames; speed depends on frame
            // rate. Image clamps fillAmount to 1, so the >= 1 check below ends the loop.
            ProgressBarSlider.fillAmount += 0.01f;
            print("Scene Loading Update");
            if (ProgressBarSlider.fillAmount >= 1) {
                isProgBarStart = false;
                continueBtn.SetActive(true);
                ProgressBarPanel.SetActive(false);
            }
        }
    }

    void LevelNoHeadingUpdateUI() {
        levelNo.text = "level # " + UIController.SelectedLevel;
    }   
   
    public void ContinueBtnClicked() {
        StartCoroutine(WaitForDelay(1));
        soundController.ButtonSoundPlay();
        if (AdsManager.Instance != null) {
            AdsManager.Instance.ShowInterstitial();
        }
    }
    IEnumerator WaitForDelay(int val) {
        // The 0.1-second wait happens before LoadScene; only val 1 loads the scene.
        yield return new WaitForSeconds(.1f);
        if (val == 1) {
            SceneManager.LoadScene("GamePlay");
            print("WaitForDelay Scene Loading Update");
        }
    }
}
