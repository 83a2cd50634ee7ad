/*
 * Groups registered coroutines into numbered lines and lets a caller wait until one line, or every
 * line, has no registrations left. Each registration is stored under a key from
 * BitUtility.MakeHash32, and the caller must pass that key back to UnRegistCoroutine. The wait
 * loops only check whether entries remain and never poll the Coroutine objects themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NORVIRIX{
public class CoroutineWaiter{
	private System.Collections.Generic.Dictionary< int, Dictionary< uint, Coroutine > >	Coroutines = new Dictionary<int, Dictionary< uint, Coroutine >>();
	
	private bool	IsDebug;
	private string	DebugName = string.Empty;


	public CoroutineWaiter(){
		DebugName	= string.Empty;
		IsDebug		= false;
	}
	
	public CoroutineWaiter( string _name ){
		DebugName	= _name;
		IsDebug		= true;
	}
	
	public uint RegistCoroutine( int _routineLine, Coroutine _routine ){
		uint _hash = BitUtility.MakeHash32(); 
		if( IsDebug )Debug.Log("CoroutineWaiter " + DebugName + " added:" + _hash );
		if( !Coroutines.ContainsKey( _routineLine ) ){
			Coroutines.Add( _routineLine, new Dictionary<uint, Coroutine>() );
		}
		// Add throws if the key is already registered on this line.
		Coroutines[ _routineLine ].Add( _hash, _routine );
		return _hash;
	}
	
	public void UnRegistCoroutine( int _routineLine, uint _hashKey ){
		if( !Coroutines.ContainsKey( _routineLine ) ){
			// Unlike the other messages, this warning is logged whether or not a name was given.
			Debug.LogWarning( "CoroutineWaiter " + DebugName + " remove failed:" + _hashKey );
			return;
		}
		if( IsDebug )Debug.Log("CoroutineWaiter " + DebugName + " removed succesfully:" + _hashKey );
		Coroutines[ _routineLine ].Remove( _hashKey );
	}
	
	public void ClearAllRegistedCoroutines(){
		Coroutines.Clear();
	}
	
	public IEnumerator WaitCoroutine( int _routineLine ){
		if( IsDebug )  Debug.Log( DebugName + " Waiting:" );
		while( true ){
			Coroutine _c = GetCoroutine( _routineLine );
			if( _c == null ){
				yield return null;
				// An empty line is checked again one frame later, so a registration made in that
				// frame keeps the wait going.
				if( GetCoroutine( _routineLine ) == null ) yield break;
			}
			yield return null;
		}
	}
	
	public IEnumerator WaitCoroutine_All(){
		while( true ){
			Coroutine _c = GetAnyCoroutine();
			if( _c == null ){
				yield return null;
				if( GetAnyCoroutine() == null ) yield break;
			}
			yield return null;
		}
	}

	// 登録数にかかわらず、最初に入ったキーから返す
	private Coroutine GetPrimalCoroutine( int _routineLine ){
		// Returns the value for the first key the enumeration yields, or null when the line is
		// empty.
		if( Coroutines[ _routineLine ].Keys.Count == 0 ) return null;
		//.First() が使えないので代用
		uint _primalKey = 0;
		foreach( uint _k in Coroutines[ _routineLine ].Keys ){
			_primalKey = _k;
			break;
		}

		return Coroutines[ _routineLine ][ _primalKey ];
	}
	
	private Coroutine GetCoroutine( int _routineLine ){
		if( Coroutines.ContainsKey( _routineLine ) ){
			return GetPrimalCoroutine( _routineLine );
		}
		return null;
	}
	
	private Coroutine GetAnyCoroutine(){
		foreach( int _line in Coroutines.Keys ){
			Coroutine _c = GetCoroutine( _line );
			if( _c != null ){
				return _c;
			}
		}
		return null;
	}
}
}
