using UnityEngine;
using UnityEngine.UI;

namespace FenveFen
{
    /// <summary>
    /// Base of buttons that act on their own Button's click.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonClickHandler : MonoBehaviour
    {
        protected virtual void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnButtonClick);
        }

        protected virtual void OnButtonClick()
        {
        }
    }
}
