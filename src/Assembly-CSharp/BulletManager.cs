using UnityEngine;

public class BulletManager : SingletonBehaviourBase<BulletManager>
{
	public GameObject[] Bullets;

	/// <summary>
	///  スタート時の処理.
	/// </summary>
	void Start()
	{

	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{

	}

	/// <summary>
	/// 弾オブジェクトを取得
	/// </summary>
	/// <returns>弾のGameObject</returns>
	/// <param name="_name">弾オブジェクト名.</param>
	public GameObject GetBullet(string _name)
	{
		foreach(GameObject obj in Bullets)
		{
			if(obj.name == _name)
			{
				return obj;
			}
		}
		return null;
	}
}
