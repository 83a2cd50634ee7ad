/*
 * Base movement component. Locomotion and turning are empty virtuals, while shared physics helpers
 * push the actor's Rigidbody along directions taken from its transform. The force helpers add an
 * instant velocity change on top of the current motion. The velocity helpers instead replace the
 * whole velocity, discarding other components such as falling speed. ForceMove maps a ForceType to
 * one of these helpers or to a stop. IsGrounded probes downward from just above the actor's origin
 * with a line cast.
 */
using UnityEngine;

public class ZALNETOR_MoveBase : ActorComponentBase
{
    /// <summary>
    /// Default probe depth below the origin used by IsGrounded, in world units.
    /// </summary>
    const float DefaultGroundedThreshold = 0.15f;

    [SerializeField]
    protected float MoveSpeed = 5f;
    [SerializeField]
    protected float MoveSnappyness = 50f;

    public Vector3 MoveVector = Vector3.zero;
    public bool NowMoving = false;
    public bool NowTurning = false;

    protected Transform TargetTransform;

    public virtual void Do(Transform _targetTransform)
    {

    }

    public virtual void Do(float _speed, float _direction, bool _turn = true)
    {

    }

    public virtual void Do(float _speed, Vector3 _move_vector, bool _turn = true)
    {

    }

    public virtual void Stop()
    {

    }

    public virtual void Turn(float _direction)
    {

    }

    public virtual void Turn(Vector3 _direction)
    {

    }

    public virtual void Turn(Quaternion _quaternion)
    {

    }

    public virtual void TurnStop()
    {

    }

    public virtual bool IsGrounded(float _len = DefaultGroundedThreshold)
    {
        Vector3 top_pos = MyTransform.position;
        // The line starts 0.5 above the origin and ends _len below it, so with the default it
        // spans 0.65 units. A hit on any collider in the fixed layer mask counts as ground.
        top_pos.y += 0.5f;

        Vector3 bottom_pos = MyTransform.position;
        bottom_pos.y -= _len;

        if (Physics.Linecast(top_pos, bottom_pos, 20480))
        {
            return true;
        }

        return false;
    }

    #region 非バーチャルメソッド

    /// <summary>
    /// 上方向に力をかける。
    /// </summary>
    public virtual void UpForce(float _val)
    {
        // VelocityChange ignores mass and applies at once, so UpForce(3) adds exactly 3 units per
        // second upward whatever the body's mass.
        Actor.MyRigidbody.AddForce(Vector3.up * _val, ForceMode.VelocityChange);
    }

    /// <summary>
    /// 下方向に力をかける。
    /// </summary>
    public void DownForce(float _val)
    {
        Actor.MyRigidbody.AddForce(Vector3.down * _val, ForceMode.VelocityChange);
    }
    /// <summary>
    /// 前方向に力をかける。
    /// </summary>
    public void ForwardForce(float _val)
    {
        Actor.MyRigidbody.AddForce(Actor.MyTransform.forward * _val, ForceMode.VelocityChange);
    }
    /// <summary>
    /// 後方向に力をかける。
    /// </summary>
    public void BackForce(float _val)
    {
        // Multiplying forward by -1 gives the direction opposite to the actor's facing.
        Actor.MyRigidbody.AddForce(Actor.MyTransform.forward * -1f * _val, ForceMode.VelocityChange);
    }
    /// <summary>
    /// 左方向に力をかける。
    /// </summary>
    public void LeftForce(float _val)
    {
        // Rotating forward by -90 degrees about Y gives the actor's left. Facing +Z, this pushes
        // toward -X.
        Actor.MyRigidbody.AddForce(Quaternion.Euler(0, -90f, 0) * Actor.MyTransform.forward * _val, ForceMode.VelocityChange);
    }
    /// <summary>
    /// 右方向に力をかける。
    /// </summary>
    public void RightForce(float _val)
    {
        // Rotating by +90 degrees about Y gives the actor's right, which is +X when facing +Z.
        Actor.MyRigidbody.AddForce(Quaternion.Euler(0, 90f, 0) * Actor.MyTransform.forward * _val, ForceMode.VelocityChange);
    }

    /// <summary>
    /// 上方向に移動速度をかける。
    /// </summary>
    public void UpVelocity(float _val)
    {
        // Assigning velocity overwrites all axes, so any horizontal motion is cancelled as well.
        Actor.MyRigidbody.velocity = Vector3.up * _val;
    }

    /// <summary>
    /// 下方向に移動速度をかける。
    /// </summary>
    public void DownVelocity(float _val)
    {
        Actor.MyRigidbody.velocity = Vector3.down * _val;
    }

    /// <summary>
    /// 前方向に移動速度をかける。
    /// </summary>
    public void ForwardVelocity(float _val)
    {
        // The full forward vector is used, so a pitched transform also produces some vertical
        // speed.
        Actor.MyRigidbody.velocity = Actor.MyTransform.forward * _val;
    }

    /// <summary>
    /// 後方向に移動速度をかける。
    /// </summary>
    public void BackVelocity(float _val)
    {
        Actor.MyRigidbody.velocity = Actor.MyTransform.forward * -1f * _val;
    }

    /// <summary>
    /// 左方向に移動速度をかける。
    /// </summary>
    public void LeftVelocity(float _val)
    {
        Actor.MyRigidbody.velocity = Quaternion.Euler(0, -90f, 0) * Actor.MyTransform.forward * _val;
    }

    /// <summary>
    /// 右方向に移動速度をかける。
    /// </summary>
    public void RightVelocity(float _val)
    {
        Actor.MyRigidbody.velocity = Quaternion.Euler(0, 90f, 0) * Actor.MyTransform.forward * _val;
    }

    public void ForceMove(ForceType _type, float _val)
    {
        // ForceType values not listed here leave the Rigidbody untouched.
        switch (_type)
        {
            case ForceType.ABSOLUTE_STOP:
                // ABSOLUTE_STOP zeroes every axis, including vertical, and ignores _val.
                Actor.MyRigidbody.velocity = Vector3.zero;
                break;

            case ForceType.STOP:
                // STOP adds the negated velocity. With gravity on, Y is kept so the actor still
                // falls: velocity (2,-3,1) becomes (0,-3,0).
                Vector3 dir = Vector3.zero - Actor.MyRigidbody.velocity;
                if (Actor.MyRigidbody.useGravity)
                {
                    dir.y = 0;
                }
                Actor.MyRigidbody.AddForce(dir, ForceMode.VelocityChange);
                break;

            case ForceType.UP_FORCE:
                UpForce(_val);
                break;

            case ForceType.DOWN_FORCE:
                DownForce(_val);
                break;

            case ForceType.FORWARD_FORCE:
                ForwardForce(_val);
                break;

            case ForceType.BACK_FORCE:
                BackForce(_val);
                break;

            case ForceType.UP_VELOCITY:
                UpVelocity(_val);
                break;

            case ForceType.DOWN_VELOCITY:
                DownVelocity(_val);
                break;

            case ForceType.FORWARD_VELOCITY:
                ForwardVelocity(_val);
                break;

            case ForceType.BACK_VELOCITY:
                BackVelocity(_val);
                break;

            case ForceType.LEFT_FORCE:
                LeftForce(_val);
                break;

            case ForceType.RIGHT_FORCE:
                RightForce(_val);
                break;

            case ForceType.LEFT_VELOCITY:
                LeftVelocity(_val);
                break;

            case ForceType.RIGHT_VELOCITY:
                RightVelocity(_val);
                break;
        }
    }

    #endregion
}
