/*
 * Plain data holder pairing a coin cost with a needed time.
 */
using UnityEngine;

public class MachineLevelupCost
{
    public int needCoin;
    public float needTime;
}
