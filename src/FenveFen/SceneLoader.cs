using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenveFen
{
    /// <summary>
    /// Loads the game's scenes and keeps the one asked for last; lives through scene loads.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        public static SceneLoader Instance;

        /// <summary>
        /// The menu the game starts from and goes back to.
        /// </summary>
        public Scenes first_scene = Scenes.MainMenu;

        Scenes target_scene;

        void Awake()
        {
            Instance = this;
            target_scene = first_scene;
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SwitchToScene(Scenes scene)
        {
            target_scene = scene;
            SceneManager.LoadScene(scene.ToString());
        }

        public Scenes GetTargetScene()
        {
            return target_scene;
        }

        public void SetTargetScene(Scenes scene)
        {
            target_scene = scene;
        }

        /// <summary>
        /// The scene on screen; a load asked for in this frame takes over at its end.
        /// </summary>
        public Scenes GetCurrentScene()
        {
            return (Scenes)Enum.Parse(typeof(Scenes), SceneManager.GetActiveScene().name);
        }
    }
}
