/*
 * Settings dialog built on DialoguePanel. It sends each show or hide through the static
 * OnSettingsShown event after the base class has done its work, and OpenSettingsPannel flips the
 * current shown state.
 */
using UnityEngine;
using FenveFen;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsPanel : DialoguePanel {

    public delegate void Callback(bool is_shown);
    public static event Callback OnSettingsShown;

    public SettingsPanel() { }

    protected override void OnEnable() {
        base.OnEnable();

    }

    protected override void OnDisable() {
        base.OnDisable();

    }

    /// <summary>
    /// The event fires after the base show or hide, passing true for shown. The null check lets it
    /// run with no subscribers.
    /// </summary>
    protected override void ShowPannel(bool param, bool use_tween = true) {
        base.ShowPannel(param, use_tween);

        if (OnSettingsShown != null) {
            OnSettingsShown(param);
        }
    }

    protected override void ActivatePanelObjects(bool param) {
        base.ActivatePanelObjects(param);
    }

    public void OpenSettingsPannel() {
        ShowPannel(!pannel_shown);
    }

    

}
