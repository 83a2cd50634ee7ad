/*
 * Pins this object's rotation to identity every frame, either relative to its parent (LOCAL) or in
 * world space (WORLD), as chosen in the inspector, so it does not turn with what it is attached
 * to.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
public class FixedRotation : MonoBehaviour
{
    private bool Initialized;
    private Transform MyTransform;

    private enum SPACE_TYPE
    {
        LOCAL   = 0,
        WORLD   = 1,
    }

    [SerializeField]
    private SPACE_TYPE SpaceType;

    #region MonoBehaviour
    ////////////////////////////////////////////////////////////////////////////////
    private void Start()
    {
        this.MyTransform    = this.transform;
        this.Initialized    = true;
        
    }

    private void Update()
    {
        if ( !this.Initialized ) return;

        switch ( this.SpaceType )
        {
            // Euler of a zero vector is the identity rotation, reapplied every frame so any
            // inherited or animated turn is undone.
            case SPACE_TYPE.LOCAL: this.MyTransform.localRotation = Quaternion.Euler(Vector3.zero); break;
            case SPACE_TYPE.WORLD: this.MyTransform.rotation      = Quaternion.Euler(Vector3.zero); break;
        }
    }
    #endregion
}
