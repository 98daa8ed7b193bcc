using UnityEngine;

/// <summary>
/// Ranks 0 to 9 by experience. A round gives at most 50, less than any rank's width, so a round
/// crosses at most one rank.
/// </summary>
public class Rang
{
    public static readonly Rang instance = new Rang();

    /// <summary>
    /// Experience where each rank starts; the last entry only ends rank 9.
    /// </summary>
    readonly int[] starts = { 0, 100, 250, 450, 700, 1000, 1350, 1750, 2200, 2700, 3250 };

    public int GetRangI(int exp)
    {
        int rang = 0;
        while (rang < 9 && exp >= starts[rang + 1])
        {
            rang++;
        }
        return rang;
    }

    /// <summary>
    /// Progress within the rank, 0 to 1000; rank 9 stays full past its end.
    /// </summary>
    public float GetRangF(int exp)
    {
        int rang = GetRangI(exp);
        return Mathf.Min(1000, (exp - starts[rang]) * 1000f / (starts[rang + 1] - starts[rang]));
    }
}
