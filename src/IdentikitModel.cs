/*
 * Shuffles lists in place and picks random names; the photo overload reshuffles until the winner
 * is off slot 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdentikitModel : MonoBehaviour
{
    public List<T> Shuffle<T>(List<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Integer Random.Range excludes its upper bound, so k spans 0..n.
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }

    public List<Photo> Shuffle(List<Photo> list, string namewin)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            Photo value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        // Index 4 requires at least five photos; each retry is a full new shuffle.
        if (list[4].Name == namewin)
        {
            Shuffle(list, namewin);
        }
        return list;
    }

    public string GetRandomNamePhoto(List<string> names)
    {

        return names[Random.Range(0, names.Count)];
    }

   
}
