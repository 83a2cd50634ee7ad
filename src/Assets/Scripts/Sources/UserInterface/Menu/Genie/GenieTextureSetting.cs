/*
 * Puts a genie texture on a UITexture through the shared GenieTextureManager, and when the texture
 * is not ready yet, retries from Update each frame.
 */
using UnityEngine;

public class GenieTextureSetting : MonoBehaviour
{
	[SerializeField]
	private UITexture _GenieTexture;
	public UITexture GenieTexture
	{
		get { return this._GenieTexture; }
	}

	private int nowGenieID = -1;
	private bool texChangeReq = false;
	GenieTextureManager.LoadTextureType nowType;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// The flag is cleared only once TextureCreate returns a texture, so the retry repeats
		// every frame until then.
		if (texChangeReq)
		{
			// テクスチャ作成
			Texture2D tex = GenieTextureManager.Instance.TextureCreate(nowGenieID, nowType);

			if (tex)
			{
				this.GenieTexture.mainTexture = tex;
				texChangeReq = false;
			}
		}
	}

	public void SetGenieIconTexture(int _id, GenieTextureManager.LoadTextureType _type)
	{
		GenieTextureManager.Instance.LoadTexture(_id, _type);

		Texture2D _tempTex = GenieTextureManager.Instance.TextureCreate(_id, _type);
		// The latest id and type are stored so that any pending retry uses the newest request.
		nowGenieID = _id;
		nowType = _type;
		if (_tempTex)
		{
			this.GenieTexture.mainTexture = _tempTex;
		}
		else
		{
			texChangeReq = true;
		}
	}
}
