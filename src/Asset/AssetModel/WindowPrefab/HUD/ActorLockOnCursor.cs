/*
 * Lock-on marker drawn over a targeted actor. Create spawns the lock_on effect, attaches this
 * component, gathers the child mesh renderers and hides it. SetTarget shows the marker on an
 * actor, sized from that actor's collider, or hides it when given null. While active, the marker
 * stays 0.2 above the target, its tint alpha pulses and its first two renderers spin in opposite
 * directions.
 */
using UnityEngine;

public class ActorLockOnCursor : MonoBehaviourBase
{
	// 親
	private ZALNETOR_Actor parentActor = null;

	// タイマー
	private float timer = 0f;

	// 子オブジェクトのレンダラー
	public MeshRenderer[] ren;

	// インスタンスを生成
	public static ActorLockOnCursor Create()
	{
		// インスタンスを生成，リターンで返す
		GameObject obj = EffectManager.Create( EffectNo.lock_on, GameManager.worldTrans, Vector3.zero ,Quaternion.identity );
		if ( obj == null )
		{
			return null;
		}
		// スクリプトアタッチ
		ActorLockOnCursor script = obj.AddComponent< ActorLockOnCursor >();
		if ( script == null )
		{
			return null;
		}
		script.parentActor = null;
		// UpdateRotate indexes the first two entries, so the effect needs at least two child mesh
		// renderers.
		script.ren = obj.GetComponentsInChildren<MeshRenderer>();
        
        obj.SetActive(false);

		// インスタンスを返す
		return script;
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
        UpdatePosition();
        UpdateAlpha();
        UpdateRotate();
	}

	/// <summary>
	/// このスクリプトに親を設定する
	/// </summary>
	/// <param name="target">目標</param>
	public void SetTarget( ZALNETOR_Actor target )
	{
        parentActor = target;

        // ロックオンが解除された
        if (parentActor == null)
        {
            gameObject.SetActive(false);
        }
        // ロックオンされた
        else
        {
            gameObject.SetActive(true);
            parentActor = target;

            // モデルのサイズを取得
            Collider col = parentActor.gameObject.GetComponent<Collider>();
            float size = 1.0f;
            if (col != null)
            {
                // Averages the collider's world width and depth. For example, bounds 2 wide and 1
                // deep give 1.5.
                size = (col.bounds.size.x + col.bounds.size.z) / 2.0f;
            }

            // スケールのアニメーション
            TweenScale Tween = gameObject.AddComponent<TweenScale>();
            Tween.from = new Vector3(5.0f, 5.0f, 5.0f);
            Tween.to = new Vector3(size, size, size);
            Tween.duration = 0.09f;

            // newしたインスタンスに当たり判定が作られているなら，当たり判定を使って大きさを決める
            Vector3 newScale = Vector3.one;
            if (col != null)
            {
                newScale = new Vector3(size, size, size);
            }

            // スケールを設定して位置を合わせる
            MyTransform.localScale = newScale;
            UpdatePosition();
        }
	}

    private void UpdatePosition()
    {
        // 位置移動
        if (parentActor != null)
        {
            Vector3 newPos = parentActor.transform.position + new Vector3(0, 0.2f, 0);
            MyTransform.localPosition = newPos;
        }
    }

    private void UpdateAlpha()
    {
        if (ren == null)
        {
            return;
        }

        // 透過値を動かす
        timer += Time.deltaTime;
        // Alpha oscillates between 0.25 and 0.75, one cycle about every 1.26 s (2π/5).
        float alpha = Mathf.Sin(timer * 5) * 0.25f + 0.5f;

        // scriptにアタッチされた 子オブジェクトのマテリアルの透過値を変更する
        string aplha_tag = "_TintColor";
        for (int i = 0; i < ren.Length; i++)
        {
            // Renderers whose material lacks _TintColor are skipped. Reading material gives each
            // renderer its own material instance.
            if (ren[i].material.HasProperty(aplha_tag))
            {
                // マテリアルの色の取得(このスクリプトに付けられた すべてのオブジェクトのマテリアル.色 )
                Color color = ren[i].material.GetColor(aplha_tag);

                // 新しい色を設定
                color.a = alpha;

                // マテリアルの色を新しい色にセット
                ren[i].material.SetColor(aplha_tag, color);
            }
        }
    }

    private void UpdateRotate()
    {
        if (ren == null)
        {
            return;
        }

        // 逆回転させる
        ren[0].transform.Rotate(0, 1f, 0);
        ren[1].transform.Rotate(0, -1f, 0);
    }
}
