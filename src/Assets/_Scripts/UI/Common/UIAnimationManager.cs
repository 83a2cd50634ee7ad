/*
 * Registers TweenScale templates, which are set in the inspector, into static dictionaries keyed
 * by animation type when Awake runs. The static play methods then look up a template and copy its
 * style, range, curve, duration and delay onto the target's own TweenScale, adding one if it has
 * none, and restart it. Because the dictionaries are static, they are shared by every instance and
 * outlive it. A play call for a type that no Awake has registered only logs a message.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIAnimationManager : MonoBehaviour {
	[System.Serializable]
	class AnimationData{
		[SerializeField]
		public TweenScale tween;
		[SerializeField]
		public UIAnimationType type;
	}
	[System.Serializable]
	class ButtonAnimationData{
		[SerializeField]
		public TweenScale pressAnimation;
		[SerializeField]
		public TweenScale releaseAnimation;
		[SerializeField]
		public UIButtonAnimationType type;
	}
	[SerializeField]
	private AnimationData[] aniDataArray;
	[SerializeField]
	private ButtonAnimationData[] aniButtonDataArray;

	/// <summary>
	/// The first non-null template registered for a type wins, and later entries for that type are
	/// logged and ignored.
	/// </summary>
	private static Dictionary<UIAnimationType,TweenScale> tweenDic = new Dictionary<UIAnimationType, TweenScale>();

	private static System.Action callBack = null;

	private static Dictionary<UIButtonAnimationType,ButtonAnimationData> buttonAnimeDic = new Dictionary<UIButtonAnimationType, ButtonAnimationData>();

	void Awake()
	{
		if(aniDataArray != null)
		{
			foreach(AnimationData data in aniDataArray)
			{
				if(!tweenDic.ContainsKey(data.type) || tweenDic[data.type] == null)
				{
					tweenDic[data.type] = data.tween;
					// Disabled so the template only supplies values and never plays on its own
					// object.
					data.tween.enabled = false;
				}
				else{
					Debug.Log("既に登録されているデータがありました : " + data.type);
				}
			}
		}

		if(aniButtonDataArray != null)
		{
			foreach(ButtonAnimationData data in aniButtonDataArray)
			{
				// Only a null pressAnimation lets an existing entry be replaced, even when
				// releaseAnimation is null.
				if(!buttonAnimeDic.ContainsKey(data.type) || buttonAnimeDic[data.type].pressAnimation == null)
				{
					buttonAnimeDic[data.type] = data;
					data.pressAnimation.enabled = false;
					data.releaseAnimation.enabled = false;
				}
				else{
					Debug.Log("既に登録されているデータがありました : " + data.type);
				}
			}
		}
	}

	public static void play(UIBase baseObj)
	{
		play(baseObj.OpenAnimationObject,baseObj.endTween,baseObj.aniType);
	}

	public static void play(GameObject target , Action _callback = null , UIAnimationType animeMode = UIAnimationType.Overlay_Popup1)
	{
		if(target == null)
			return;

		// Each target's own TweenScale is reused on every call, so a new play overrides any tween
		// still running on it.
		TweenScale tween = target.GetComponent<TweenScale>();
		if( tween == null)
		{
			target.AddComponent<TweenScale>();
			tween = target.GetComponent<TweenScale>();
		}

		TweenScale sampleTween = null;
		tweenDic.TryGetValue(animeMode, out sampleTween);
		if(sampleTween == null)
		{
			Debug.Log("アニメーションが登録されてません : " + animeMode);
			return;
		}
		
		// data適用
		tween.style				=sampleTween.style;
		tween.from				=sampleTween.from;
		tween.to				=sampleTween.to;
		tween.animationCurve	=sampleTween.animationCurve;
		tween.duration			=sampleTween.duration;
		tween.delay				=sampleTween.delay;
		

		// トゥイーン開始
		tween.enabled	=true;
		// Restarts from 'from' even if the tween was mid-play, such as a popup reopened before its
		// earlier animation finished.
		tween.ResetToBeginning();


		//callBackがnullでなければコールバックを登録
		if(_callback != null)
		{
			Action cb = _callback;
			// The captured cb is cleared before it is invoked, so the callback runs at most once
			// even if the finished event fires again.
			tween.SetOnFinished(() => { if(cb != null){ Action c = cb; cb = null; c(); } });
		}

	}

	static void tweenEnd()
	{
		if(callBack != null)
		{
			callBack();
			callBack = null;
		}
	}

	public static void playButtonAnimation( bool isPress,GameObject target ,UIButtonAnimationType type)
	{
		if(target == null)
			return;

		TweenScale tween = target.GetComponent<TweenScale>();
		if(tween == null)
		{
			target.AddComponent<TweenScale>();
			tween = target.GetComponent<TweenScale>();
		}

		// 適用するアニメタイプから参照するアニメーション用クラス作成
		ButtonAnimationData animeData = null;
		TweenScale sampleTween = null;
		// An unregistered type and a missing press or release template are logged separately, and
		// neither starts a tween.
		if(buttonAnimeDic.TryGetValue(type,out animeData))
		{
			if(isPress)
			{
				sampleTween = animeData.pressAnimation;
			}
			else
			{
				sampleTween = animeData.releaseAnimation;
			}
		}
		else
		{
			Debug.Log("アニメーションが登録されてません dicにない");
			return;
		}
		if(sampleTween == null)
		{
			Debug.Log("アニメーションが登録されてません");
			return;
		}

		// data適用
		tween.style				=sampleTween.style;
		tween.from				=sampleTween.from;
		tween.to				=sampleTween.to;
		tween.animationCurve	=sampleTween.animationCurve;
		tween.duration			=sampleTween.duration;
		tween.delay				=sampleTween.delay;
		
		// トゥイーン開始
		tween.enabled	=true;
		tween.ResetToBeginning();
	}
}
