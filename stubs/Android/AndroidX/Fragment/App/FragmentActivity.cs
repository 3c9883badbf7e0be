// Stands in for AndroidX.Fragment.App.FragmentActivity: an activity with a support fragment manager.
using Android.OS;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Each fragment writes into a new Bundle that is then dropped, so nothing is restored
            // later, unlike Android.
            SupportFragmentManager.SaveState();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DestroyAll();
            base.OnDestroy();
        }
    }
}
