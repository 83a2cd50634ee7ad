/*
 * Registers this wall with the Generator on its parent at Start and holds an enabled flag, false
 * at first, that only SetEnable and SetDisable can change; the flag itself shows or hides nothing
 * here.
 */
using UnityEngine;
using System.Collections;

public class GeneratorWall : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    private Generator MyGenerator;
    private bool _IsEnabled;
    public bool IsEnabled
    {
        get { return this._IsEnabled; }
        private set { this._IsEnabled = value; }
    }

    ////////////////////////////////////////////////////////////////////////////////
    #region Method
    public void SetEnable() { this.IsEnabled = true; }
    public void SetDisable() { this.IsEnabled = false; }
    #endregion

    #region MonoBehaviour
    ////////////////////////////////////////////////////////////////////////////////
    private IEnumerator Start()
    {
        // The parent must carry a Generator component.
        this.MyGenerator = this.transform.parent.GetComponent<Generator>();
        this.MyGenerator.RegisterWall( this );

        yield return null;

        yield break;
    }
    #endregion
}
