/*
 * Drives the 3D avatar machine in the factory scene from the AvatarMachineData given by
 * setAvaterData. Each frame it places a status label over the machine and shows the label,
 * animation and a looping effect according to whether the machine is in use and its item is ready.
 * A tap opens the finished item or the tap menu.
 */
using UnityEngine;

public class AvatarMachineObject : FactoryObjectBase {
    private AvatarMachineData aData;

    private ParticleSystem createEffect;
    private bool isEffectRun;

    //オブジェクトからのlocal座標のオフセット
    private Vector3 p = new Vector3 (0f, 9f, 0f);


    protected override void Start () {
    }


    public override void init (){
        base.init ();
        message.gameObject.name = "aMachineLabel";
        // The label moves up to the grandparent so it sits outside this object's own transform.
        message.transform.parent = transform.parent.parent;

        //メッセージの表示物のStartを動かさないためここで非表示にする
        message.gameObject.SetActive (false);
        message.transform.localScale = Vector3.one;

        // Raises the machine slightly above its placed position.
        transform.localPosition += new Vector3 (0f, 0.1f, 0f);
    }


    protected override void Update (){
        if (aData == null) {
            // Nothing happens until setAvaterData has been called.
            return;
        }
        // The point 9 units above the machine goes through cam3D's viewport and out through the UI
        // camera, giving a UI-space position with z flattened to 0.
        Vector3 V = cam3D.WorldToViewportPoint (transform.position + p);
        V = UICamera.mainCamera.ViewportToWorldPoint (V);
        V.z = 0;
        message.transform.position = V;

        if (aData.isUsing) {
            message.gameObject.SetActive (true);

            // Once the item is ready, the label gets -1 for time and cost and the animation stops,
            // but the effect keeps running.
            if (aData.canOpenItem) {
                message.setCompleteConstruction (-1, -1);
                setAnimation (false);
                setCreateEffect (true);
            }
            else {
                MstRecipe r = ModelManager.MasterDataModel.GetMstRecipe (aData.recipeID);
                message.setCompleteConstruction (aData.getCreateTime (), r.cost);
                setAnimation (true);
                setCreateEffect (true);
            }
        }
        else {
            message.gameObject.SetActive (false);
            setAnimation (false);
            setCreateEffect (false);
        }
    }


    protected override void OnClickObject (){
        aData.getCreateTime ();
        if (aData.isUsing) {
            // A ready item is opened in a coroutine; any other tap opens the tap menu for this
            // machine.
            if (aData.canOpenItem) {
                StartCoroutine (aData.openItem (false));
            }
            else {
                FactoryMenu.openObjectTapMenu (aData, true);
            }
        }
        else {
            FactoryMenu.openObjectTapMenu (aData, true);
        }
    }


    public void setAvaterData (AvatarMachineData _aData){
        aData = _aData;
    }


    private void setCreateEffect (bool isRun){
        // Acts only when the state changes. isEffectRun starts false, so the effect is first
        // created on the first request to run.
        if (isEffectRun == isRun) { return; }
        isEffectRun = isRun;

        if (createEffect == null) {
            createEffect = FactoryIconManager.getAvatarMachineEffect ().GetComponent<ParticleSystem> ();
            createEffect.transform.parent = transform;
            createEffect.transform.localPosition = new Vector3 (0f, 4f, 0f);
            createEffect.transform.localScale = Vector3.one;
        }
        if (isRun) {
            for (int i = 0; i < createEffect.transform.childCount; i++) {
                ParticleSystem p = createEffect.transform.GetChild (i).GetComponent<ParticleSystem> ();
                if (p != null) {
                    p.loop = true;
                    p.Play ();
                }
            }
        }
        else {
            // Stopping clears loop on each child system instead of stopping it, so particles
            // already emitted finish playing.
            for (int i = 0; i < createEffect.transform.childCount; i++) {
                ParticleSystem p = createEffect.transform.GetChild (i).GetComponent<ParticleSystem> ();
                if (p != null) {
                    p.loop = false;
                }
            }
        }
    }
    
}
