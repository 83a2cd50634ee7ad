/*
 * Each frame after movement, places a shadow under a character and resets its rotation to
 * identity. With rayCastCheck, it casts a ray down from one unit above the actor root and sits
 * shadowY above the hit point, or above the root if nothing is hit. Otherwise it sits shadowY
 * above the root height, capped at 0.25.
 */
using UnityEngine;

public class ActorShadow : MonoBehaviourBase
{
	private const float ShadowYMax = 0.25f;		// 影の位置を限界
	
	public bool rayCastCheck;					// ¥レイを飛ばすか

	public Transform parentActorRoot;			// 影を出すキャラロ－トのトランスフォーム

	public Transform parentTransform;			// 親のトランスフォーム

	public float shadowY = 0.05f;				// 影を出す高さ

	private void Start()
	{
		if(gameObject.layer == 16)
		{
			MyTransform.localScale *= 1.25f;
		}
	}

	private void LateUpdate()
	{
		if (rayCastCheck)
		{
			RaycastHit rayHit;				// ¥レイヒット
			
			// ひとまず、キャラが立ってるところを設定
			float pos_y = parentActorRoot.position.y;
			Vector3 myPos = parentActorRoot.position;
			// Raising the ray origin by one unit lets it still hit ground lying up to one unit
			// above the root.
			myPos.y++;
			
			// 下にレイを飛ばし、ヒットした位置に影を置く
			if (Physics.Raycast(myPos, Vector3.down, out rayHit, 16384.0f)) // 2^14
			{
				pos_y = rayHit.point.y;
			}
			
			// 調整（それだと完全に地面と同じ場所になる）
			pos_y += shadowY;
			
			// 影を実際に位置を適応させる
			MyTransform.position = new Vector3(parentTransform.position.x,
											  pos_y,
											  parentTransform.position.z);
		}
		else
		{
			// レイを飛ばさない場合
			float pos_y = parentActorRoot.position.y + shadowY;
			
			// 場所の限界を決める
			if (pos_y >= ShadowYMax)
			{
				pos_y = ShadowYMax;
			}
			
			MyTransform.position = new Vector3(parentTransform.position.x,
											  pos_y,
											  parentTransform.position.z);
		}
		
		// 回転を固定
		MyTransform.rotation = Quaternion.Euler(Vector3.zero);
	}
}
