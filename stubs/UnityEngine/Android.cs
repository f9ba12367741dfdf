// Stand-in for the Unity engine's Android bridge: a pretend phone with the game installed. It
// answers the Java calls the game makes and throws AndroidJavaException for anything else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>What the pretend phone holds, and the activities started on it.</summary>
    public static class AndroidPhone
    {
        public const string PackageName = "com.example.game";
        public const string Label = "Example Game";
        public static readonly List<string> StartedIntents = new List<string>();
        internal static readonly AndroidJavaObject activity = new AndroidJavaObject("android.app.Activity", true);

        internal static readonly Dictionary<string, object> statics = new Dictionary<string, object>
        {
            ["com.unity3d.player.UnityPlayer.currentActivity"] = activity,
            ["android.content.pm.PackageManager.GET_ACTIVITIES"] = 1,
            ["android.content.Intent.ACTION_SEND"] = "android.intent.action.SEND",
            ["android.content.Intent.EXTRA_TITLE"] = "android.intent.extra.TITLE",
            ["android.content.Intent.EXTRA_SUBJECT"] = "android.intent.extra.SUBJECT",
            ["android.content.Intent.EXTRA_TEXT"] = "android.intent.extra.TEXT",
        };

        /// <summary>
        /// Only the methods named in these cases answer in this stub, and any other throws
        /// NoSuchMethodError, while on a device Unity reaches every public Java method of the
        /// object.
        /// </summary>
        internal static object Invoke(AndroidJavaObject self, string method, object[] args)
        {
            switch (self.className + "." + method)
            {
                case "android.app.Activity.getPackageName":
                    return PackageName;
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager", true);
                case "android.app.Activity.startActivity":
                    var intent = args[0].ToString();
                    StartedIntents.Add(intent);
                    Driver.Print("startActivity " + intent);
                    return null;
                case "android.content.pm.PackageManager.getPackageInfo":
                    if ((string)args[0] != PackageName)
                        throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
                    var info = new AndroidJavaObject("android.content.pm.PackageInfo", true);
                    info.fields["applicationInfo"] = new AndroidJavaObject("android.content.pm.ApplicationInfo", true);
                    return info;
                case "android.content.pm.PackageManager.getApplicationLabel":
                    return new AndroidJavaObject("java.lang.String", true) { value = Label };
                case "java.lang.String.toString":
                    return self.value;
                case "android.content.Intent.setAction":
                case "android.content.Intent.setType":
                    self.fields[method] = args[0];
                    return self;
                case "android.content.Intent.putExtra":
                    self.extras.Add(args[0] + "=" + args[1]);
                    return self;
                case "android.content.Intent.toString":
                    return self.ToString();
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + self.className + "." + method);
        }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        internal readonly List<string> extras = new List<string>();
        internal string value;

        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            if (className != "android.content.Intent")
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        internal AndroidJavaObject(string className, bool known) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) => (T)AndroidPhone.Invoke(this, methodName, args);

        public void Call(string methodName, params object[] args) => AndroidPhone.Invoke(this, methodName, args);

        public T Get<T>(string fieldName) => fields.TryGetValue(fieldName, out var v) ? (T)v
            : throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);

        public T GetStatic<T>(string fieldName) => AndroidPhone.statics.TryGetValue(className + "." + fieldName, out var v) ? (T)v
            : throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);

        public override string ToString() => className != "android.content.Intent" ? className
            : $"Intent {{ act={fields.GetValueOrDefault("setAction")} typ={fields.GetValueOrDefault("setType")} extras: {string.Join(", ", extras)} }}";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// This stub finds a class only if its static table holds a field of it, unlike Unity,
        /// which finds any class loaded on the device.
        /// </summary>
        public AndroidJavaClass(string className) : base(className, true)
        {
            if (!AndroidPhone.statics.Keys.Any(k => k.StartsWith(className + ".")))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
