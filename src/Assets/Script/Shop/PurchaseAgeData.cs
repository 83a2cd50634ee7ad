/*
 * Holds one purchase lookup entry that ties an age ID to a product ID and index; the empty
 * constructor leaves null and zeros.
 */
using UnityEngine;

/// <summary>
/// 購入時の対応表データ.
/// </summary>
public class PurchaseAgeData
{
    public string productID;
    public int ageID;
    public int productIndex;

    public PurchaseAgeData()
    {
    }

	// Use this for initialization
    public PurchaseAgeData(int _ageID, string _productID, int _productIndex)
    {
        productID = _productID;
        ageID = _ageID;
        productIndex = _productIndex;
    }
}
