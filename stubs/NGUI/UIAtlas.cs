// Stand-in for the NGUI asset's UIAtlas: a sprite sheet. The art is not here; it is a blank object.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
