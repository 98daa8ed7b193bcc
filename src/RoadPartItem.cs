/*
 * Represents one road segment that a generator switches on and off. Init subscribes it to the
 * generator's activation event, and OnDestroy unsubscribes it. When activated, it gives a random
 * house point a random sprite and enables itself. Player trigger reports are raised again as
 * OnRoadTriggerPlayerEnter.
 */
using UnityEngine;

public class RoadPartItem : MonoBehaviour
{
    [SerializeField] private SpriteRenderer RoadRenderer;
    [Space(10), SerializeField] private SpriteRenderer[] HousesPoints;
    [SerializeField] private Sprite[] HousesSprites;

    private RoadPartsGenerator _owner;

    public delegate void RoadHandler(RoadPartItem roadPart);

    public event RoadHandler OnRoadTriggerPlayerEnter;
    
    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        if (_owner != null)
        {
            _owner.OnRoadPartActivated -= OwnerOnRoadPartActivated;
        }
    }

    private void Update()
    {
        // The right edge is position.x plus the road sprite width. For example, a part at x = -12
        // with width 5 hides once the camera's left bound rises above -7.
        if (transform.position.x + GetBounds().size.x < CameraExtensions.OrthographicBounds(Camera.main).min.x)
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(RoadPartsGenerator owner)
    {
        _owner = owner;
        _owner.OnRoadPartActivated +=OwnerOnRoadPartActivated;
    }

    public void OnPlayerTriggered(RoadPartTrigger roadPartTrigger)
    {
        if (OnRoadTriggerPlayerEnter != null)
        {
            OnRoadTriggerPlayerEnter(this);
        }
    }
    
    #region Private

    private void OwnerOnRoadPartActivated(RoadPartItem roadPart)
    {
        // Every subscribed part hears each activation, so only the part that was passed in reacts.
        if (roadPart.Equals(this))
        {
            Activate();
        }
    }
    
    #endregion

    
    #region Public

    private void Activate()
    {
        // Each activation changes only one house point, and sprites set earlier on other points
        // stay.
        var randomSpriteRenderer = HousesPoints[Random.Range(0, HousesPoints.Length)];
        var randomSprite = HousesSprites[Random.Range(0, HousesSprites.Length)];
        
        randomSpriteRenderer.sprite = randomSprite;
        
        gameObject.SetActive(true);
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// возвращает размер картинки (размер всегда отличается)
    /// </summary>
    public Bounds GetBounds()
    {
        return RoadRenderer.bounds;
    }
    
    #endregion
}
