/*
 * Reports a treasure object as alive while it has a pot component or an unopened chest, using
 * components looked up once in Start.
 */
using UnityEngine;

public class ZALNETOR_StatusTreasure : ZALNETOR_Status {
	private TreasureChest chest;
	private ActorPot pot;

	public override bool IsAlive {
		get {
			if(pot != null) {
				return true;
			}
			if(chest != null && !chest.IsOpen) {
				return true;
			}
			return false;
		}
	}

	private void Start() {
		chest = gameObject.GetComponent<TreasureChest>();
		pot = gameObject.GetComponent<ActorPot>();
	}

	private void Update() {
	}

	private void LateUpdate() {

	}
}
