/*
 * Shows the terms and conditions: the fragment inflates a layout holding a WebView and, once the
 * view exists, loads a bundled HTML page from the app's assets into it.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace VirtualRemote
{
	class TermsFragment : FragmentBase
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.TermsLayout, container, false);
        }

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			global::Android.Webkit.WebView webView = View.FindViewById<global::Android.Webkit.WebView>(Resource.Id.webView);
			webView.LoadUrl("file:///android_asset/director_terms_and_conditions.html");
		}
    }
}
