/*
 * Menu controller and holder of the static selection state: mission mode, level and star count.
 * LevelSelection and Loading read this state. It shows total cash and score and plays the click
 * sound on button presses. It routes purchases, ad removal and rewarded video through AdsManager
 * events: each handler is added just before its request and removed inside the handler.
 * PlayTweenAnim moves the mission-mode panels forward or back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;
public class UIController : MonoBehaviour {

    public static int SelectedMissionMode = 1;
    public static int SelectedLevel = 1;
    public static int LevelStar = 1;

    public Text totalCash;
    public Text totalScore;

    public TweenPosition[] missionModeAnim;

    public void PrivacyPolicyBtn(string url) {
        Application.OpenURL(url);
    }

    public LevelSelection levelSelection;

    private SoundController soundController;

    public GameObject storeUI;
    public GameObject freeCash;
    public GameObject moreGames;

    GameObject PopUpObj;
    string pendingProductID = string.Empty;

    private void OnEnable() {
        // Resets time scale to 1 so the menu runs at normal speed whatever value was set before.
        Time.timeScale = 1f;
        if (AdsManager.Instance) {

            if (LevelCompleteUI.remove_ads) {
                LevelCompleteUI.remove_ads = false;
            }
        }
    }

    void Start() {
        UpdateTotalCashUI();

        if (AdsManager.Instance) {
            AdsManager.Instance.ShowUnityMenuBanner();
        }

        soundController = FindObjectOfType<SoundController>();
        soundController.MenuMusicPlay();
       
        TotalScoreUIUpdate();
        // Clears this flag at every menu start.
        PlayerPrefs.SetInt("isPlayerDieOnce", 0);

    }

    void OnApplicationQuit() {
        // DateTime.ToBinary packs the time and its kind into one long; DateTime.FromBinary
        // restores it from the stored string.
        PlayerPrefs.SetString("NowDate", System.DateTime.Now.ToBinary().ToString());
    }

    public void CurrencyPack(string val) {
        if (AdsManager.Instance) {
            // The id is kept so the handler acts only on the product this controller asked for.
            pendingProductID = val;
            AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
            AdsManager.Instance.PurchaseProduct(pendingProductID);
            
        }
    }

    void Instance_OnItemPurchased(bool _result, string _productID) {

        // Passes 500, 800 or 1200 to Constants.SetTotalCash for cp_1, cp_2 or cp_3. This happens
        // only on success with a matching id. The handler is removed afterwards in every case.
        if(_productID == pendingProductID && _result) {
            if(_productID == "cp_1") {
                Constants.SetTotalCash(500);
            }

            if(_productID == "cp_2") {
                Constants.SetTotalCash(800);
            }
            if(_productID == "cp_3") {
                Constants.SetTotalCash(1200);
            }
        }


        if (AdsManager.Instance) {
            AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
        }
    }

    public void TotalScoreUIUpdate() {
        totalScore.text = Constants.GetTotalScore().ToString();
    }

    public void PressedMissionMode(int val) {
        // The mode must be set before CheckToUpdateLevelsUnlock, which builds its PlayerPrefs keys
        // from it.
        SelectedMissionMode = val;
        PlayTweenAnim(1);
        levelSelection.CheckToUpdateLevelsUnlock();
        soundController.ButtonSoundPlay();
        print("SelectedMissionMode " + SelectedMissionMode);
    }

    public void ExitBtnClicked() {
        soundController.ButtonSoundPlay();

        if (AdsManager.Instance) {
            AdsManager.Instance.ShowInterstitial();
        }
    }

    public void SettingBtnClicked() {
        if (AdsManager.Instance) {
            AdsManager.Instance.ShowInterstitial();
        }

        soundController.ButtonSoundPlay();
    }

    public void DailyBonusBtnClicked() {
        soundController.ButtonSoundPlay();
    }

    public void Removed_ads() {
        if (AdsManager.Instance) {
            AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased1;
            AdsManager.Instance.PurchaseProduct("remove_ads");
            
        }
    }

    /// <summary>
    /// Uses a handler separate from the currency one, so ad removal does not go through the
    /// pendingProductID check. On success it stores the string "true" under "RemoveAds".
    /// </summary>
    void Instance_OnItemPurchased1(bool _result, string _productID) {

        if (AdsManager.Instance) {
            AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased1;
        }

        if (_productID == "remove_ads" && _result) {
            PlayerPrefs.SetString("RemoveAds", "true");
        }
    }

    public void MoreGameBtnClicked() {
        soundController.ButtonSoundPlay();
        moreGames.SetActive(true);
    }
    public void FreeCashBtnClicked() {
       
        if (AdsManager.Instance) {
            AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
            // Asks for a cash reward of 100; the callback below decides whether to grant it.
            AdsManager.Instance.ShowRewardedVideo(RewardType.Cash, 100);
        }
    }

    void Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward) {
        // Only a finished video of type Cash passes a fixed 100 to Constants.SetTotalCash; skipped
        // or failed videos grant nothing.
        if(_result == RewardVideoResults.Finished && _rewardType == RewardType.Cash) {
            Constants.SetTotalCash(100);
            UpdateTotalCashUI();
        }


        if (AdsManager.Instance) {
            AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
        }
    }

    public void StoreBtnClicked() {
        soundController.ButtonSoundPlay();
        storeUI.SetActive(true);
    }

    void PopUpShow(GameObject freeCash) {
        PopUpObj = Instantiate(freeCash);
        // worldPositionStays false keeps the copy's local layout relative to this object rather
        // than its world position.
        PopUpObj.gameObject.transform.SetParent(gameObject.transform, false);
    }

    // animMode 1 > backEnable
    // animMode 0 > nextEnable
    public void PlayTweenAnim(int animMode) {
        // Any mode other than 1, such as the 2 passed by LevelSelection, plays forward.
        for (int i = 0; i < missionModeAnim.Length; i++) {
            if (animMode == 1) {
                missionModeAnim[i].PlayReverse();
            } else {
                missionModeAnim[i].PlayForward();
            }
        }
    }

    public void UpdateTotalCashUI() {
        totalCash.text = Constants.GetTotalCash().ToString();
    }
}
