/*
 * Makes a GameObject and everything under it see-through for as long as something keeps marking it
 * hit, then puts it back and removes itself. Start gathers the object's own renderer and all
 * descendant renderers, saves each material slot's shader and _Color, swaps every material to a
 * transparent vertex-colour shader and tints it white at the alpha field. Each frame, Update
 * counts timer down while isHit holds. Once isHit is false, the saved shaders and colours are
 * written back and the component destroys itself; this happens even on the first frame if nothing
 * set isHit.
 */
using UnityEngine;
using System.Collections.Generic;

public class BSZ_HideObject : MonoBehaviour {
	/// <summary>
	/// Cap on the material slots per renderer that are saved and changed; slots at index 100 or
	/// above are left untouched.
	/// </summary>
	protected const int materialNum = 100;
	public bool isHit;
	public float timer;
	Color color;

	protected List<Renderer> _RendererList;							// Rendererリスト
	/// <summary>
	/// Indexed first by material slot, then by renderer position in _RendererList, so
	/// _BaseShader[j][i] is slot j of renderer i. Every renderer appends to all 100 lists and pads
	/// missing slots with null and white, which keeps i aligned across the lists.
	/// </summary>
	protected List<Shader> [] _BaseShader;							// 各要素のシェイダー退避用変数
	protected List<Color> [] _BaseShaderColor;						// 各要素の初期色退避用変数

	public bool isParentOnly = true;
	public float alpha = 0.3f;
	// Use this for initialization
	void Start () {
		InitRendererList ();
		SetShaderRenderer("Mobile/Transparent/Vertex Color");
		SetColorRenderer(1f, 1f, 1f, alpha);

	}
	// Update is called once per frame
	void Update () {
		if(isHit){
			timer -= Time.deltaTime;
			if(timer < 0){
				isHit = false;
			}
		}
		if(!isHit){

			ResetShaderRenderer();
			Destroy(gameObject.GetComponent<BSZ_HideObject>());
		}	
	}

	private void InitRendererList(){
		_RendererList = new List<Renderer>();
			
		_BaseShader = new List<Shader>[materialNum];					// シェイダー退避用配列を準備する
		_BaseShaderColor = new List<Color>[materialNum];				// 初期色退避用配列を準備する
			
		for (int i =0; i< materialNum; i++) {
			_BaseShader [i] = new List<Shader> ();						// シェイダー退避用配列を準備する
			_BaseShaderColor [i] = new List<Color> ();					// 初期色退避用配列を準備する
		}

		// The object's own renderer goes in first at index 0; descendants follow in the order
		// EnumRenderer reaches them.
		EnumParentRenderer (transform);									// 全てのRendererを取得する
		EnumRenderer (transform);										// 全てのRendererを取得する
	}
	
	// 指定したRendererを取得し管理リストに格納する
	protected void EnumParentRenderer(Transform parentTrans){
		if (parentTrans.renderer) {
			var renderer_i = parentTrans.renderer;
			_RendererList.Add (renderer_i);						// リストに追加
			for (int j= 0; j< materialNum; j++) {
				if(renderer_i.materials.Length > j){
					_BaseShader [j].Add (renderer_i.materials [j].shader);	// 初期シェイダーを取得して退避させる
					if(renderer_i.materials [j].HasProperty("_Color")){
						_BaseShaderColor [j].Add (renderer_i.materials [j].GetColor ("_Color"));// 初期シェーダープロパティを退避させる
					}else{
						_BaseShaderColor [j].Add (new Color (1f,1f,1f,1f));
					}
				}else{
					_BaseShader [j].Add (null);
					_BaseShaderColor [j].Add (new Color (1f,1f,1f,1f));
				}

			}
		}
	}

	// 指定したTransform以下にある全てのRendererを取得し管理リストに格納する
	protected void EnumRenderer ( Transform parentTrans ){

		for (int i =0; i<parentTrans.childCount; i++) {
			// Recursing before adding the child puts deeper renderers ahead of their parent: for
			// root, child A and grandchild B the list becomes root, B, A.
			EnumRenderer (parentTrans.GetChild (i));					// 孫要素以下にもRendererが存在するか走査する
			
			if (parentTrans.GetChild (i).renderer) {
				var renderer_i = parentTrans.GetChild (i).renderer;
				_RendererList.Add (renderer_i);							// リストに追加
				for (int j= 0; j< materialNum; j++) {
					if(renderer_i.materials.Length > j){

						_BaseShader [j].Add (renderer_i.materials [j].shader);	// 初期シェイダーを取得して退避させる
						if(renderer_i.materials [j].HasProperty ("_Color")){
							_BaseShaderColor [j].Add (renderer_i.materials [j].GetColor ("_Color"));// 初期シェーダープロパティを退避させる
						}else{
							_BaseShaderColor [j].Add (new Color (1f,1f,1f,1f));
						}
					}else{
						_BaseShader [j].Add (null);
						_BaseShaderColor [j].Add (new Color (1f,1f,1f,1f));
					}
				}
			}
		}
	}

	// 全てのRendererを初期色、初期シェーダーに戻す
	public void ResetShaderRenderer(){
		for (int i = 0; i<_RendererList.Count; i++) {
			var renderer_i = _RendererList[i];
			// A destroyed renderer compares equal to null in Unity and is skipped; its saved
			// entries stay in place, so later indices still line up.
			if(renderer_i != null){

			for (int j =0; j< renderer_i.materials.Length; j++) {
				if(materialNum > j){
					renderer_i.materials[j].shader = _BaseShader [j] [i];			// シェーダーを初期状態に戻す
					renderer_i.materials[j].SetColor("_Color", _BaseShaderColor [j] [i]);	// シェーダープロパティを初期状態に戻す

				}
			}
			}
		}
	}

	// 全てのRendererを指定したシェーダーに変更する
	public void SetShaderRenderer(string name){
		for (int i = 0; i<_RendererList.Count; i++) {
			if(_RendererList[i] != null){
			for (int j =0; j< _RendererList[i].materials.Length; j++) {
				if(materialNum > j){
					_RendererList[i].materials[j].shader = Shader.Find (name);			// シェーダーを切り替える
					
				}
			}
			}
		}	
	}

	// 全てのRendererの色を指定した色に変更する
	public void SetColorRenderer(float r,float g,float b,float a){
		for (int i = 0; i<_RendererList.Count; i++) {
			if(_RendererList[i] != null){
			for (int j =0; j< _RendererList[i].materials.Length; j++) {
				if(materialNum > j){
					_RendererList[i].materials[j].SetColor("_Color", new Color(r,g,b,a));	// シェーダープロパティを変更する
					
				}
			}
			}

		}	
	}
	// 全てのRendererのアルファ値を指定した値に変更する
	public void SetColorRendererAlpha(float a){
		for (int i = 0; i<_RendererList.Count; i++) {
			if(_RendererList[i] != null){
			for (int j =0; j< _RendererList[i].materials.Length; j++) {
				if(materialNum > j){
					// Keeps the current RGB and changes only alpha, unlike SetColorRenderer, which
					// overwrites all four channels.
					var color = _RendererList[i].materials[j].color;
					color.a = a;
					_RendererList[i].materials[j].SetColor("_Color",color);	// シェーダープロパティを変更する
					
				}
			}
			}
			
		}	
	}
}
