using UnityEngine;
using DG.Tweening;

namespace FenveFen
{
    /// <summary>
    /// A dialogue that pops in and out by scaling: its objects are on while it is shown. Each
    /// enable starts it hidden.
    /// </summary>
    public class DialoguePanel : MonoBehaviour
    {
        public GameObject[] panel_objects = new GameObject[0];
        public float tween_duration = 0.3f;

        protected bool pannel_shown;

        Tween tween;

        protected virtual void OnEnable()
        {
            ShowPannel(false, false);
        }

        protected virtual void OnDisable()
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }

        /// <summary>
        /// Hiding turns the objects off once the panel has shrunk. The tween runs in unscaled time,
        /// so the panel works while the game is paused.
        /// </summary>
        protected virtual void ShowPannel(bool param, bool use_tween = true)
        {
            pannel_shown = param;
            if (tween != null)
            {
                tween.Kill();
            }
            if (param)
            {
                ActivatePanelObjects(true);
            }

            Vector3 scale = param ? Vector3.one : Vector3.zero;
            if (use_tween)
            {
                tween = transform.DOScale(scale, tween_duration).SetUpdate(UpdateType.Normal, true)
                    .OnComplete(() => { ActivatePanelObjects(param); });
            }
            else
            {
                transform.localScale = scale;
                ActivatePanelObjects(param);
            }
        }

        protected virtual void ActivatePanelObjects(bool param)
        {
            foreach (GameObject obj in panel_objects)
            {
                obj.SetActive(param);
            }
        }
    }
}
