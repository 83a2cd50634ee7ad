/*
 * Registers this spawn point with the Generator on its parent under a number read from the
 * object's name; Position reports the current world position once Start has run.
 */
using UnityEngine;
using System.Collections;

public class GeneratorSpawnPoint : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    private Transform MyTransform;
    private Generator MyGenerator;
    private int _PointNo;
    public int PointNo
    {
        get { return this._PointNo; }
    }

    public Vector3 Position
    {
        get { return this.MyTransform.position; }
    }

    #region MonoBehaviour
    ////////////////////////////////////////////////////////////////////////////////
    private IEnumerator Start()
    {
        this.MyTransform = this.transform;
        this.MyGenerator = this.MyTransform.parent.GetComponent<Generator>();

        string no;
        // The longer prefix is tried first, so "GeneratorSpawnPoint3" yields "3" and
        // "SpawnPoint12" yields "12".
        if( this.gameObject.name.IndexOf("GeneratorSpawnPoint") >= 0 )
        {
            no = this.gameObject.name.Replace("GeneratorSpawnPoint", "");
        }
        else
        {
            no = this.gameObject.name.Replace("SpawnPoint", "");
        }

        // On a failed parse TryParse leaves _PointNo at 0, and the point is still registered under
        // 0.
        if ( !( int.TryParse(no, out this._PointNo) ) )
        {
            Debug.LogError( "GeneratorのSpawnPointの番号取得に失敗：" + this.gameObject.name );
        }
        this.MyGenerator.RegisterSpawnPoint( this, this._PointNo );
        yield return null;

        yield break;
    }
    #endregion
}
