// Stand-in for Unity's WWW and UnityWebRequest: a real GET through HttpClient (file:// reads the file);
// a failure gives `error`. Also the AOT attribute the SDK wrapper marks its callbacks with, and the
// Unity.Jobs namespace that one script names in a using.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        internal static Task<byte[]> Get(string url)
        {
            if (url.StartsWith("file://")) return Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
            return client.GetByteArrayAsync(url);
        }

        internal static string Error(Task<byte[]> task)
        {
            if (!task.IsFaulted) return null;
            Exception e = task.Exception.GetBaseException();
            return e.Message;
        }
    }

    public class WWW : CustomYieldInstruction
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
