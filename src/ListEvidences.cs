using System.Collections.Generic;

using UnityEngine;
/// <summary>
/// Holds the evidence items of one thief; its GameObject is named after the thief.
/// </summary>
public class ListEvidences : MonoBehaviour {
    
    public List<ItemEvidenceMain> itemEvidences = new List<ItemEvidenceMain>();
}
