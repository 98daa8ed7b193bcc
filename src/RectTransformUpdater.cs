/*
 * Raises OnDimensionsChanged whenever Unity reports that this RectTransform's size changed.
 */
using UnityEngine;
using UnityEngine.Events;

public class RectTransformUpdater : MonoBehaviour
{
    public UnityEvent OnDimensionsChanged;
    void OnRectTransformDimensionsChange()
    {
        if (OnDimensionsChanged != null) { OnDimensionsChanged.Invoke(); }
    }
}
