/*
 * Store panel that slides in through its TweenPosition when it starts. A currency purchase
 * subscribes to AdsManager.OnItemPurchased and then requests the product by id. The handler
 * detaches itself on its first call, whatever the result. On success it passes an amount for the
 * product id to Constants.SetTotalCash: cp_1 300, cp_2 800, cp_3 1200. It then refreshes the cash
 * text on the UIController found at Start.
 */
using UnityEngine;
public class Store : MonoBehaviour {
    public TweenPosition tweenPos;
    public UnityEngine.UI.Text[] listItem;

    private UIController uiController;

    private void Start() {
        tweenPos.enabled = true;
        // Resets the tween before playing forward, so the panel slides in from its start position.
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
        uiController = FindObjectOfType<UIController>();
    }

    public void BackBtnClicked() {
        gameObject.SetActive(false);
    }

    public void CurrencyPack(string val) {
        if (AdsManager.Instance) {
            // Subscription happens before the request so the result callback has a listener.
            AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
            AdsManager.Instance.PurchaseProduct(val);
        }
    }

    void Instance_OnItemPurchased(bool _result, string _productID) {
        if (AdsManager.Instance) {
            AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
        }

        // A failed result, or an unknown id, changes no cash.
        if (_productID == "cp_1" && _result) {
            Constants.SetTotalCash(300);
            if (uiController) {
                uiController.UpdateTotalCashUI();
            }
        }

        if (_productID == "cp_2" && _result) {
            Constants.SetTotalCash(800);
            if (uiController) {
                uiController.UpdateTotalCashUI();
            }
        }

        if (_productID == "cp_3" && _result) {
            Constants.SetTotalCash(1200);
            if (uiController) {
                uiController.UpdateTotalCashUI();
            }
        }
    }

    void DevConsoleInappValueAssign() {
    }
}
