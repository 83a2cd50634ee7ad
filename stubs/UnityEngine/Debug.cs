// Stand-in for Unity's Debug (one line each to standard output) and UnityException.
// The game's own global Debug class hides this one for the game, as meant. isDebugBuild: a
// release player, or a development build when the environment variable DEVELOPMENT_BUILD is 1.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("DEVELOPMENT_BUILD") == "1"; } }
		public static void Log(object message) { Console.WriteLine(Line(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Line(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Line(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { PlayerLoop.Print(exception); }
		public static void LogException(Exception exception, Object context) { PlayerLoop.Print(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
		static string Line(object message) { return (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " "); }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
