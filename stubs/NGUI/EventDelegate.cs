// Stand-in for the NGUI asset's EventDelegate: a call kept in a list (a button's onClick, a tween's
// onFinished), either a delegate or a target MonoBehaviour and the name of its method with parameters.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// 呼ぶメソッドの引数ひとつ分
	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public System.Type expectedType = typeof(void);
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mParameters = null; mCallback = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mParameters = null; mCallback = null; }
	}

	// target と methodName が決まると、メソッドの引数の数だけ用意される
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod();
				ParameterInfo[] infos = m != null ? m.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[infos.Length];
				for (int i = 0; i < infos.Length; i++)
				{
					mParameters[i] = new Parameter();
					mParameters[i].expectedType = infos[i].ParameterType;
				}
			}
			return mParameters;
		}
	}

	MethodInfo FindMethod()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		return mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		MethodInfo m = FindMethod();
		if (m == null) return false;
		Parameter[] ps = parameters;
		object[] args = new object[ps.Length];
		// Each argument is the Parameter's obj itself. NGUI's Parameter can also pass a named
		// field or property of obj, which this stub cannot do.
		for (int i = 0; i < ps.Length; i++) args[i] = ps[i].obj;
		try
		{
			m.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	/// <summary>
	/// Unlike NGUI, this stub has no one-shot delegates, so nothing is removed from the list after
	/// it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// 実行中にリストが差し替えられても、残りの分を数え直して続ける
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].mCallback == callback) return list[i];
		}
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}
