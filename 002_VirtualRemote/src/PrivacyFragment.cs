/*
 * Shows the privacy policy bundled in the app's assets in a WebView. The page is loaded in
 * OnViewCreated, because the WebView is found through the fragment's View.
 */
using Android.OS;
using Android.Views;

namespace VirtualRemote
{
    class PrivacyFragment : FragmentBase
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_privacy, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var web = View.FindViewById<Android.Webkit.WebView>(Resource.Id.webView);
            web.LoadUrl("file:///android_asset/director_privacy_policy.html");
        }
    }
}
