/*
 * A singleton that is created lazily and survives scene loads. It loads scenes by myScene value
 * and stores the previously active scene's name in Progress.game.preScena so LoadPreScene can
 * return to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    public myScene currentScene;

    private static GameManager _game = null;
    public static GameManager instance
    {
        get
        {
                // The first access creates a persistent object that holds the manager; _game is
                // assigned only here.
                if (_game== null)
                {
                    var go = new GameObject("_gameManager");
                    _game = go.AddComponent<GameManager>();
                   DontDestroyOnLoad(go);
                }
            return  _game;
        }    
    }

    private void OnEnable()
    {
    }


    private void NextScene()
    {
        // The enum value's name is used directly as the scene name.
        SceneManager.LoadScene(currentScene.ToString());
    }

    /// <summary>
    /// Records the target and the current scene name, then loads the target.
    /// </summary>
    public void LoadScene(myScene scene)
    {
        currentScene = scene;
        Progress.game.preScena= SceneManager.GetActiveScene().name;
        NextScene();
    }
    public void LoadPreScene()
    {
        foreach (var item in System.Enum.GetValues(typeof(myScene)))
        {
            // If no enum name matches the stored name, currentScene is left unchanged and that
            // scene loads again.
            if (item.ToString()== Progress.game.preScena)
            {
                currentScene =(myScene)item;
            }
        }
        NextScene();
    }
}
