/*
 * Holds an actor's inspector-set ActorType along with its name and parent name, and derives a
 * one-bit flag from the type so that several types can be combined or tested in a bitmask. The
 * Rigidbody is fetched lazily and cached.
 */
using UnityEngine;
/// <summary>
/// ゲーム中に実際に動くActorの基本クラス
/// 自動で動く想定のもの全般
/// ユーザーが操作するものは別で作る
/// </summary>
public class ActorBase : MonoBehaviourBase {
	//アタッチ力されているモノのインスペクタ上での表示名
	[SerializeField] private ActorType TypeOfActor;
	
	private ActorName _MyActorName;
	private bool _Initialized;
	private Rigidbody _MyRigidbody;

	//親が有名Actorかどうか + 有名Actorな場合にActorNameは何であるか
	private ActorName _ParentActorName;
	

	public bool Initialized{
		get{return _Initialized;}
		protected set{_Initialized = value;}
	}

	public Rigidbody MyRigidbody{
		get{
			if(_MyRigidbody == null){
				// If no Rigidbody is attached, the cache stays null and the lookup is repeated on
				// every access.
				_MyRigidbody = this.rigidbody;
			}
			return _MyRigidbody;
		}
	}
	
	//自分自身のビットを求めて返す処理
	public int BitOfActor{
		get{
			if(TypeOfActor == ActorType.NONE || TypeOfActor == ActorType.MAX){
				return 0;//本来ここを通っては行けないため
			}
			// For example, a type whose value is 3 yields 1 << 3 = 8. NONE and MAX both yield 0,
			// which matches no type's bit.
			return (1 << (int)TypeOfActor);
		}
	}
	
	//自分自身がどのタイプのActorなのかを求めて返す処理
	public ActorType Type{
		get{return TypeOfActor;}
	}
	
	//カメラが追尾すべきActorかの判断
	public bool IsPlayer{
		get{return (TypeOfActor == ActorType.PLAYER);}
	}

	public ActorName MyActorName{
		get{return _MyActorName;}
		set{_MyActorName = value;}
	}

	public ActorName ParentActorName{
		get{return _ParentActorName;}
		set{_ParentActorName = value;}
	}

	//UIの表示タイプの生成に暫し利用
	public void SetActorType(ActorType _type){
		TypeOfActor = _type;
	}
}
