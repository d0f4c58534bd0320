/*
 * Popup that turns on one message object chosen by a Messages value, with an optional thanks line
 * and a gift icon only for Money_Earned. Either close button hides the whole popup object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarnedCoinPopup : MonoBehaviour {

	public GameObject[] _messageObjsArr;
    
    public GameObject _thanksMessageObj;

    public GameObject _giftIconObj;

    public Button _closeButton;
    public Button _closeButton2;

    public enum Messages
    {
        Money_Earned, Level_Opened, All_Level_Opened
    }

    // Use this for initialization
    void Start () {

        _closeButton.onClick.AddListener(delegate { ClosePopup(); });
        _closeButton2.onClick.AddListener(delegate { ClosePopup(); });
    }

    // Update is called once per frame
    void Update () {
	
	}

    void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public void ShowMessage(Messages msg, bool thanks = false)
    {
        _thanksMessageObj.SetActive(thanks);
        _giftIconObj.SetActive(msg == Messages.Money_Earned);

        for (int i = 0; i < _messageObjsArr.Length; i++)
        {
            // Messages map to array slots by integer value (Money_Earned 0, Level_Opened 1,
            // All_Level_Opened 2), so the array order must follow the enum.
            _messageObjsArr[i].SetActive(i == (int)msg);
        }
    }
}
