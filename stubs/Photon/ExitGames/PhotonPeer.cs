// Stand-in for Photon's ExitGames.Client.Photon.PhotonPeer: the register of custom types and their converters.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public delegate byte[] SerializeMethod(object customObject);
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	public class PhotonPeer
	{
		internal class CustomType
		{
			public Type type;
			public byte code;
			public SerializeMethod serialize;
			public DeserializeMethod deserialize;
		}

		internal static readonly Dictionary<Type, CustomType> TypeDict = new Dictionary<Type, CustomType>();
		internal static readonly Dictionary<byte, CustomType> CodeDict = new Dictionary<byte, CustomType>();

		/// <summary>型を登録する。型かコードが登録済みなら false。</summary>
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			if (TypeDict.ContainsKey(customType) || CodeDict.ContainsKey(code))
			{
				return false;
			}
			CustomType ct = new CustomType { type = customType, code = code, serialize = serializeMethod, deserialize = constructor };
			TypeDict.Add(customType, ct);
			CodeDict.Add(code, ct);
			return true;
		}
	}
}
