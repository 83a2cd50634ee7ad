/*
 * A motion component whose Update does nothing beyond the Initialized check.
 */
using UnityEngine;

public class ZALNETOR_ActorMotion : ZALNETOR_ActorMotionBase
{
    protected override void Update ()
    {
        if (Initialized == false)
        {
            return;
        }
	}
}
