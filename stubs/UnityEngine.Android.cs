// Stand-in for the phone's part (UnityEngine.AndroidJavaClass / AndroidJavaObject): an Intent keeps its action,
// type and extras, Uri.parse keeps its string, and the activity's startActivity prints the intent.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string _className;
		readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
		readonly List<string> _extras = new List<string>();

		public AndroidJavaObject(string className)
		{
			_className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "setAction":
				case "setType":
					_fields[methodName.Substring(3).ToLower()] = args[0];
					break;
				case "putExtra":
					_extras.Add(args[0] + "=" + args[1]);
					break;
			}
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			// Every void call, whatever its name, prints its first argument as an intent instead
			// of invoking the Java method.
			var intent = (AndroidJavaObject)args[0];
			EngineHost.Print("android: " + methodName + " action=" + intent.Field("action") + " type=" + intent.Field("type")
				+ " extras=" + string.Join(", ", intent._extras));
		}

		public T GetStatic<T>(string fieldName)
		{
			switch (fieldName)
			{
				case "ACTION_SEND":
					return (T)(object)"android.intent.action.SEND";
				case "EXTRA_TEXT":
					return (T)(object)"android.intent.extra.TEXT";
				case "EXTRA_STREAM":
					return (T)(object)"android.intent.extra.STREAM";
				default:
					// Other static fields give a new object named after the field, not the Java
					// value.
					return (T)(object)new AndroidJavaObject(fieldName);
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			var parsed = new AndroidJavaObject(_className);
			parsed._fields["string"] = args[0];
			return (T)(object)parsed;
		}

		object Field(string name)
		{
			object value;
			return _fields.TryGetValue(name, out value) ? value : null;
		}

		public override string ToString()
		{
			return (string)Field("string") ?? _className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
