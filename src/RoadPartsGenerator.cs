/*
 * Extends an endless road. Each time the player triggers a subscribed road part, one new part is
 * instantiated from RoadPartsPrefabs in round-robin order and placed right after the current last
 * part. The first generated part follows the last of FirstRoadParts; later ones follow the last
 * generated part, each offset by its predecessor's bounds width. Every new part is initialised
 * with this generator, subscribed to for further triggers and announced through the static
 * OnRoadPartSpawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadPartsGenerator : MonoBehaviour {
    public delegate void RoadPartHandler(RoadPartItem roadPart);

    public event RoadPartHandler OnRoadPartActivated;

    public static event RoadPartHandler OnRoadPartSpawned;
    
    [SerializeField]
    private RoadPartItem[] FirstRoadParts;
    
    [SerializeField] 
    private RoadPartItem[] RoadPartsPrefabs;
    [SerializeField]
    private int PrespawnedPartsAmmount = 2;

    

    private int _roadIndex = 0;

    

    /// <summary>
    /// Grows by one part per trigger; OnDestroy walks it to unsubscribe.
    /// </summary>
    public List<RoadPartItem> _generatedRoads = new List<RoadPartItem>();

	void Awake ()
	{
	    for (int i = 0; i < FirstRoadParts.Length; i++)
	    {
	        FirstRoadParts[i].Init(this);
	        FirstRoadParts[i].OnRoadTriggerPlayerEnter += RoadOnRoadTriggerPlayerEnter;
	    }
	}
	
	void Start ()
	{
	    
	}

    void OnDestroy()
    {
        for (int i = 0; i < FirstRoadParts.Length; i++)
        {
            FirstRoadParts[i].OnRoadTriggerPlayerEnter -= RoadOnRoadTriggerPlayerEnter;
        }
        

        // Parts created by SpawnRoadParts are unsubscribed here as well as the first ones.
        for (int i = 0; i < _generatedRoads.Count; i++)
        {
            _generatedRoads[i].OnRoadTriggerPlayerEnter -= RoadOnRoadTriggerPlayerEnter;
        }
    }

    void SpawnRoadParts()
    {
        // _roadIndex cycles through the prefabs: with three, the order is 0, 1, 2, 0, 1 and so on.
        RoadPartItem part = Instantiate(RoadPartsPrefabs[_roadIndex]);

        if (_generatedRoads.Count == 0)
        {
            // The offset is the last part's width, so parts of different widths join end to end.
            part.transform.position = FirstRoadParts[FirstRoadParts.Length-1].transform.position + new Vector3(FirstRoadParts[FirstRoadParts.Length-1].GetBounds().size.x, 0f, 0f);
        }
        else
        {
            part.transform.position = _generatedRoads[_generatedRoads.Count - 1].transform.position + new Vector3(_generatedRoads[_generatedRoads.Count - 1].GetBounds().size.x, 0f, 0f);
        }
        
        part.Init(this);

        _generatedRoads.Add(part);

        // Subscribing the new part lets it spawn the next one when the player reaches it.
        part.OnRoadTriggerPlayerEnter += RoadOnRoadTriggerPlayerEnter;
        
        if (OnRoadPartSpawned != null)
        {
            OnRoadPartSpawned(part);
        }

        _roadIndex++;

        // Wraps to the first prefab after the last.
        if (_roadIndex >= RoadPartsPrefabs.Length)
        {
            _roadIndex = 0;
        }
    }
    
    private void RoadOnRoadTriggerPlayerEnter(RoadPartItem roadPart)
    {
        SpawnRoadParts();
    }
}
