using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class ZALNETOR_PartsDamagerBase : ActorComponentBase {

    public ZALNETOR_Actor BaseActor { get { return Actor; } }

    //===============================================================
    // Mono
    //===============================================================
    protected virtual void OnTriggerEnter(Collider other) {
    }
}
