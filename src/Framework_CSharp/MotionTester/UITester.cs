/*
 * Waits one frame after starting before it sets Initialized, and its Update does nothing either
 * way; Test looks up a descendant named "6" and logs that descendant's parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITester : MonoBehaviour
{
    [SerializeField]
    private ActorCombo DebugActorCombo;
    private bool Initialized = false;

    private void Test()
    {
        Transform parent = GetChildTransform(this.transform, "6");
        Debug.Log(parent.parent);
    }

    /// <summary>
    /// Searches depth-first and returns the first match, or null when none is found. If the first
    /// child has a child named "6" and the second child is itself "6", the nested one is returned.
    /// </summary>
    private Transform GetChildTransform(Transform _trans, string _targetName)
    {
        Transform child = null;
        for(int i = 0; i < _trans.childCount; i++) {
            if(_trans.GetChild(i).name == _targetName) {
                child = _trans.GetChild(i);
                break;
            }
            else if(_trans.GetChild(i).childCount > 0) {
                child = GetChildTransform(_trans.GetChild(i), _targetName);
                if(child != null) {
                    break;
                }
            }
        }
        return child;
    }

	// Use this for initialization
	IEnumerator Start () {
        yield return null;

        Initialized = true;
        yield break;
	}
	
	// Update is called once per frame
	void Update () {
        if(!Initialized) {
            return;
        }
	}

    void OnGUI()
    {
    }
}
