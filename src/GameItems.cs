/*
 * Moves a pooled cloud sprite sideways across the main camera view and deactivates it once it is
 * fully past the edge it travels toward. IsAnabled maps directly onto the object's active state.
 * Activation fires OnEnable, which starts the movement coroutine. Deactivation fires OnDisable,
 * which stops the coroutine and puts the cloud back at its starting position. Each run picks a new
 * random horizontal speed, while y and z of MoveVector3 keep their configured values. CloudItemNew
 * repeats the same logic field for field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudItem : MonoBehaviour
{

    public bool IsAnabled { get => gameObject.activeInHierarchy; set => gameObject.SetActive(value); }

    [Range(-20, 20)] public float MinMoveVector = 1;
    /// <summary>
    /// These bound the random x speed; a negative range makes the cloud drift left.
    /// </summary>
    [Range(-20, 20)] public float MaxMovevector = 2;
    public Vector3 MoveVector3;

    private bool _isMoved;
    private SpriteRenderer _renderer;
    private Vector3 _startPos;
    private Bounds _myBounds;
    private Camera _mainCamera;

    private void Start()
    {
        _mainCamera = Camera.main;
        _renderer = GetComponent<SpriteRenderer>();
        // Only extents.x is used, so the sprite leaves the screen completely before it is
        // disabled.
        _myBounds = _renderer.bounds;

        _startPos = transform.position;
        if (MoveVector3 == Vector3.zero)
        {
            Debug.LogWarning("Configure MoveVector3");
            return;
        }
    }

    private void OnEnable()
    {
        // On the first activation OnEnable runs before Start, so the camera is fetched here as
        // well.
        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }

        // _isMoved keeps a second movement coroutine from starting; OnDisable clears it.
        if (!_isMoved)
        {
            StartCoroutine(MovedIsVisibleEnumerator());
        }
    } 

    private void OnDisable()
    {
        StopAllCoroutines();
        transform.position = _startPos;
        _isMoved = false;
    }

    IEnumerator MovedIsVisibleEnumerator()
    {
        _isMoved = true;
        MoveVector3.x = UnityEngine.Random.Range(MinMoveVector, MaxMovevector);
        while (IsAnabled)
        {
            // Scaling by deltaTime makes x a speed in units per second, so x = 1.5 moves 1.5 units
            // each second.
            transform.Translate(MoveVector3 * Time.deltaTime);
            // Moved to the Right
            if (MoveVector3.x > 0)
            {
                // For example, with a right edge of 10 and an extents.x of 2, the cloud is
                // disabled once x passes 12.
                if (transform.position.x > _mainCamera.OrthographicBounds().max.x + _myBounds.extents.x)
                {
                    // This runs OnDisable, which stops this coroutine and resets the position.
                    IsAnabled = false;
                }
            }
            // Moved to the Left
            else if (MoveVector3.x < 0)
            {
                // If x is exactly 0, neither branch runs and the cloud stays active.
                if (transform.position.x < _mainCamera.OrthographicBounds().min.x - _myBounds.extents.x)
                {
                    IsAnabled = false;
                }
            }
            // Advances one step per frame.
            yield return null;
        }
    }
}

public class CloudItemNew : MonoBehaviour
{

    public bool IsAnabled { get => gameObject.activeInHierarchy; set => gameObject.SetActive(value); }

    [Range(-20, 20)] public float MinMoveVector = 1;
    [Range(-20, 20)] public float MaxMovevector = 2;
    public Vector3 MoveVector3;

    private bool _isMoved;
    private SpriteRenderer _renderer;
    private Vector3 _startPos;
    private Bounds _myBounds;
    private Camera _mainCamera;

    private void Start()
    {
        _mainCamera = Camera.main;
        _renderer = GetComponent<SpriteRenderer>();
        _myBounds = _renderer.bounds;

        _startPos = transform.position;
        if (MoveVector3 == Vector3.zero)
        {
            Debug.LogWarning("Configure MoveVector3");
            return;
        }
    }

    private void OnEnable()
    {
        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }

        if (!_isMoved)
        {
            StartCoroutine(MovedIsVisibleEnumerator());
        }
    } 

    private void OnDisable()
    {
        StopAllCoroutines();
        transform.position = _startPos;
        _isMoved = false;
    }

    IEnumerator MovedIsVisibleEnumerator()
    {
        _isMoved = true;
        MoveVector3.x = UnityEngine.Random.Range(MinMoveVector, MaxMovevector);
        while (IsAnabled)
        {
            transform.Translate(MoveVector3 * Time.deltaTime);
            // Moved to the Right
            if (MoveVector3.x > 0)
            {
                if (transform.position.x > _mainCamera.OrthographicBounds().max.x + _myBounds.extents.x)
                {
                    IsAnabled = false;
                }
            }
            // Moved to the Left
            else if (MoveVector3.x < 0)
            {
                if (transform.position.x < _mainCamera.OrthographicBounds().min.x - _myBounds.extents.x)
                {
                    IsAnabled = false;
                }
            }
            yield return null;
        }
    }
}
