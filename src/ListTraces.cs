/*
 * Holds an Inspector-editable list of Trace components.
 */
using System.Collections.Generic;

using UnityEngine;
public class ListTraces : MonoBehaviour {
    
    public List<Trace> Trases = new List<Trace>();
}
