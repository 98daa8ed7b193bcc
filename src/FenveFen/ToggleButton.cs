/*
 * Base for components driven by a Unity Toggle. Awake caches the components and routes value
 * changes to a virtual OnValueChanged for subclasses. It also sets any Animator to unscaled time
 * so it still animates when the time scale is zero, and can centre the pivot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
    public class ToggleButton : MonoBehaviour {

        protected ButtonClickSound clicker;
        protected Toggle toggle;
        protected RectTransform rectTransform;
        public bool center_pivot = true;

        protected virtual void Awake() {
            rectTransform = GetComponent<RectTransform>();
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnValueChanged);
            clicker = GetComponent<ButtonClickSound>();

            Animator anim = GetComponent<Animator>();
            if (anim != null) {
                anim.updateMode = AnimatorUpdateMode.UnscaledTime;
            }

            if (center_pivot) {
                RectTransformUtils.CenterPivot(rectTransform);
            }
        }

        protected virtual void OnValueChanged(bool val) {

        }

        /// <summary>
        /// Sets the toggle from code with the click sound disabled. Changing isOn still raises
        /// onValueChanged, so OnValueChanged runs as it does for a user click.
        /// </summary>
        protected void SetToggle(bool param) {
            EnableClicker(false);
            toggle.isOn = param;
            EnableClicker(true);
        }

        void EnableClicker(bool param) {
            if (clicker != null) {
                clicker.enabled = param;
            }
        }

    }
}
