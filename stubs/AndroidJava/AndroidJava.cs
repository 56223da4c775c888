// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass): no Java VM.
// Every call or field read gives a harmless result: an empty AndroidJavaObject when one is asked for,
// otherwise the type's default (0, false, null).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject() { }
		internal static T Nothing<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default; }
		public T Call<T>(string methodName, params object[] args) { return Nothing<T>(); }
		public T Get<T>(string fieldName) { return Nothing<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) { return Nothing<T>(); }
	}
}
