/*
 * Caches factory 3D models loaded from asset bundles under generated file names and hands them to
 * loaders. getSubModel builds a name from the machine type, level and a model number. A cached
 * model is returned with its refCount raised; otherwise the name is queued and null is returned,
 * so callers poll until the model appears. Update drains the queue in batches through
 * loadAssetBundle, one batch at a time, storing each bundle's main asset in modelDic. Release
 * empties the cache and both lists and unloads unused resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AssetBundleでリソースをダウンロードしその3Dモデルを管理する
/// </summary>
public class Factory3DModelAssetManager : SingletonBehaviourBase<Factory3DModelAssetManager>
{


    #region//ファイル名設定

    public const string FILE_PATH = "Factory_";
    public const string STAGE_NAME = "FactoryStage";
    public const string GROUND_NAME = "Fty_House_LV";
    public const string ETHRE_MACHINE_NAME = "Fty_Wheel_LV";
    public const string D_ETHER_MACHINE_NAME = "Fty_Wheel_Dark_LV";
    public const string ETHRE_TANK_NAME = "Fty_Bobbin_LV";
    public const string D_ETHRE_TANK_NAME = "Fty_Bobbin_Dark_LV";
    public const string AVATER_MACHINE_NAME = "Fty_Machine";
    public const string WARE_HOUSE_NAME = "Fty_Warehouse";

    #endregion


    #region//データクラス


    /// <summary>
    /// モデleデータクラス
    /// </summary>
    private class AssetModel {
        /// <summary>
        /// Raised on each successful getSubModel call for this name.
        /// </summary>
        public int refCount; //デクリメント、インクリメント
        public GameObject model;
        public bool isLoadFin;

    }

    /// <summary>
    /// Keyed by the generated file name, such as Factory_Fty_Wheel_LV02.
    /// </summary>
    private Dictionary<string, AssetModel> modelDic = new Dictionary<string, AssetModel>();


    #endregion


    #region//インスタンス制御系

	void Start () {
        
    }




    #endregion

 

    #region//アセットバンドリング制御系


    static public GameObject getSubModel(MachineType type, int level, bool isAnchorModel, int argument) {

        string path;

        if (isAnchorModel) {
            path = createAnchorModelPath(type, level);
        }else {
            path = createPath(type, level, argument);
        }

        // A hit counts as a use. A miss queues the name and returns null, leaving the caller to
        // retry.
        if (Instance.modelDic.ContainsKey(path)) {
            var aModel = Instance.modelDic[path];
            aModel.refCount++;

            return aModel.model;
        } else {
            Instance.addLoadList(path);
        }
        
        return null;

    }





    #region//読み込み

    /// <summary>
    /// 読み込み開始待ちキュー
    /// </summary>
    private List<string> loadStandByList = new List<string>();

    /// <summary>
    /// 読み込み完了したアセット
    /// </summary>
    List<string> loadCompleteList = new List<string>();

    /// <summary>
    /// アセットバンドルを追加する
    /// </summary>
    /// <param name="filePath"></param>
    public void addLoadList(string filePath) {
        
        //なければ追加
        if (!Instance.loadStandByList.Contains(filePath) && !Instance.loadCompleteList.Contains(filePath)) {
            // Names already waiting or already loaded are not queued again, so repeated polling
            // adds each name once.
            Instance.loadStandByList.Add(filePath);
        }
    }

    float timer;

    /// <summary>
    /// Set for the whole batch, so Update starts no second load while one is running.
    /// </summary>
    bool isLoadingFlg = false;

    // Update is called once per frame
    void Update () {

        if(isLoadingFlg) {
            return;
        }

        if(loadStandByList.Count == 0) {
            return;
        }

        // timer accumulates only while the queue has entries and no load is running.
        // loadAssetBundle resets it to 0 when a batch finishes.
        timer += Time.deltaTime;

        if (timer < LOAD_INTERVAL) {
            StartCoroutine(loadAssetBundle());
        }

    }

    //圧迫しても面倒なので

    const float LOAD_INTERVAL = 1f;

    /// <summary>
    /// Snapshots the queue, skipping names already loaded and duplicates; for example, a queue of
    /// A, B, A with A already loaded gives a batch of just B. The queue is then cleared, so names
    /// requested during the load wait for the next batch.
    /// </summary>
    public IEnumerator loadAssetBundle() {

        isLoadingFlg = true;

        //チェックリスト
        List<string> checkList = new List<string>();

        //追加する
        for (int loopCnt = 0, len = loadStandByList.Count; loopCnt < len; loopCnt++) {

            string path = loadStandByList[loopCnt];

            if (!loadCompleteList.Contains(path)) {
                if (!checkList.Contains(path)) {
                    checkList.Add(path);
                }
            }
        }

        //本格的に読み込みを始める
        loadStandByList.Clear();

        Debug.Log("読み込み開始" + checkList.Count);

        // The callback runs once per loaded file and stores the bundle's main asset under its file
        // name, where the next getSubModel poll finds it.
        yield return AssetBundleManager.LoadAssetsStart(checkList, (fileName, bundle) => {
            var me = new AssetModel();
            me.model = bundle.mainAsset as GameObject;

            loadCompleteList.Add(fileName);
            Instance.modelDic[fileName] = me;

        });

        // Releasing the flag and resetting the timer lets Update start the next batch.
        isLoadingFlg = false;
        timer = 0;

        yield break;
    }


    #endregion


    #region//パス系

    /// <summary>
    /// 例:Factory_Fty_Wheel_LVAnchor
    /// </summary>
    /// <param name="type"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    private static string createAnchorModelPath(MachineType type, int level = 0) {

        // Builds Factory_ plus the type's name. EtherMachine gives Factory_Fty_Wheel_LVAnchor,
        // Factory at level 2 gives Factory_FactoryStage2, WareHouse always gives
        // Factory_Fty_Warehouse1, and Ground at level 3 gives Factory_Fty_House_LV03. Any other
        // type leaves just Factory_.
        string filePath;

        filePath = FILE_PATH;

        switch (type) {

            case MachineType.EtherMachine:
                filePath += ETHRE_MACHINE_NAME + "Anchor";
                break;

            case MachineType.EtherTank:
                filePath += ETHRE_TANK_NAME + "Anchor";
                break;

            case MachineType.DarkEtherMachine:
                filePath += D_ETHER_MACHINE_NAME + "Anchor";
                break;

            case MachineType.DarkEtherTank:
                filePath += D_ETHRE_TANK_NAME + "Anchor";
                break;

            case MachineType.AvaterMachine:
                filePath += AVATER_MACHINE_NAME + "Anchor";
                break;

            case MachineType.Factory:
                filePath += STAGE_NAME + level;
                break;

            case MachineType.WareHouse:
                filePath += WARE_HOUSE_NAME + 1;
                break;
            case MachineType.Ground:
                filePath += GROUND_NAME + level.ToString("00");
                break;
        }

        return filePath;
    }


    private static string createPath(MachineType type, int level, int argument = -1) {

        // Builds the leveled path. EtherMachine at level 2 gives Factory_Fty_Wheel_LV02, and
        // EtherTank at level 1 with argument 5 gives Factory_Fty_Bobbin_LV01_005; the default
        // argument -1 formats as -001. AvaterMachine ignores the level and yields
        // Factory_Fty_Machine1, and unlisted types yield Factory_.
        string filePath;

        //FilePath
        filePath = FILE_PATH;

        switch (type) {
            case MachineType.Factory:
                filePath += STAGE_NAME;
                filePath += level.ToString();

                break;

            case MachineType.EtherMachine:
                filePath += ETHRE_MACHINE_NAME;
                filePath += level.ToString("00");
                break;

            case MachineType.EtherTank:
                filePath += ETHRE_TANK_NAME;
                filePath += level.ToString("00") + "_" + argument.ToString("000");
                break;

            case MachineType.DarkEtherMachine:
                filePath += D_ETHER_MACHINE_NAME;
                filePath += level.ToString("00");
                break;

            case MachineType.DarkEtherTank:
                filePath += D_ETHRE_TANK_NAME;
                filePath += level.ToString("00") + "_" + argument.ToString("000");
                break;

            case MachineType.AvaterMachine:
                filePath += AVATER_MACHINE_NAME;
                level = 1;
                filePath += string.Empty + (level);
                break;
        }

        return filePath;
    }






    /// <summary>
    /// ファクトリー内のアセットデータを解放する
    /// </summary>
    static public void Release() {
        // Clearing modelDic drops the cached prefabs, so UnloadUnusedAssets may free whatever
        // nothing else references. Clearing the lists lets later requests load those names again.
        Instance.modelDic.Clear();
        Instance.loadStandByList.Clear();
        Instance.loadCompleteList.Clear();

        Resources.UnloadUnusedAssets();
    }

    #endregion


    #endregion


}
