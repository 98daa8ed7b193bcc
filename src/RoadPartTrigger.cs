/*
 * Tells its owning road part when a collider that carries PlayerGraphicContainer enters this
 * trigger. The owner is the root's RoadPartItem found in Awake, unless Init replaces it.
 */
using UnityEngine;

public class RoadPartTrigger : MonoBehaviour {
    private Collider2D _collider2D;
    RoadPartItem _owner;
    void Awake () {
        _collider2D = GetComponent<Collider2D>();
        _owner = transform.root.GetComponent<RoadPartItem>();
    }
	
    void Start () {
		
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerGraphicContainer player = other.GetComponent<PlayerGraphicContainer>();

        // Colliders without PlayerGraphicContainer are ignored.
        if (player != null)
        {
            _owner.OnPlayerTriggered(this);
        }
    }

    void OnDestroy()
    {
        
    }

    public void Init(RoadPartItem owner)
    {
        _owner = owner;
    }
}
