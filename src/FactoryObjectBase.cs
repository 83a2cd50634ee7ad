/*
 * Gives factory objects shared tap handling, a construction signboard and effect, model swapping
 * and animation fading. A tap enters through OnClickObjectBase, which is blocked while the static
 * objectTapEnable flag is false. It then plays a shrink-and-restore scale bounce on the machine
 * model and hands over to the overridable OnClickObject. setConstructionModel shows, creates or
 * winds down the signboard and particle effect for each state and skips repeated states,
 * changeModel spawns a loader that replaces the current model, and setAnimation ramps the model's
 * Animator speed over about one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FactoryObjectBase : MonoBehaviour {

	/// <summary>
	/// Static, so it is shared by every instance; the tap menu clears it for a frame around its own
	/// taps so the same click does not also open an object behind the menu.
	/// </summary>
	public static bool objectTapEnable = true;

	/// <summary>
	/// The setter is public but the getter is protected: any code can assign the 3D camera, but
	/// only subclasses can read it.
	/// </summary>
	public static Camera cam3D {
		protected get;
		set;
	}

	/// <summary>
	/// Last state applied by setConstructionModel; it defaults to NONE, so a first call with NONE
	/// does nothing.
	/// </summary>
	private ConstrucitonState prevState;
	protected ConstrucitonState currentState;
	[SerializeField]
	protected GameObject constructionModel;

	[SerializeField]
	protected GameObject constructionEffect;

	#region field
	[SerializeField]
	protected GameObject _machineModel;
	/// <summary>
	/// Set while a loader started by changeModel is working and cleared by the loader's end
	/// callback; changeModel calls made in between are ignored.
	/// </summary>
	private bool isChangingModel;
	[SerializeField]
	protected FactoryMachineMessage message;
	#endregion

	#region parts
	/// <summary>
	/// Resolves the model lazily: it returns the serialized reference if set, otherwise a child
	/// named machineModel, which is then cached; it returns null when neither exists.
	/// </summary>
	protected GameObject machineModel {
		get {
			if (_machineModel) {
				return _machineModel;
			}
			var obj = gameObject.transform.FindChild("machineModel");
			if (obj != null) {
				_machineModel = obj.gameObject;
				return _machineModel;
			}
			return null;
		}
	}
	#endregion

	#region start/update
	protected virtual void Start () {}
	protected virtual void Update () {}
	#endregion

	#region public
	public virtual void init() {
		// Replaces any serialized message with the component taken from FactoryIconManager's
		// default-type prefab object; OnDestroy later destroys that object's GameObject.
		message = FactoryIconManager.getPrefabObject(MachineType.Default).GetComponent<FactoryMachineMessage>();
	}

	/// <summary>
	/// Tap entry point that does nothing while taps are blocked; the scale bounce coroutine runs up
	/// to its first yield before OnClickObject is called.
	/// </summary>
	public void OnClickObjectBase() {
		if (!FactoryObjectBase.objectTapEnable) {
			Debug.Log("開けない");
			return;
		}
		StartCoroutine(ObjAnimation());
		OnClickObject();
	}
	protected virtual void OnClickObject() {}
	/// <summary>
	/// Destroys the message object and the cached model along with this object; a model found only
	/// by the machineModel property is destroyed too, because the property caches it in
	/// _machineModel.
	/// </summary>
	protected virtual void OnDestroy() {
		if (message) {
			Destroy(message.gameObject);
		}
		if (_machineModel) {
			Destroy(_machineModel);
		}
	}
	protected virtual void checkAnimation() {}


	public enum ConstrucitonState {
		NONE,
		IDLE,
		CONSTRUCTION,
		COMPLETE,
	}


	public void setConstructionModel(ConstrucitonState _state) {
		// Repeated states are ignored, so the signboard and effect are only reconfigured on a
		// change.
		if (prevState == _state) {
			return;
		}

		switch(_state) {
		// IDLE hides both objects but keeps them, so a later CONSTRUCTION reuses them.
		case ConstrucitonState.IDLE:
			if (constructionEffect)  {
				constructionEffect.gameObject.SetActive(false);
			}
			if (constructionModel) {
				constructionModel.SetActive(false);
			}
			break;
		case ConstrucitonState.CONSTRUCTION:
			// Each object is created on demand and parented here at unit scale: the signboard at
			// local z -3.5 and the effect at local z -1.5.
			if (constructionModel == null) {
				constructionModel = FactoryIconManager.getSignboard();
				constructionModel.transform.parent = transform;
				constructionModel.transform.localPosition = new Vector3(0f,0f,-3.5f);
				constructionModel.transform.localScale = Vector3.one;
			}
			if (constructionEffect == null) {
				constructionEffect = FactoryIconManager.getConstructionEffect();
				constructionEffect.transform.parent = transform;
				constructionEffect.transform.localPosition = new Vector3(0f,0f,-1.5f);
				constructionEffect.transform.localScale = Vector3.one;
			}
			constructionEffect.gameObject.SetActive(true);
			constructionModel.SetActive(true);
			{
				// Every direct child that has a ParticleSystem is set to loop and restarted, so
				// the effect runs until COMPLETE.
				var childNum = constructionEffect.transform.childCount;
				for (int i = 0; i < childNum; i++) {
					var particle = constructionEffect.transform.GetChild(i).GetComponent<ParticleSystem>();
					if (particle != null) {
						particle.loop = true;
						particle.Play();
					}
				}
			}
			break;
		case ConstrucitonState.COMPLETE:
			if (constructionModel == null) {
				constructionModel = FactoryIconManager.getSignboard();
				constructionModel.transform.parent = transform;
				constructionModel.transform.localPosition = new Vector3(0f,0f,-3.5f);
				constructionModel.transform.localScale = Vector3.one;
			}
			// COMPLETE makes sure the signboard exists but leaves active flags unchanged; turning
			// off looping lets running particles finish their current cycle instead of stopping at
			// once.
			if (constructionEffect != null) {
				var childNum = constructionEffect.transform.childCount;
				for (int i = 0; i < childNum; i++) {
					var particle = constructionEffect.transform.GetChild(i).GetComponent<ParticleSystem>();
					if (particle != null) {
						particle.loop = false;
					}
				}
			}
			break;
		}
		prevState = _state;
	}

	public void changeModel(MachineType type, int level) {
		// Only one model change runs at a time; a call made during a load is dropped, not queued.
		if(isChangingModel)return;

		isChangingModel = true;

		var beforeModel = machineModel;

		var loader = Factory3DModelLoader.Create("3DModelLoader "+type, false);
		
		loader.transform.parent = transform;
		loader.transform.localScale = Vector3.one;
		loader.transform.localPosition = Vector3.zero;
		FactoryMachineBase machine = null;
		// Only the four ether machine and tank types produce data; any other type passes null to
		// setData.
		switch(type) {
		case MachineType.EtherMachine:
			machine = new EtherMachineData(level);
			break;
		case MachineType.EtherTank:
			machine = new EtherTankData(level);
			break;
		case MachineType.DarkEtherMachine:
			machine = new DarkEtherMachineData(level);
			break;
		case MachineType.DarkEtherTank:
			machine = new DarkEtherTankData(level);
			break;
		}
		// The callback is registered before setData so that the guard flag is cleared when the
		// loader reports it has finished.
		loader.setloadEndCallBack(() => {isChangingModel = false;});
		loader.setData(machine, beforeModel);
	}

	#endregion

	#region action
	/// <summary>
	/// Zero means the scale has not been captured yet; the first tap records the model's real
	/// scale, so later taps return to it even if a bounce was interrupted.
	/// </summary>
	private Vector3 defaultScale = Vector3.zero;
	protected IEnumerator ObjAnimation () {

		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1.0f, false);
		if (defaultScale == Vector3.zero) {
			defaultScale = machineModel.transform.localScale;
		}
		float smallSpeed = 0.03f;
		float bigSpeed = 0.075f;

		// Shrinks to 80% over 0.03 s, then grows back over 0.075 s; for example (1,1,1) goes to
		// (0.8,0.8,0.8) and back, and the final assignment pins the exact scale after the tween.
		TweenScale.Begin(machineModel, smallSpeed, defaultScale * 0.8f);
		yield return new WaitForSeconds(smallSpeed);

		TweenScale.Begin(machineModel, bigSpeed, defaultScale);
		yield return new WaitForSeconds(bigSpeed);
		
		machineModel.transform.localScale = defaultScale;
	}
	#endregion

	#region animation
	private Animator modelAnimation;
	private bool isCrossFading;
	/// <summary>
	/// Starts as true, so a first setAnimation(true) returns early and the model is treated as
	/// already playing.
	/// </summary>
	private bool isAnimationPlay = true;

	protected void setAnimation(bool _isAnimationPlay) {
		// Requests made during a fade, or ones that match the current state, are ignored; the
		// Animator is looked up once among the model's children and cached, and without a model or
		// Animator nothing happens.
		if(isCrossFading)return;

		if(isAnimationPlay == _isAnimationPlay)return;

		if (modelAnimation == null) {
			if (machineModel == null) {
				return;
			}
			modelAnimation = machineModel.transform.GetComponentInChildren<Animator>();
			if (modelAnimation == null) {
				return;
			}
		}
		StartCoroutine(fadeAnimation(_isAnimationPlay));
	}

	private IEnumerator fadeAnimation(bool isStart) {
		isCrossFading = true;

		float timer = 0f;
		float lastSpeed = 0f;
		// timer grows by frame time until it reaches 1, so the ramp lasts about a second; fading
		// in sets the speed to timer and fading out to 1 - timer. Afterwards the speed is snapped
		// to exactly 1 or 0, because the last frame can overshoot, e.g. timer 1.02 would leave a
		// speed of -0.02.
		while (timer < 1f) {
			if (modelAnimation == null) {
				break;
			}

			 timer += Time.deltaTime;
			if (isStart) {
				modelAnimation.speed = timer;
				lastSpeed = 1.0f;
				
			}
			else {
				modelAnimation.speed = 1.0f - timer;
				lastSpeed = 0.0f;
			}
			yield return null;
		}
		if (modelAnimation != null) {
			modelAnimation.speed = lastSpeed;
		}

		// The play state and the fade flag are updated even if the Animator disappeared during the
		// fade.
		isAnimationPlay = isStart;
		isCrossFading = false;
		yield return null;
	}
	#endregion
}
