/*
 * Lets the Generator on the parent object react when a player enters this trigger collider. Start
 * registers this component with that Generator, and OnTriggerEnter raises the registered callbacks
 * only for objects tagged Player. In an online room it fires only for the player whose PhotonView
 * this client owns, so each client reacts to its own player alone.
 */
using UnityEngine;
using System;
using System.Collections;

public class GenerateTrigger : MonoBehaviour
{
    private event Action OnTriggerEnterCallBack;

    private bool IsInitialized;
    private Generator MyGenerator;

    ////////////////////////////////////////////////////////////////////////////////
    #region Method
    /// <summary>
    /// コールバック関数を紐づけます
    /// Link the callback function
    /// </summary>
    public void RegisterOnTriggerEnterCallBack( Action _callBack )
    {
        this.OnTriggerEnterCallBack += _callBack;
    }
    #endregion

    #region MonoBehaviour
    private IEnumerator Start()
    {
        // The parent must carry a Generator component, since it is used right away.
        this.MyGenerator = this.transform.parent.GetComponent<Generator>();
        this.MyGenerator.RegisterTrigger( this );
        yield return null;
        this.IsInitialized = true;

        yield break;
    }

    private void Update()
    {
        if ( !this.IsInitialized ) return;

    }

    private void OnTriggerEnter( Collider other )
    {
        if (other.tag == "Player")
        {
            if ( NetWorkManager.Instance.IsInRoom )
            {
                if (other.GetComponent<ZALNETOR_Actor>().MyPhotonView.isMine)
                {
                    OnTriggerEnterCallBack();
                }
            }
            else
            {
                OnTriggerEnterCallBack();
            }
        }
    }

    private void OnDestroy()
    {
        Delegate.RemoveAll(this.OnTriggerEnterCallBack, null);
    }
    #endregion
}
