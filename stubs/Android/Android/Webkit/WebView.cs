// Stands in for Android.Webkit.WebView: loads file:///android_asset/ pages from the app's Assets.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : View
    {
        private const string AssetPrefix = "file:///android_asset/";
        private string _text;

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override string ScreenText => _text;

        public void LoadUrl(string url)
        {
            string path = url.StartsWith(AssetPrefix, StringComparison.Ordinal)
                ? Path.Combine(AppContext.BaseDirectory, "Assets", url.Substring(AssetPrefix.Length))
                : null;
            // Any URL outside the app's assets is treated as unavailable here, where Android would
            // load it.
            if (path == null || !File.Exists(path))
            {
                _text = "Webpage not available: " + url;
                return;
            }
            string html = Regex.Replace(File.ReadAllText(path), "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            _text = Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")), "\\s+", " ").Trim();
        }
    }
}
