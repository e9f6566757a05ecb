// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (GET only): answered on a later frame from the
// same local folder as WWW (WWW_ROOT), with the same failures.
using System;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : WebFolder.Text(data); }
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public string url { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            EngineHost.Post(() =>
            {
                WebFolder.Fetch(url, out byte[] data, out string failure, out int status);
                downloadHandler.data = data;
                error = failure;
                responseCode = status;
                isDone = true;
                operation.Finish();
            });
            return operation;
        }

        public void Dispose()
        {
        }
    }
}
