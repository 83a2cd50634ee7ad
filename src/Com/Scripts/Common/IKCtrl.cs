using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

[RequireComponent(typeof(Animator))]
public class IKCtrl : MonoBehaviour {

    protected Animator animator;

    public bool ikActive = false;

    public Transform RightHandObj = null;
    public Transform LeftHandObj = null;
    public Transform RightFoot = null;
    public Transform LeftFoot = null;

    void Start() {
        animator = GetComponent<Animator>();
    }

    void OnAnimatorIK() {

        if(animator) {
            if (ikActive) {
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);

                if (RightHandObj != null) {
                    animator.SetIKPosition(AvatarIKGoal.RightHand, RightHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.RightHand, RightHandObj.rotation);
                }

                if (LeftHandObj != null) {
                    animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
                    animator.SetIKPosition(AvatarIKGoal.LeftHand, LeftHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand, LeftHandObj.rotation);
                }

                if (RightFoot != null) {
                    animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 1);
                    animator.SetIKPosition(AvatarIKGoal.RightFoot, RightFoot.position);
                    animator.SetIKRotation(AvatarIKGoal.RightFoot, RightFoot.rotation);
                }

                if (LeftFoot != null) {
                    animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1);
                    animator.SetIKPosition(AvatarIKGoal.LeftFoot, LeftFoot.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftFoot, LeftFoot.rotation);
                }
            } else {
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 0);
            }
        }
    }
}
