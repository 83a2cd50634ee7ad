/*
 * Unity component that uses serialized fields to store which footer button this is and the objects
 * it shows when disabled or selected.
 */
using UnityEngine;

/// <summary>
/// フッター ボタン
/// </summary>
public class FooterButton : MonoBehaviour
{
	[SerializeField]  private FooterBase.FooterButtonEnum type;
	
	[SerializeField]  private GameObject disiableObj;
	[SerializeField]  private GameObject selectObj;
	
	private void Start(){
	}

	private void Update(){
		
	}

	public void setEnable(bool flg){
	}
}
