/*
 * Menu-screen actor exposing its part changer and head transform; SetShadowDisp shows or hides its
 * optional shadow.
 */
using UnityEngine;

public class ActorMenuPlayer : MonoBehaviourBase
{
	//パーツ変更クラス
	[SerializeField]
	private ZALNETOR_PartsChangeBase _partsChange;
	public ZALNETOR_PartsChangeBase PartsChange { get { return _partsChange; } }

	//影
	[SerializeField]
	ActorShadow _actorShadow;

	//頭のTransform
	[SerializeField]
	Transform _headTransform;
	public Transform HeadTransform { get{ return _headTransform; } }

	public void SetShadowDisp( bool sw )
	{
		if(_actorShadow != null)
		{
			// When showing, the shadow and its ShadowMesh child take this actor's layer so
			// layer-culled cameras draw them together; hiding leaves layers unchanged.
			if( sw == true )
			{
				_actorShadow.MyGameObject.layer = MyGameObject.layer;
				_actorShadow.MyTransform.FindChild("ShadowMesh").gameObject.layer = MyGameObject.layer;
			}

			_actorShadow.MyGameObject.SetActive(sw);
		}
	}
}
