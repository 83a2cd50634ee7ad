/*
 * Game-screen UI that points the input manager at the scene's two cameras on start, marks itself
 * initialized once the game status reaches START, and clears actors, input and the world on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームメイン画面を操作するクラス
/// </summary>
public class GameMain : UIBase
{
    //--------------------
    // Public Properties
    //--------------------
    public GameObject FeverObject
    {
        get { return feverObject; }
    }

    //--------------------
    // Serialized Fields
    //--------------------
    [SerializeField]
    private GameObject feverObject;

    //--------------------
    // MonoBehaviour
    //--------------------
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();

        // Reset on every open so that Update sets it again only after the game status is back at
        // START or later.
        Initialized = false;
        yield break;
    }

    protected override void Start()
    {
        // Both cameras are found by object name, so objects named GameCamera and HUDCamera must
        // exist in the scene when Start runs.
        InputManager.Instance.SetGameCamera(GameObject.Find("GameCamera").GetComponent<Camera>());
        InputManager.Instance.SetHUDCamera(GameObject.Find("HUDCamera").GetComponent<Camera>());
    }

    protected override void Update()
    {
        if (!Initialized && GameManager.GameStatus >= GameManager.EnumGameStatus.START)
            Initialized = true;
    }

    public override IEnumerator OnCloseUI()
    {
        base.OnCloseUI();

        ActorManager.Initialize();
        InputManager.GameOff();
        GameManager.ClearWorld();
        yield break;
    }

    //--------------------
    // Events
    //--------------------
    public void OnClickedPauseButton()
    {
        GameManager.SetPause();
    }
}
