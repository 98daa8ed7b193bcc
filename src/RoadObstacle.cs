/*
 * Slows the player while they pass through this obstacle's 2D trigger on the same lane. A matching
 * enter stores the player's move vector, starts the slowdown and sets a flag. An exit ends the
 * slowdown only if that flag was set, so each EndSlowDown follows a StartSlowDown. Obstacles named
 * as wheels also play a puff animation at their position and turn invisible.
 */
using System;
using FenveFen;
using UnityEngine;

[RequireComponent(typeof (PolygonCollider2D))]
public class RoadObstacle : MonoBehaviour
{
    [SerializeField] private float SlowDownAmmount = 1f;
    [SerializeField] private float SlowDownSpeed = 1f;
    [SerializeField] private float SlowDownTime = 2f;
    [Space(10), SerializeField] private int LineIndex = 1;

    private Collider2D _collider;
    private bool _isEnteredInCollider;
    private Vector2 _playerTempMoveVector;
    
    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerGraphicContainer player = other.GetComponent<PlayerGraphicContainer>();
        // A player whose controller is on another LineIndex passes through with no effect.
        if (player != null && LineIndex.Equals(player.GetPlayerController().LineIndex))
        {
            _playerTempMoveVector = player.GetPlayerController().MoveVector;
            player.GetPlayerController().StartSlowDown(50);
            _isEnteredInCollider = true;
            
            // Only these two exact names get the puff, and the sprite is hidden by setting alpha
            // to zero, so its colour is kept.
            if (gameObject.name == "wheel" || gameObject.name == "wheel(1)" )
            {
                player.animPuff.transform.position = transform.position;
                Utils.SetSpineAnimation(player.animPuff, "Active", "Idle", false, 0f, 0f);
                var color = GetComponent<SpriteRenderer>();
                color.color = new Color(color.color.r, color.color.g, color.color.b, 0);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Without a prior matching enter there is no slowdown to end, so this exit is ignored.
        if (!_isEnteredInCollider)
        {
            return;
        }
        
        PlayerGraphicContainer player = other.GetComponent<PlayerGraphicContainer>();
        if (player != null)
        {
            player.GetPlayerController().EndSlowDown();
            _isEnteredInCollider = false;
        }
    }

    private void OnDrawGizmos()
    {
        // Shows the collider bounds in the editor as a yellow cube with alpha lowered by 0.4.
        Gizmos.color =Color.yellow - new Color(0, 0, 0, 0.4f);
        Gizmos.DrawCube (transform.position, GetComponent<Collider2D>().bounds.size);
    }

    public Collider2D GetCollider()
    {
        // Fetches the collider if GetCollider is called before Awake has run.
        if (!_collider)
        {
            _collider = GetComponent<Collider2D>();
        }
        return _collider;
    }
}
