// Stand-in for Mono.Android (Android.Content, Android.Content.PM, Android.Content.Res):
// contexts, intents, broadcasts (sent to every receiver registered for the action, on the main
// thread, until it is unregistered), the app's external files folders and its packaged Assets/
// folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers =
            new List<(BroadcastReceiver, IntentFilter, Context)>();

        // The app's packaged Assets/ folder, beside the app's assembly.
        public virtual AssetManager Assets => new AssetManager(Path.Combine(Application.AppDirectory, "Assets"));

        // $NORRANEX_DEVICE_DIR/files/<type>
        public virtual Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(type == null ? StandIn.Storage.Folder("files") : StandIn.Storage.Folder("files", type));

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add((receiver, filter, this));
            return null;
        }

        // Ends every registration of the receiver on this context; Android throws when there is none.
        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
                if (receivers.RemoveAll(r => r.Receiver == receiver && r.Context == this) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
        }

        // The phone's log shows each broadcast the app sends.
        public virtual void SendBroadcast(Intent intent)
        {
            Console.WriteLine("broadcast: " + intent);
            Broadcast(intent);
        }

        // Every receiver registered for the intent's action hears it, on the main thread; returns
        // how many will.
        internal static int Broadcast(Intent intent)
        {
            List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> hits;
            lock (receivers)
                hits = receivers.Where(r => r.Filter.Matches(intent)).ToList();
            foreach (var hit in hits)
                StandIn.Looper.Post(() => hit.Receiver.OnReceive(hit.Context, intent));
            return hits.Count;
        }

        // Starts the activity the way Android does: after the caller's current work, on the main
        // thread.
        public virtual void StartActivity(Type type) => StandIn.Looper.Post(() => Activity.Launch(type, this as Activity));
    }

    public class Intent : Java.Lang.Object
    {
        readonly List<string> categories = new List<string>();
        Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public ICollection<string> Categories => categories;

        public Bundle Extras => extras;

        public override string ToString() =>
            Action + (extras == null ? "" : " " + string.Join(" ", extras.KeySet().Select(k => k + "=" + extras.Get(k))));

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public string GetStringExtra(string name) => extras?.GetString(name);

        public bool GetBooleanExtra(string name, bool defaultValue) =>
            extras != null && extras.TryGet(name, out var v) && v is bool b ? b : defaultValue;

        Intent Put(string name, object value)
        {
            (extras ??= new Bundle()).Put(name, value);
            return this;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        readonly List<string> categories = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public void AddAction(string action) => actions.Add(action);

        public void AddCategory(string category) => categories.Add(category);

        // Android's rule: the action is one of the filter's, and each of the intent's categories
        // is one of the filter's.
        internal bool Matches(Intent intent) =>
            intent.Action != null && actions.Contains(intent.Action) && intent.Categories.All(categories.Contains);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public bool Exported { get; set; }

        public string Name { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        readonly string root;

        internal AssetManager(string root)
        {
            this.root = root;
        }

        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = Path.Combine(root, fileName);
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
        }
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Java.IO.FileDescriptor fileDescriptor, long startOffset, long length)
        {
            FileDescriptor = fileDescriptor;
            StartOffset = startOffset;
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public long StartOffset { get; }

        public long Length { get; }

        // Nothing is held open here: the descriptor is the file's path.
        public void Close()
        {
        }
    }
}
