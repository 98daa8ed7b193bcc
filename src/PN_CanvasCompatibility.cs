/*
 * Button handlers for the push-news screen. News opens the Push scene only when PSShowNews returns
 * true, and Menu returns to SceneLoader's first scene, which is cached in Awake.
 */
using UnityEngine;
using FenveFen;

public class PN_CanvasCompatibility : MonoBehaviour {

    private Scenes menu_scene;

    public PN_CanvasCompatibility() {

    }

    void Awake() {
        menu_scene = SceneLoader.Instance.first_scene;
    }

    void OnEnable() {

    }

    public void NewsBtn() {
        if (ObtavelPushService.Instance.PSShowNews(true)) {
            SceneLoader.Instance.SwitchToScene(Scenes.Push);
        }

    }

    public void ActionBtn() {
        Debug.Log("ActionBtn");
        ObtavelPushService.Instance.PSRunAction();
    }

    public void MenuButton() {
        SceneLoader.Instance.SwitchToScene(menu_scene);
    }



}
