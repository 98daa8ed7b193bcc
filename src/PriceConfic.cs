using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shop prices in stars, loaded from Resources like MostWantedConfig: "Silver" (a magnifier) and
/// each thief's tool under the thief's name.
/// </summary>
public class PriceConfic : ScriptableObject
{
    [System.Serializable]
    public class Price
    {
        public string Name;
        public int price;
    }

    public List<Price> ShopPrise = new List<Price>();

    private static PriceConfic _instance = null;
    public static PriceConfic instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load("PriceConfic") as PriceConfic;
                if (_instance == null)
                {
                    _instance = ScriptableObject.CreateInstance<PriceConfic>();
                }
            }
            return _instance;
        }
    }
}
