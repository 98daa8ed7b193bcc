using UnityEngine;
using DG.Tweening;

public partial class QuitMenu {

    /// <summary>
    /// Opens or closes the menu: slides the panel from MenuShift to zero (or back) and fades the
    /// backdrop to TargetAlpha (or out). Ignored while a slide is still running.
    /// </summary>
    public void ShowMenu() {
        if (isMoving) {
            return;
        }
        menuShown = !menuShown;
        isMoving = true;
        if (menuShown) {
            BackObject.SetActive(true);
        }
        PanelRaycaster.enabled = menuShown;
        seq = DOTween.Sequence();
        seq.Join(QuitMenuPanel.DOLocalMove(menuShown ? Vector2.zero : MenuShift, AnimationDuration));
        seq.Join(BackPanel.DOFade(menuShown ? TargetAlpha : 0, AnimationDuration));
        seq.AppendCallback(OnAnimationComplete);
    }
}
