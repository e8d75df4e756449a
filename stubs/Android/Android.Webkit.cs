// Stand-in for the Android platform: Android.Webkit (a WebView records the address it loads and tells its clients; nothing is rendered).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        readonly List<string> history = new List<string>();
        WebViewClient client;

        public WebView(Context context) : base(context) { }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => history.Count > 0 ? history[history.Count - 1] : null;

        public static void EnableSlowWholeDocumentDraw() { }

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        /// <summary>
        /// The client is ignored here, so OnProgressChanged and the other chrome callbacks are
        /// never called, unlike Android.
        /// </summary>
        public void SetWebChromeClient(WebChromeClient client) { }

        /// <summary>
        /// Unlike the platform WebView, which fetches and renders the page and calls the client
        /// back later on the UI thread, nothing is fetched here, and the start and finish callbacks
        /// run synchronously inside this call with a null favicon.
        /// </summary>
        public void LoadUrl(string url)
        {
            if (client != null && client.ShouldOverrideUrlLoading(this, url)) return;
            history.Add(url);
            client?.OnPageStarted(this, url, null);
            client?.OnPageFinished(this, url);
        }

        public void StopLoading() { }

        public void Draw(Canvas canvas) { }

        public bool CanGoBack() => history.Count > 1;

        public void GoBack() { if (CanGoBack()) history.RemoveAt(history.Count - 1); }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android)";

        public void SetSupportZoom(bool support) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual void OnLoadResource(WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }

        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }

        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public abstract class FileChooserParams : Java.Lang.Object
        {
        }
    }

    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class GeolocationPermissions : Java.Lang.Object
    {
        public interface ICallback : IJavaObject
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// Only these extensions are known here, and any other gives null; the platform map knows
        /// many more.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "pdf", "application/pdf" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "png", "image/png" }, { "gif", "image/gif" },
            { "txt", "text/plain" }, { "html", "text/html" }, { "doc", "application/msword" }, { "xls", "application/vnd.ms-excel" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" }, { "mp4", "video/mp4" }, { "3gp", "video/3gpp" },
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension) => extension != null && types.TryGetValue(extension, out var t) ? t : null;
    }
}
