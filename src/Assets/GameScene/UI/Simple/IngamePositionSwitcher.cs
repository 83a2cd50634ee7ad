/*
 * Component whose Start coroutine ends at once and whose Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class IngamePositionSwitcher : MonoBehaviourBase
{
    IEnumerator Start()
    {
        yield break;
    }

    void Update()
    {
    }
}
