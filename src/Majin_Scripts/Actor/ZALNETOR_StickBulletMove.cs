/*
 * Makes an object follow a target by copying the target's local position each frame, once Start
 * has confirmed an actor is set.
 */
using UnityEngine;

public class ZALNETOR_StickBulletMove : ZALNETOR_MoveBase {

    public override void Do(Transform _targetTransform) {
		TargetTransform = _targetTransform;
	}

    protected override void Start() {
		if(Actor == null) {
			Debug.LogError("【" + gameObject.name + "】component is null");
			return;
		}
		Initialized = true;
	}

	protected override void Update() {
		if(!Initialized) {
			return;
		}

		if(TargetTransform != null) {
			MyTransform.localPosition = TargetTransform.localPosition;
		}
	}
}
