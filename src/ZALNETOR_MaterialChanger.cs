/*
 * When an in-game material is set, gives the renderer its own copy of that material in every slot,
 * keeping each slot's previous main texture.
 */
using UnityEngine;

//! マテリアル変更
public class ZALNETOR_MaterialChanger : MonoBehaviour
{
	[SerializeField]
	private Renderer _targetRenderer;

	void Awake()
	{	
		//! マテリアル変更
		if(AvatarPartsManager.PlayerInGameMaterial)
		{
			Material[] mats = new Material[_targetRenderer.materials.Length];
			for (var i=0; i<mats.Length; i++)
			{
				mats[i] = Instantiate(AvatarPartsManager.PlayerInGameMaterial) as Material;
				mats[i].SetTexture("_MainTex", _targetRenderer.materials[i].mainTexture);
			}
			_targetRenderer.materials = mats;
		}
	}
}
