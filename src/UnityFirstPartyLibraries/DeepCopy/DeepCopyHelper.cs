/*
 * Deep-copies by binary-serializing the object to memory and reading it back. Serialization fails
 * unless every reachable object is serializable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace NORVIRIX{
    public static class DeepCopyHelper { 
		public static T DeepCopy<T>(T target) {
			T result;
			var binaryFormatter = new BinaryFormatter();
			var memoryStream = new MemoryStream();
			try {
				binaryFormatter.Serialize(memoryStream, target);
				// Rewinds the stream so deserialization reads from the start.
				memoryStream.Position = 0;
				result = (T)binaryFormatter.Deserialize(memoryStream);
			}
			finally {
				memoryStream.Close();
			}
			return result;
		}
    }
}
