/*
 * Shows a plus sign and ether count, tinted by machine type and built from digit sprites cloned
 * from a template, then drifts up and destroys itself after 1.25 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetEtherController : MonoBehaviour {

	[SerializeField]
	private UISprite plusSprite;
	[SerializeField]
	private UISprite numSprite;
	
	//contorolモデルの横幅(game-screenの横幅におおよそ比例している)
	public int SPRITE_WIDTH = 25;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// エーテルマシーンの種類と取るエーテル量から、色とエーテル量を画面上に表示する
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="getEtherNum">Get ether number.</param>
	public void setData(MachineType type, int getEtherNum)
	{
		Color spriteColor = Color.white;

		// Machine types other than these two keep the white tint.
		switch (type) {
			case MachineType.EtherMachine :
				//赤(https://www.colordic.org/c/ff7882)
				spriteColor.r = 1.0f;
				spriteColor.g = 0.47058823529f;
				spriteColor.b = 0.50980392156f;
				break;
			case MachineType.DarkEtherMachine :
				//黄色
				spriteColor.r = 0.82352941176f;
				spriteColor.g = 0.78431372549f;
				spriteColor.b = 0.0f;
				break;
		}

		plusSprite.gameObject.SetActive(true);
		numSprite.gameObject.SetActive(true);

		plusSprite.color = spriteColor;
		numSprite.color  = spriteColor;

		List<Transform> spriteList = new List<Transform>();

		// Digits come out lowest first; with 0 the loop never runs and only the plus shows.
		while (getEtherNum != 0)
		{
			int cutNum = getEtherNum % 10; //下一桁の数字を出す
			getEtherNum /= 10;

			numSprite.spriteName = "get_" + cutNum;

			//下一桁の数字をそのままインスタンス化するのみ
			GameObject instNumObj = Instantiate(numSprite.gameObject) as GameObject;
			// Clones share the template's parent, so they lay out in one local space.
			instNumObj.transform.parent = numSprite.transform.parent;
			instNumObj.transform.localScale = Vector3.one;

			spriteList.Add(instNumObj.transform);
		}

		spriteList.Add(plusSprite.transform);
		Destroy(numSprite.gameObject);

		int spriteNum = spriteList.Count;
		// For 305 the order becomes plus, 3, 0, 5 at x 0, 25, 50, 75.
		spriteList.Reverse(0, spriteNum);

		for(int i=0; i<spriteNum; i++)
		{
			spriteList[i].localPosition = new Vector3(i * SPRITE_WIDTH, 0, 0);
		}

		// Half the row's span, 37.5 for four sprites of width 25, centres the row.
		float shiftPos = (spriteNum - 1)/2.0f * (SPRITE_WIDTH);
		gameObject.transform.localPosition -= new Vector3(shiftPos, 0, 0);

		TweenPosition.Begin(gameObject, 1.25f, transform.localPosition + Vector3.up * 40);	//32.1fで0.5f 33:0.75で 40:1.25f   1.0=0.4125
		Destroy(gameObject, 1.25f);
	}
}
