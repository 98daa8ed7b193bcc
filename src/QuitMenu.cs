/*
 * Quit confirmation overlay. While the overlay is enabled it listens for key presses: Escape and
 * Cancel both call ShowMenu, and OK quits the application. Start puts it in the hidden state, and
 * OnAnimationComplete settles the state after each animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public partial class QuitMenu : MonoBehaviour {

    private bool isMoving;
    private bool menuShown;

    /// <summary>
    /// The panel rests at this offset while hidden and is moved in from there.
    /// </summary>
    private Vector2 MenuShift = new Vector2(0, 1000.0f); //Use different offset for different layouts
    public GraphicRaycaster PanelRaycaster;
    public GameObject BackObject;
    public RectTransform QuitMenuPanel;
    public Image BackPanel;

    private float TargetAlpha = 0.8f;
    private float AnimationDuration = 0.25f; // in seconds

    private Sequence seq;

    public void ProcessKey(KeyCode key) {
        if (key == KeyCode.Escape) {
            ShowMenu();
        }
    }

    void Awake() {

    }

    /// <summary>
    /// Hidden state: the backdrop is inactive, the raycaster is off so the panel takes no clicks,
    /// the background is fully transparent, and the panel is pushed off by MenuShift.
    /// </summary>
    void Start() {
        BackObject.SetActive(false);
        PanelRaycaster.enabled = false;
        BackPanel.color = new Color(0, 0, 0, 0);
        QuitMenuPanel.localPosition = MenuShift;
        isMoving = menuShown = false;
    }

    void OnEnable() {
        KeyListener.OnKeyPressed += ProcessKey;
    }

    void OnDisable() {
        KeyListener.OnKeyPressed -= ProcessKey;
    }

    public void OkPressed() {
        Application.Quit();
    }

    public void CancelPressed() {
        ShowMenu();
    }

    /// <summary>
    /// The backdrop is turned off only after a hide animation ends, so it stays visible while the
    /// panel slides away.
    /// </summary>
    private void OnAnimationComplete() {
        isMoving = false;
        if (!menuShown) {
            BackObject.SetActive(false);
        }
    }

}
