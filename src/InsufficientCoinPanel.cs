/*
 * Purchase prompt panel. Showing it plays a zoom-in, Yes starts an in-app purchase of the product
 * at _skuIndex, and No or Close just hide it. A successful purchase callback hides the panel and
 * raises PurchaseSucceedEvene with an empty string.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class InsufficientCoinPanel : MonoBehaviour {

    public Button _yesButton;
    public Button _noButton;
    public Button _closeButton;

    [HideInInspector]
    public int _skuIndex = 0;

    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check.
    /// </summary>
    public UnityAction<string> PurchaseSucceedEvene = delegate (string productId) { };

    void Start () {
        _yesButton.onClick.AddListener(StartPurchase);
        _noButton.onClick.AddListener(ClosePanel);
        _closeButton.onClick.AddListener(ClosePanel);
    }

    void OnEnable()
    {
        RectTransform anim = transform.FindChild("AnimObject") as RectTransform;
        anim.localScale = new Vector3(0.3f, 0.3f, 1);
        // SetUpdate(true) lets the zoom run even while Time.timeScale is 0.
        anim.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    void StartPurchase()
    {
        InAppPurchases.Instance.Buy(_skuIndex, Purchase_Completed);
    }

    void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    void Purchase_Completed(int index, bool successful, string desc)
    {
        if(successful)
        {
            ClosePanel();
            PurchaseSucceedEvene(string.Empty);
        }
    }
}
