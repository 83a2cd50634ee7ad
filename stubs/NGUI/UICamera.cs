// Stand-in for the NGUI asset's UICamera: the camera that turns touches into UI events sent to
// objects (OnPress, OnClick). Widgets have no shapes here, so a touch on the screen reaches the
// fallThrough object; a tap on a given object is made by SimulateClick (the player's click command).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();

	// どのオブジェクトにも当たらなかったイベントの送り先
	public static GameObject fallThrough;
	// イベントを処理しているカメラ
	public static Camera currentCamera;

	// 最初の有効な UICamera がイベントを処理する
	static UICamera eventHandler
	{
		get
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null && list[i].enabled && list[i].gameObject.activeInHierarchy) return list[i];
			}
			return null;
		}
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera handler = eventHandler;
			return handler != null ? handler.GetComponent<Camera>() : null;
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Update()
	{
		if (eventHandler != this) return;
		if (Input.GetMouseButtonDown(0))
		{
			currentCamera = GetComponent<Camera>();
			if (fallThrough != null) fallThrough.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetMouseButtonUp(0))
		{
			currentCamera = GetComponent<Camera>();
			if (fallThrough != null) fallThrough.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (fallThrough != null) fallThrough.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	// go をタップする: OnPress(true), OnPress(false), OnClick を送る（UIButton はこれで onClick を実行する）。
	// 無効な UIButton の付いたオブジェクトにはタッチが届かない。届いたら true
	public static bool SimulateClick(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		foreach (UIButton b in go.GetComponents<UIButton>())
		{
			if (!b.takesTouch) return false;
		}
		currentCamera = mainCamera;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
