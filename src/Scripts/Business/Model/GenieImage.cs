/*
 * Pairs a GameObject with a position string, both set at construction.
 */
using UnityEngine;

public class GenieImage
{
    public GameObject obj;
    public string position;

    public GenieImage(GameObject _obj,string _position)
    {
        this.obj = _obj;
        this.position = _position;
    }
}
