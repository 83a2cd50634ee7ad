using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class ZALNETOR_SpecialSkillBase : ActorComponentBase {
    [SerializeField]
    public bool NowPlaying;

    public virtual void Do() {
    }
}
