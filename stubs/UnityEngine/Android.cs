// Stand-in for the Unity engine: the Android Java bridge (calls do nothing and return default values).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Every call here does nothing and returns the default value, where Unity calls the Java
	/// method through JNI.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
		public void Set<FieldType>(string fieldName, FieldType val) { }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { }
		public void Dispose() { }
	}

	public static class AndroidJNI
	{
		public static System.IntPtr AttachCurrentThread() { return System.IntPtr.Zero; }
		public static int DetachCurrentThread() { return 0; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
