/*
 * Animates a float over time as coroutines. They call the given action each frame with an eased
 * value from 0 toward 1, or from 1 toward 0 for FadeOut. The static FloatFade cannot be
 * interrupted. FloatFade_Stoppable tracks _isFading on its instance and exits early after
 * StopCurrentFade. Both advance time by deltaTime times the static FadeTimeScale, which every fade
 * shares.
 */
using UnityEngine;
using System.Collections;
using System;

namespace NORVIRIX{
	public class Fade{
		public static float FadeTimeScale = 1;
		#region Variable
		private bool _stop = false;
		private bool _isFading = false;
		#endregion Variable
		#region Static_Variable

		#endregion Static_Variable
		#region StaticFunctions
		public static IEnumerator FloatFade(Action<float> _TargetAction, float _Time, Easing _Ease, Fading _Fade)
		{
			float _elapsedTime = 0;
			Func<float,float> _EaseFunc = EaseFunc( _Ease, _Fade );
			// The first frame receives 0 because elapsed time is added after the yield. If _Time
			// is zero or less, the loop is skipped.
			while(_elapsedTime < _Time){
				_TargetAction( _EaseFunc( _elapsedTime / _Time ) );
				yield return null;
				_elapsedTime += Time.deltaTime * FadeTimeScale;
			}
			// Applies exactly 1 even when elapsed time overshoots _Time.
			_TargetAction( _EaseFunc(1f) );
		}
		
		/// <summary>
		/// イージングモード、フェードモードから利用可能なイージング関数を取得する。第一引数の変化量からイージングされた変化量を取得可能
		/// </summary>
		/// <returns>The func.</returns>
		/// <param name="_easeMode">_ease mode.</param>
		/// <param name="_fadeMode">_fade mode.</param>
		public static Func< float, float> EaseFunc(Easing _easeMode, Fading _fadeMode){
			Func<float, float> _f;
		    switch (_easeMode)
		    {
		        case Easing.Linear:  // 線形
		            _f = (x) => x;
		            break;
		        case Easing.QuadOut: // 出だし速、終りゆっくり
		            _f = (x) => -x * (x - 2);
		            break;
		        case Easing.QuadIn: // 出だしゆっくり、終り速
		            _f = (x) => x * x;
		            break;
		        case Easing.QuadInOut: // 出だし、終り共にゆっくり
		            _f = (x) =>
		            {
		                // Splits the range into two halves. For x=0.75, x becomes 1.5, --x makes
		                // it 0.5, and the result is -((0.5)(-1.5)-1)/2 = 0.875.
		                x *= 2;
		                return (x < 1) ? (x * x / 2) : (-((--x) * (x - 2) - 1) / 2);
		            };
		            break;
		        case Easing.SinOut: // 出だし速、終りゆっくり
		            _f = (x) => Mathf.Sin(x * Mathf.PI / 2.0f);
		            break;
		        case Easing.SinIn: // 出だしゆっくり、終り速
		            _f = (x) => -Mathf.Cos(x * Mathf.PI / 2.0f) + 1.0f;
		            break;
		        case Easing.SinInOut: // 出だし、終り共にゆっくり
		            _f = (x) => -0.5f * (Mathf.Cos(Mathf.PI * x) - 1);
		            break;
		        default: // 何もしない
		            _f = (x) => x;
		            break;
		    }
		    // Mirrors the chosen curve, so the output starts at 1 and ends at 0.
		    if (_fadeMode == Fading.FadeOut)
		    {
		        return (x) => 1 - _f(x);
		    }
		    return _f;
		}
		#endregion StaticFunctions
		#region Accessors
		public bool IsFading {
			get {
				return _isFading;
			}
		}
		#endregion Accessors
		#region Functions
		public IEnumerator FloatFade_Stoppable(Action<float> _TargetAction, float _Time, Easing _Ease, Fading _Fade)
		{
			// _stop is cleared when a fade starts, so a stop requested earlier is ignored.
			_stop = false;
			_isFading = true;

			float _elapsedTime = 0;
			Func<float,float> _EaseFunc = EaseFunc( _Ease, _Fade );
			while(_elapsedTime < _Time){
				_TargetAction( _EaseFunc( _elapsedTime / _Time ) );
				yield return null;
				// A stop is seen only after a yield. It skips the final value of 1 and leaves the
				// last partial value in place.
				if(_stop){
					_isFading = false;
					yield break;
				}
				_elapsedTime += Time.deltaTime * FadeTimeScale;
			}
			_TargetAction( _EaseFunc(1f) );

			_isFading = false;
			yield break;
		}
		// 実行中のフェードを停止する
		public void StopCurrentFade(){
			_stop = true;
		}
		#endregion Functions
	}
}
