// Stand-in for Photon PUN's PhotonStream: the values one OnPhotonSerializeView writes or reads, in order.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	private readonly bool write;
	private readonly List<object> data = new List<object>();
	private int currentItem;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		if (incomingData != null)
		{
			data.AddRange(incomingData);
		}
	}

	public bool isWriting
	{
		get { return write; }
	}

	public void SendNext(object obj)
	{
		if (!write)
		{
			Debug.LogError("PhotonStream: SendNext on a stream in read mode");
			return;
		}
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (write)
		{
			Debug.LogError("PhotonStream: ReceiveNext on a stream in write mode");
			return null;
		}
		object obj = data[currentItem];
		currentItem++;
		return obj;
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}
}
