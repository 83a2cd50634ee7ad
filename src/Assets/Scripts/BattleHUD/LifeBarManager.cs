/*
 * Spawns a life bar effect at an actor's position, rotated to match the game camera, and binds a
 * new ActorLifeBar to that actor; nothing happens while the singleton instance is absent.
 */
using UnityEngine;

/// <summary>
/// ライフバーの管理
/// </summary>
public class LifeBarManager : SingletonBehaviourBase<LifeBarManager> 
{
	public static void Initialize()
	{

	}

	/// <summary>
	/// ライフバーを生成する
	/// </summary>
	/// <param name="actor">対象のアクター</param>
	public static void CreateLifeBar( ZALNETOR_Actor actor )
	{
		if (!SingletonBehaviourBase<LifeBarManager>.Instance) {
			return;
		}
		Vector3	pos	= actor.MyTransform.position;
		Quaternion rot = CameraManager.GameCamera.transform.rotation;
		GameObject	obj	= EffectManager.Create(EffectNo.life_bar, null, pos, rot, "EFFECT", false );
		if (obj != null)
		{

			ActorLifeBar	lifebar	= obj.AddComponent<ActorLifeBar>();
			if( lifebar != null )
			{
				lifebar.Actor	= actor;
				// The scale is reset to one after the component is added.
				lifebar.MyTransform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
		}
	}
}
