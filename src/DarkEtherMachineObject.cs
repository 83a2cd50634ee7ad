/*
 * Drives the scene object of one dark ether production machine, following the DarkEtherMachineData
 * given to setDarkEtherData. Every frame it places a bobbing collect icon and a construction label
 * on the UI layer over its 3D position. It also sets the construction state and the animation, and
 * swaps the model through setConstructionModel. init builds the icon and reparents the label that
 * Update and recoveryEther later move. Collecting, from the icon or from a tap, shows a popup and
 * a particle effect and then hands the data to the shared request loop in
 * EtherMachineObject.collectEther.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// エーテル生産機オブジェクト.
/// </summary>
public class DarkEtherMachineObject : FactoryObjectBase {


	/// <summary>
	/// Vertical offset of the collect icon. Update raises it by 0.005 per frame and wraps it to 0
	/// at 0.2, so the icon bobs in a cycle of about 40 frames.
	/// </summary>
	public float addY;

	[SerializeField]
	private GameObject icon2D;

	
    [SerializeField]
    private GameObject getEffectPrefab;

    private UILabel collectLabel;
	
    private DarkEtherMachineData myData; //データ

	protected override void Start () {

    }


	public override void init() {

        base.init();

		message.gameObject.name = "dEtherLabel";
		message.transform.parent = transform.parent.parent;
		message.transform.localScale = Vector3.one;
       

        // Any serialized icon2D is replaced here by an icon fetched for the EtherMachine type, and
        // setEtherIcon below then switches its sprite to the dark variant.
        icon2D = FactoryIconManager.getPrefabObject(MachineType.EtherMachine);

		// The label and the icon are moved under the grandparent so they sit on the UI side.
		// Reparenting keeps the world scale, so localScale is reset to one afterwards.
		icon2D.transform.parent = transform.parent.parent;
		icon2D.transform.localScale = Vector3.one;

        icon2D.GetComponent<EtherButton>().setEtherIcon(MachineType.DarkEtherMachine);

        icon2D.GetComponent<EtherButton>().setPushCallBack (OnClickedPushIcon);

	}

    /// <summary>
    /// After init, icon2D is no longer a child of this object, so it has to be destroyed explicitly
    /// or it would stay on screen.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        Destroy(icon2D);
    }
	// Update is called once per frame
	protected override void Update () {

		// Nothing is drawn until setDarkEtherData has linked the data.
		if(myData == null) return;

		// The icon shows from 5 held ether, while OnClickObject only collects above 5. At exactly
		// 5, a tap on the model opens the menu, but the icon itself still collects.
		if(myData.lookEtherNum () >= 5 && myData.canCollect) {
			addY += 0.005f;
			if(addY >= 0.2f) {
				addY = 0;
			}

            // The world point is projected into viewport space with the 3D camera and then back
            // out through the UI camera. z is zeroed so the widget stays on the UI plane.
            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3 (0, addY, 0));

            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            worldPos.z = 0;

			icon2D.transform.position = worldPos;
			icon2D.SetActive(true);

		}else {
			icon2D.SetActive(false);
		}

        if(myData.isConstruction) {
            message.gameObject.SetActive(true);

            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3(0, 5, 0));

            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            worldPos.z = 0;

            message.transform.position = worldPos;

            // A finished build gets -1, -1 as the label's time values and the COMPLETE state.
            // Otherwise the label shows the remaining time against the level's total build time.
            if (myData.canOpenState) {
                message.setCompleteConstruction(-1, -1);
                currentState = ConstrucitonState.COMPLETE;
            } else {
                message.setCompleteConstruction(myData.remainingTime, (int)myData.getLevelupCost().needTime);
                currentState = ConstrucitonState.CONSTRUCTION;
            }

            // The production animation stays off for the whole of construction.
            setAnimation(false);
        }
        
        else {
            currentState = ConstrucitonState.IDLE;

            message.gameObject.SetActive(false);

            //限界なエーテルの所持数を超えたら演出などやめる

            if (myData.lookEtherNum() >= myData.limitCapacity) {

                setAnimation(false);
            }
            else {
                setAnimation(true);
            }

        }

        // This runs on every path past the null check, so the model matches the state set above.
        setConstructionModel(currentState);

    }

	protected override void OnClickObject() {

        // canOpenState is checked first, so a finished build levels up on tap whether or not any
        // ether could be collected.
        if(myData.canOpenState) {
            myData.levelUp(false);
        }else {

            //エーテル回収
            if (myData.lookEtherNum() > 5 && myData.canCollect) {
                //エーテル回収
                StartCoroutine (recoveryEther ());
                return;
            }

            // Reached when there is nothing to collect; it opens the tap menu with this machine's
            // data.
            FactoryMenu.openObjectTapMenu(myData);

        }

	}


	/// <summary>
	/// Links both ways: the data keeps this object in myObject, and Update starts working once
	/// myData is set.
	/// </summary>
	public void setDarkEtherData(DarkEtherMachineData eData) {
        myData = eData;
        eData.myObject = this;
    }

    /// <summary>
    /// 詳細メニューを開く
    /// </summary>
    /// <param name="obj">Object.</param>
    public void callBack_DetaileMenu(GameObject obj) {
        obj.GetComponent<FactoryMachineDetailMenu>().setData(myData);
    }

    /// <summary>
    /// レベルアップメニュー表示
    /// </summary>
    /// <param name="obj">Object.</param>
    public void callBack_LevelUpMenu(GameObject obj) {
        obj.GetComponent<FactoryMachineLevelUpMenu> ().setMachineData(myData);
    }

    public void OnClickedPushIcon() {
		StartCoroutine(recoveryEther());
    }


    /// <summary>
    /// Plays the sound, closes any open tap menu and blocks taps on all factory objects through the
    /// static objectTapEnable until the end of the frame.
    /// </summary>
    IEnumerator recoveryEther() {

        SoundManager.PlaySEWithSeNo(SeNo.GetString);


        FactoryMenu.closeObjectTapMenu();
        FactoryObjectBase.objectTapEnable = false;


        // The popup amount adds the held ether and produciton. For example, 12 held plus 3 in
        // produciton shows 15.
        int getNum = myData.getEther() + myData.produciton;


        GameObject obj = FactoryIconManager.getPrefabObject(MachineType.None);
        obj.SetActive(true);

        // The popup's prefab scale is saved and put back after reparenting, because reparenting
        // keeps the world scale and would otherwise change it.
        Vector3 scale = obj.transform.localScale;

        obj.transform.parent = message.transform.parent.parent;
        obj.transform.localScale = scale;

        Vector3 pos = cam3D.WorldToViewportPoint(transform.position + Vector3.up * 2);
        pos = UICamera.mainCamera.ViewportToWorldPoint(pos);
        pos.z = 0;
       
        obj.transform.position = pos;


        var eCon = obj.GetComponent<GetEtherController>();
        eCon.setData(MachineType.DarkEtherMachine, getNum);



        createEffect();
        yield return new WaitForEndOfFrame();


		FactoryObjectBase.objectTapEnable = true;

      

        // The server request runs last, in its own coroutine. EtherMachineObject.collectEther
        // queues this data behind any request already in flight.
        StartCoroutine(EtherMachineObject.collectEther(myData));

    }

    /// <summary>
    /// Spawns the particle effect 3 units above the model and destroys it once its particle
    /// duration has passed.
    /// </summary>
    void createEffect() {
        var effect = Instantiate(getEffectPrefab, machineModel.transform.position + new Vector3(0, 3f, 0), Quaternion.identity) as GameObject;
        Destroy(effect, effect.GetComponent<ParticleSystem>().duration);

        effect.transform.parent = machineModel.transform.parent;

    }

}
