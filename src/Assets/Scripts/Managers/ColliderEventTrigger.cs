/*
 * Forwards Unity's collision and trigger messages for this GameObject to handlers that other
 * scripts register, so they can react to contacts on a collider they do not own. Each of the six
 * Register methods adds to its own private event, and the matching Unity message raises only that
 * event with the Collision or Collider Unity supplies. Handlers accumulate in registration order,
 * so registering the same delegate twice makes it run twice per message.
 */
using UnityEngine;
using System;
using System.Collections;

public class ColliderEventTrigger : MonoBehaviour
{
    /// <summary>
    /// Collision events carry Unity's contact data and fire only for non-trigger colliders where at
    /// least one body has a Rigidbody.
    /// </summary>
    private event Action<Collision> OnCollisionEnterCallBack;
    private event Action<Collision> OnCollisionExitCallBack;
    private event Action<Collision> OnCollisionStayCallBack;

    /// <summary>
    /// Trigger events fire instead when one of the colliders is marked as a trigger, and receive
    /// only the other Collider.
    /// </summary>
    private event Action<Collider> OnTriggerEnterCallBack;
    private event Action<Collider> OnTriggerExitCallBack;
    private event Action<Collider> OnTriggerStayCallBack;

    private bool IsInitialized;

    ////////////////////////////////////////////////////////////////////////////////
    #region Method
    /// <summary>
    /// コールバック関数を紐づけます
    /// Link the callback function
    /// </summary>
    public void RegisterOnCollisionEnterCallBack(Action<Collision> _callBack)
    {
        // Adding a null delegate leaves the invocation list unchanged, so a null _callBack adds
        // nothing.
        this.OnCollisionEnterCallBack += _callBack;
    }

    public void RegisterOnCollisionExitCallBack(Action<Collision> _callBack)
    {
        this.OnCollisionExitCallBack += _callBack;
    }

    public void RegisterOnCollisionStayCallBack(Action<Collision> _callBack)
    {
        this.OnCollisionStayCallBack += _callBack;
    }

    public void RegisterOnTriggerEnterCallBack(Action<Collider> _callBack)
    {
        this.OnTriggerEnterCallBack += _callBack;
    }

    public void RegisterOnTriggerExitCallBack(Action<Collider> _callBack)
    {
        this.OnTriggerExitCallBack += _callBack;
    }

    public void RegisterOnTriggerStayCallBack(Action<Collider> _callBack)
    {
        this.OnTriggerStayCallBack += _callBack;
    }
    #endregion

    #region MonoBehaviour
    private IEnumerator Start()
    {
        yield return null;
        // The flag turns true one frame after Start begins, because the coroutine resumes only
        // after the yield.
        this.IsInitialized = true;

        yield break;
    }

    private void Update()
    {
        if (!this.IsInitialized) return;

    }

    private void OnDestroy()
    {
        Delegate.RemoveAll(this.OnCollisionEnterCallBack, null);
        Delegate.RemoveAll(this.OnCollisionExitCallBack, null);
        Delegate.RemoveAll(this.OnCollisionStayCallBack, null);
        Delegate.RemoveAll(this.OnTriggerEnterCallBack, null);
        Delegate.RemoveAll(this.OnTriggerExitCallBack, null);
        Delegate.RemoveAll(this.OnTriggerStayCallBack, null);
    }

    /// <summary>
    /// 衝突したときに呼ばれるイベント関数
    /// Events function called when they conflict.
    /// </summary>
    private void OnCollisionEnter(Collision _collision)
    {
        // The event stays null until the first registration, so contacts before any handler is
        // added are dropped.
        if ( this.OnCollisionEnterCallBack != null ) this.OnCollisionEnterCallBack(_collision);
    }

    private void OnCollisionExit(Collision _collision)
    {
        if ( this.OnCollisionExitCallBack != null ) this.OnCollisionExitCallBack(_collision);
    }

    private void OnCollisionStay(Collision _collision)
    {
        // Stay messages arrive repeatedly while the contact lasts, so these handlers run many
        // times per contact.
        if (this.OnCollisionStayCallBack != null) this.OnCollisionStayCallBack(_collision);
    }

    private void OnTriggerEnter(Collider _collider)
    {
        if (this.OnTriggerEnterCallBack != null) this.OnTriggerEnterCallBack(_collider);
    }

    private void OnTriggerExit(Collider _collider)
    {
        if (this.OnTriggerExitCallBack != null) this.OnTriggerExitCallBack(_collider);
    }

    private void OnTriggerStay(Collider _collider)
    {
        if (this.OnTriggerStayCallBack != null) this.OnTriggerStayCallBack(_collider);
    }
    #endregion
}
