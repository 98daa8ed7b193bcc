/*
 * Turns a UI button click into the static OnBtnDown event, carrying the BtnType set in the
 * inspector, so one subscriber can handle every control button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPLayerControllBtn : MonoBehaviour {

    public delegate void BtnHandler(BtnType moveType);
    public static event BtnHandler OnBtnDown;

    [SerializeField]
    private BtnType MoveType;

    private Button _button;

	private void Awake () {
        _button = GetComponent<Button>();	
	}
	
	private void Start () {
        // The listener is added in Start, after Awake has cached the Button.
        _button.onClick.AddListener(SendClickEvent);
	}

    private void OnDestroy()
    {
    }

    private void SendClickEvent()
    {
        if (OnBtnDown != null)
            OnBtnDown(MoveType);
    }

    public enum BtnType
    {
        MoveUp,
        Jump,
        MoveDown
    }
}
