/*
 * Animates an idle character in the factory room and plays a voice when it is tapped. initPopota
 * picks a random spawn point, rerolling points marked as dark room when there is no dark ether
 * tank, and sets the first animation. Each Update counts a timer down, and at zero changeAnimation
 * alternates walking and waiting, turning 180 degrees for each walk; a character that spawned
 * lying stays lying. Taps are raycast through the camera passed to initPopota and are ignored
 * while taps are blocked, an overlay is open or a voice is playing.
 */
using UnityEngine;

public class FactoryPopota : MonoBehaviour {
	private enum AnimationType {
		NONE = -1,
		WAIT,
		WALK,
		LIE,
	}

	private const float ANIMATION_CHANGE_INTERVAL = 10f;

	[SerializeField]
	private PopotaPosition[] popoPos = new PopotaPosition[7];

	[SerializeField]
	private GameObject popotaPlayer;
	private Animator anim;
	/// <summary>
	/// Indexed by AnimationType, so the order must match WAIT, WALK, LIE; NONE is never used as an
	/// index because changeAnimation always moves to another state first.
	/// </summary>
	private string[] animationNames = {"wait", "walk", "lie"};
	private AnimationType currentState = AnimationType.NONE;
	/// <summary>
	/// Seconds until the next changeAnimation: walks last 10 s and waits last 5 s.
	/// </summary>
	private float timer = ANIMATION_CHANGE_INTERVAL;
	private Vector3 addVec;

	private float targetAngle = 270f;
	private float prevAngle;
	private float angleLeap;

	private Camera popotaCam;

	private int maxX;
	private int maxY;

	public void initPopota(Camera cam) {
		popotaCam = cam;
		bool isDarkRoom;
		if(FactoryManager.getSingleton().darkEtherTankData == null) {
			isDarkRoom = false;
		}else {
			isDarkRoom = true;
		}

		//ポポタの出現場所をランダムで決定
		int arrayNum = UnityEngine.Random.Range(0, popoPos.Length);
		var tmpPos = popoPos[arrayNum];
		if(!isDarkRoom) {
			while(tmpPos.isDarkRoom){
				arrayNum = UnityEngine.Random.Range(0, popoPos.Length);
				tmpPos = popoPos[arrayNum];
			}
		}
		transform.position = tmpPos.pos.position;
		targetAngle = tmpPos.angle;

		//ねっころがっているかどうかのチェック
		if(tmpPos.isLie == true) {
			// NONE makes the next changeAnimation start a walk, while LIE stays lying.
			currentState = AnimationType.LIE;
		}else {
			currentState = AnimationType.NONE;
		}
		anim = GetComponent<Animator>();
		changeAnimation();
		timer = ANIMATION_CHANGE_INTERVAL;

	}

	private void Awake() {
	}

	private void Start () {
	}

	private void Update () {

		timer -= Time.deltaTime;
		if (timer <= 0f) {
			changeAnimation();
		}
		switch (currentState) {
		case AnimationType.NONE:
			break;
		case AnimationType.WAIT:
			break;

		case AnimationType.WALK:
			// angleLeap rises from 0 to 1 over one second, turning the character smoothly from
			// prevAngle to targetAngle (270 to 450 passes 360 halfway through). Meanwhile it moves
			// forward along its current heading at one unit per second.
			angleLeap += Time.deltaTime;
			angleLeap = Mathf.Min(angleLeap, 1f);

			var angle = Mathf.Lerp(prevAngle, targetAngle, angleLeap);
			popotaPlayer.transform.rotation = Quaternion.Euler(0f, angle, 0f);
			var dir = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
			popotaPlayer.transform.position += dir * Time.deltaTime;
			break;
		case AnimationType.LIE:
			popotaPlayer.transform.rotation = Quaternion.Euler(0f, targetAngle, 0f);
			break;
		}


		if(popotaCam == null)return;

		if(!FactoryObjectBase.objectTapEnable) {
			return;
		}
		if(UIManager.overLayCnt > 0) {
			return;
		}

		// Only a left click that hits this object's collider plays a random voice, and the volume
		// is fetched on each tap.
		if (Input.GetMouseButtonDown(0) && !SoundManager.GetVoiceIsPlay(0)) {
			var ray = popotaCam.ScreenPointToRay(Input.mousePosition);
			var hitInfo = new RaycastHit();
			if (Physics.Raycast(ray, out hitInfo)) {
				if(hitInfo.collider.gameObject == this.gameObject) {
					float volume = SoundManager.GetCharaVoiceVolume(1005);
					SoundManager.PlayVoiceRand("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_7, volume);
				}
			}
		}
	}

	private void changeAnimation() {
		timer = ANIMATION_CHANGE_INTERVAL;

		switch (currentState) {
		case AnimationType.NONE:
		case AnimationType.WAIT:
			// Each new walk turns the character around, because the target becomes the old target
			// plus 180, so the angles keep growing: 270, 450, 630.
			angleLeap = 0f;
			currentState = AnimationType.WALK;
			prevAngle = targetAngle;
			targetAngle = prevAngle + 180f;
			break;

		case AnimationType.WALK:
			currentState = AnimationType.WAIT;
			timer = 5f;
			break;

		case AnimationType.LIE:
			currentState = AnimationType.LIE;
			break;
		}

		var stateName = animationNames[(int)currentState];
		anim.SetTrigger(stateName);
	}

	[System.Serializable]
	private class PopotaPosition {
		[SerializeField]
		public Transform pos;
		[SerializeField]
		public bool isLie;
		[SerializeField]
		public int angle;
		public bool isDarkRoom;
	}
}
