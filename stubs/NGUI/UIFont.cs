// Stand-in for the NGUI asset's UIFont: a bitmap font. The art is not here; it is a blank object.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
