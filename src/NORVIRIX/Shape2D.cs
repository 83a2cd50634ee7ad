/*
 * Draws debug lines between screen-pixel points by placing each point on the main camera's near
 * clip plane in world space. DrawTriangle joins three such edges. Nothing is drawn when there is
 * no main camera.
 */
using UnityEngine;

namespace NORVIRIX{
/// <summary>
/// 画面座標（ピクセル）で線を描くデバッグ表示
/// </summary>
public static class Shape2D {
	public static void DrawLine( Vector2 from, Vector2 to, Color color ){
		Camera cam = Camera.main;
		if( cam == null ) return;
		Vector3 start = cam.ScreenToWorldPoint( new Vector3( from.x, from.y, cam.nearClipPlane ) );
		Vector3 end   = cam.ScreenToWorldPoint( new Vector3( to.x, to.y, cam.nearClipPlane ) );
		Debug.DrawLine( start, end, color );
	}

	public static void DrawTriangle( Vector2 p1, Vector2 p2, Vector2 p3, Color color ){
		DrawLine( p1, p2, color );
		DrawLine( p2, p3, color );
		DrawLine( p3, p1, color );
	}
}
}
