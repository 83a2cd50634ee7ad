/*
 * Small integer and byte helpers.
 */
using UnityEngine;

namespace NORVIRIX{
public static class BitUtility{
	/// <summary>
	/// Reads with BitConverter's machine byte order. Advances the cursor by 4 so calls can read
	/// sequentially.
	/// </summary>
	public static	int		BytesToInt		( byte[] _b, ref int _IndexPointer ){
		int result=System.BitConverter.ToInt32( _b, _IndexPointer );
		_IndexPointer += 4;
		return result;
	}
	
	public static uint	MakeHash32( ){
		return (uint)Random.Range( 0, int.MaxValue );
	}

	
	/// <summary>
	/// 指定した値以上の２の冪乗を返す。（上限4096）
	/// </summary>
	/// <returns>_src 以上の２^n　のうち最小の值</returns>
	/// <param name="_src">任意の値</param>
	public static int GetUpperPowerOf2( int _src ){
		// Examples: 100 gives 128, 5000 gives 4096, and 0 or a negative value gives 1.
		int _value = 1;
		while( _value < _src ){
			_value *= 2;
			if( _value >= 4096 )
			{
				break;
			}
		}
		return _value;
	}
}
}
