// Stand-in for Unity's WWW and UnityWebRequest: a real GET through HttpClient (file:// reads the file);
// a failure gives `error`. The setting WEB_HOSTS ("<host>=http://127.0.0.1:<port>[,...]", from the
// environment) sends the requests for a host to an address on this machine instead. Also the AOT attribute the SDK wrapper marks its callbacks with, and the
// Unity.Jobs namespace that one script names in a using.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        internal static int pending;

        internal static Task<byte[]> Get(string url)
        {
            Task<byte[]> task = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath))
                : client.GetByteArrayAsync(Redirect(url));
            Interlocked.Increment(ref pending);
            task.ContinueWith(t => Interlocked.Decrement(ref pending));
            return task;
        }

        static string Redirect(string url)
        {
            Uri uri = new Uri(url);
            foreach (string pair in (Environment.GetEnvironmentVariable("WEB_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                if (kv[0].Trim() == uri.Host) return kv[1].Trim().TrimEnd('/') + uri.PathAndQuery;
            }
            return url;
        }

        internal static string Error(Task<byte[]> task)
        {
            if (!task.IsFaulted) return null;
            return task.Exception.GetBaseException().Message;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<byte[]> task;
        public WWW(string url) { this.url = url; task = Http.Get(url); }
        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !task.IsCompleted; } }
        public string error { get { return isDone ? Http.Error(task) : null; } }
        public byte[] bytes { get { return isDone && error == null ? task.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>Nothing is decoded: a blank texture named after the url.</summary>
        public Texture2D texture { get { return new Texture2D { name = url }; } }
        /// <summary>Nothing native is held here: nothing to release.</summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequest
    {
        readonly string url;
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public AsyncOperation Send()
        {
            AsyncOperation op = new AsyncOperation();
            Http.Get(url).ContinueWith(t =>
            {
                error = Http.Error(t);
                isNetworkError = error != null;
                if (error == null) downloadHandler.data = t.Result;
                op.isDone = true;
            });
            return op;
        }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

namespace Unity.Jobs { }
