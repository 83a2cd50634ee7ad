using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace NORVIRIX{
public static class UnityExtensions{
	#region PRIMITIVE_TYPE
	private static System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
	#endregion
	
	#region TRANSFORM
	public static bool TryGetChild( this Transform _t, string _path, out Transform _container ){
		_container = _t.Find( _path );
		if( _container == null ) return false;
		return true;
	}

	// pos,rot,scale の順で初期化している
	public static void SetParentAndResetLocal(this Transform _t, Transform _parent){
		_t.parent = _parent;
		_t.localPosition = Vector3.zero;
		_t.localRotation = Quaternion.identity;
		_t.localScale = Vector3.one;
	}
	#endregion
	
	#region FLOAT
	/// <summary>
	/// 第1引数が、第2、第3引数の範囲に含まれているか調べます
	/// </summary>
	/// <remarks>
	/// 第2引数が第3引数よりも大きい場合は例外を投げる
	/// </remarks>
	/// <param name="_one">The src.</param>
	/// <param name="_min">Minimum.</param>
	/// <param name="_max">Max.</param>
	public static bool IsInRange(this float _one, float _min, float _max){
		if(_min > _max) throw new ArgumentOutOfRangeException("_min", "指定範囲の最小値が最大値より大きいです。");
		if(_one < _min) return false;
		if(_one > _max) return false;
		return true;
	}
	#endregion
	
	#region VECTOR2
	/// <summary>
	/// ベクトルの要素のそれぞれの積を取ります。
	/// </summary>
	/// <returns>The element product.</returns>
	/// <param name="_one">One.</param>
	/// <param name="_another">Another.</param>
	public static Vector2 ElementProduct(this Vector2 _one, Vector2 _another){
		return new Vector2( _one.x * _another.x, _one.y * _another.y );
	}

	/// <summary>
	/// ２次元ベクトルを角度で回転する
	/// </summary>
	/// <returns>The degree.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector2 RotateDegree(this Vector2 _src, float _angle){
		return RotateRadian(_src, _angle*Mathf.Deg2Rad);
	}

	/// <summary>
	/// ２次元ベクトルを弧度で回転する
	/// </summary>
	/// <returns>The radian.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector2 RotateRadian(this Vector2 _src, float _angle){
		float sin = Mathf.Sin(_angle);
		float cos = Mathf.Cos(_angle);
		return new Vector2( (_src.x * cos) - (_src.y * sin), (_src.x * sin) + (_src.y * cos) );
	}
	#endregion
	
	#region VECTOR3
	/// <summary>
	/// ３次元ベクトルをX軸周りに回転する
	/// </summary>
	/// <returns>The degree x.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector3 RotateDegreeX(this Vector3 _src, float _angle){
		Vector2 tmp = new Vector2(_src.y, _src.z);
		tmp = RotateDegree(tmp, _angle);
		return new Vector3(_src.x, tmp.x, tmp.y);
	}

	/// <summary>
	/// ３次元ベクトルをY軸周りに回転する
	/// </summary>
	/// <returns>The degree y.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector3 RotateDegreeY(this Vector3 _src, float _angle){
		Vector2 tmp = new Vector2(_src.z, _src.x);
		tmp = RotateDegree(tmp, _angle);
		return new Vector3(tmp.y, _src.y, tmp.x);
	}

	/// <summary>
	/// ３次元ベクトルをZ軸周りに回転する
	/// </summary>
	/// <returns>The degree z.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector3 RotateDegreeZ(this Vector3 _src, float _angle){
		Vector2 tmp = new Vector2(_src.x, _src.y);
		tmp = RotateDegree(tmp, _angle);
		return new Vector3(tmp.x, tmp.y, _src.z);
	}
	
	/// <summary>
	/// ３次元ベクトルをX軸周りに回転する
	/// </summary>
	/// <returns>The radian x.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector3 RotateRadianX(this Vector3 _src, float _angle){
		Vector2 tmp = new Vector2(_src.y, _src.z);
		tmp = RotateRadian(tmp, _angle);
		return new Vector3(_src.x, tmp.x, tmp.y);
	}

	/// <summary>
	/// ３次元ベクトルをY軸周りに回転する
	/// </summary>
	/// <returns>The radian y.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector3 RotateRadianY(this Vector3 _src, float _angle){
		Vector2 tmp = new Vector2(_src.z, _src.x);
		tmp = RotateRadian(tmp, _angle);
		return new Vector3(tmp.y, _src.y, tmp.x);
	}

	/// <summary>
	/// ３次元ベクトルをZ軸周りに回転する
	/// </summary>
	/// <returns>The radian z.</returns>
	/// <param name="_src">Source.</param>
	/// <param name="_angle">Angle.</param>
	public static Vector3 RotateRadianZ(this Vector3 _src, float _angle){
		Vector2 tmp = new Vector2(_src.x, _src.y);
		tmp = RotateRadian(tmp, _angle);
		return new Vector3(tmp.x, tmp.y, _src.z);
	}

	/// <summary>
	/// ３次元ベクトルをXZ平面に射影する
	/// </summary>
	/// <returns>The projection.</returns>
	/// <param name="_src">Source.</param>
	public static Vector3 XZProjection(this Vector3 _src){
		return new Vector3(_src.x, 0f, _src.z);
	}

	/// <summary>
	/// ３次元ベクトルのXY成分を２次元ベクトルとして返却する。
	/// </summary>
	/// <returns>The projection.</returns>
	/// <param name="_src">Source.</param>
	public static Vector2 XY(this Vector3 _src){
		return new Vector2(_src.x, _src.y);
	}
	#endregion
	
	#region COLOR
	public static bool EqualsColor( this Color _left, Color _right ) {
		return (_left.r == _right.r && _left.g == _right.g && _left.b == _right.b && _left.a == _right.a);
	}
	public static Color AlphaZero( this Color _c ){
		return new UnityEngine.Color( _c.r, _c.g, _c.b, 0f );
	}
	#endregion
	
	#region COLOR32
	public static bool EqualsColor( this Color32 _left, Color32 _right ) {
		return (_left.r == _right.r && _left.g == _right.g && _left.b == _right.b && _left.a == _right.a);
	}
	#endregion
	
	#region STRING
	/// <summary>
	/// パス文字列の拡張部を除去
	/// </summary>
	/// <remarks>
	/// 末尾が「/(\)」でも動作するかは未確認
	/// </remarks>
	/// <param name="_src">_src.</param>
	public static string RemoveExtension( this string _src ) {
		int _dotIndex = _src.LastIndexOf( '.' );
		if( _dotIndex != -1 ) {
			return _src.Remove( _dotIndex );
		}
		return _src;
	}
	
	/// <summary>
	/// パス文字列の末尾のファイル名以外を除去
	/// </summary>
	/// <remarks>
	/// 「フォルダ/」→「」
	/// </remarks>
	/// <param name="_src">_src.</param>
	public static string RemovePaths( this string _src ) {
		int _pathIndex = Mathf.Max( _src.LastIndexOf( '/' ), _src.LastIndexOf( '\\' ) );
		if( _pathIndex == -1 ) {
			return _src;
		}
		return _src.Substring( _pathIndex + 1 );
	}
	
	// 文字列のMD5とったる
	public static string ComputeMD5String( this string _src ) {
		byte[] _bytes = System.Text.Encoding.UTF8.GetBytes( _src );
		byte[] _computed = md5.ComputeHash( _bytes );
		
		return System.BitConverter.ToString( _computed ).Replace("-", System.String.Empty);
	}
	#endregion
	
	#region DICTIONARY
	public static void Merge< T1,T2 >( this Dictionary<T1,T2> _src, Dictionary<T1,T2> _add ){
		foreach( var kvp in _add ) {
			if( _src.ContainsKey( kvp.Key ) == false ) {
				_src.Add( kvp.Key, kvp.Value );
			} else {
				Debug.Log( "キー重複のため無視：" + kvp.Key + ", " + kvp.Value );
			}
		}
	}
	#endregion
}
}
