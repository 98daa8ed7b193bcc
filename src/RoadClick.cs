/*
 * Relays road and player clicks to static actions. Each starts as an empty lambda, so invoking it
 * with no subscribers does not throw.
 */
using System;
using UnityEngine;

public class RoadClick : MonoBehaviour
{
    public static Action OnPlayerCli = () => { };
    public static Action<int> OnRoadCli = (int a) => { };

    public void OnPlayerClick()
    {
       OnPlayerCli();
    }

    public void OnRoadClick(int inx)
    {
        OnRoadCli(inx);
    }    
    
}
