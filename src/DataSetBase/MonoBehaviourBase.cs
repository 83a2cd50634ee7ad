/*
 * Extends MonoBehaviour with a lazily cached GameObject and Transform, and with a recursive search
 * for a descendant by name.
 */
using UnityEngine;

/// <summary>
/// 独自定義部分 MonoBehaviourで拡張が必要なものは、ここに記載
/// </summary>
public class MonoBehaviourBase : MonoBehaviour {

	GameObject __object;
	[HideInInspector]
	public GameObject MyGameObject{
		get {
			if (__object == null) {
				__object = gameObject;
			}
			return __object;
		}
	}

	Transform __MyTransform;
	[HideInInspector]
	public Transform MyTransform {
		get {
			if (__MyTransform == null) {
				__MyTransform = transform;
			}
			return __MyTransform;
		}
	}

	public Transform GetChildTransform(string _targetName)
	{
		return GetChildTransform (MyTransform, _targetName);
	}
	
	/// <summary>
	/// The search is depth-first, and each child's subtree is searched before its later siblings,
	/// while the starting transform itself is never matched. For example, if the root has child A,
	/// which contains X, followed by a direct child X, the X under A is returned. Returns null when
	/// nothing matches.
	/// </summary>
	public Transform GetChildTransform(Transform _targetTransform , string _targetName)
	{
		Transform resetTransform = null;

		for(int i=0 ; i<_targetTransform.childCount ; i++)
		{
			if(_targetTransform.GetChild(i).name == _targetName)
			{
				resetTransform = _targetTransform.GetChild(i);
				break;
			}
			else if(_targetTransform.GetChild(i).childCount > 0)
			{
				resetTransform = GetChildTransform(_targetTransform.GetChild(i), _targetName);
				if(resetTransform != null)
				{
					break;
				}
			}
		}

		return resetTransform;
	}
}
