// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass):
// keeps the calls made on it, knows the few Android constants and methods sharing uses, and
// startActivity prints what is shared.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made, e.g. "android.content.Intent.putExtra(android.intent.extra.TEXT, hello)".</summary>
        public static List<string> calls = new List<string>();

        static readonly Dictionary<string, string> constants = new Dictionary<string, string>
        {
            { "ACTION_SEND", "android.intent.action.SEND" },
            { "EXTRA_TEXT", "android.intent.extra.TEXT" },
            { "EXTRA_STREAM", "android.intent.extra.STREAM" },
        };

        readonly string className;
        string uri;                                                          // an android.net.Uri's string
        readonly Dictionary<string, object> extras = new Dictionary<string, object>(); // an Intent's extras

        /// <summary>
        /// The constructor arguments are ignored in this stub, whereas Unity passes them to the
        /// Java constructor it calls.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            // Only these four method names do anything in this stub; any other call is only
            // recorded and returns default, unlike Unity, which invokes the named Java method.
            switch (methodName)
            {
                case "setAction": extras["action"] = args[0]; return (T)(object)this;
                case "setType": extras["type"] = args[0]; return (T)(object)this;
                case "putExtra": extras[(string)args[0]] = args[1]; return (T)(object)this;
                case "startActivity": Share((AndroidJavaObject)args[0]); break;
            }
            return default;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            switch (methodName)
            {
                case "parse": return (T)(object)new AndroidJavaObject("android.net.Uri") { uri = (string)args[0] };
                case "createChooser":
                    var chooser = new AndroidJavaObject("android.content.Intent");
                    chooser.extras["android.intent.extra.INTENT"] = args[0];
                    chooser.extras["android.intent.extra.TITLE"] = args[1];
                    return (T)(object)chooser;
            }
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            return (T)(object)constants[fieldName];
        }

        public override string ToString() => uri ?? className;

        /// <summary>Host hook: forgets the calls.</summary>
        public static void ResetStandIn() { calls.Clear(); }

        void Record(string methodName, object[] args)
        {
            calls.Add(className + "." + methodName + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")");
        }

        static void Share(AndroidJavaObject intent)
        {
            if (intent.extras.TryGetValue("android.intent.extra.INTENT", out object inner)) intent = (AndroidJavaObject)inner;
            intent.extras.TryGetValue(constants["EXTRA_TEXT"], out object text);
            intent.extras.TryGetValue(constants["EXTRA_STREAM"], out object stream);
            string path = stream?.ToString();
            if (path != null && path.StartsWith("file://")) path = path.Substring("file://".Length);
            Host.Print("[share] \"" + text + "\" with image " + path);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
