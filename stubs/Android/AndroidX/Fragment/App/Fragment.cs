// Stands in for AndroidX.Fragment.App.Fragment.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>Created with its view in its container when its manager adds it; destroyed when removed or with its
    /// activity.</summary>
    public class Fragment : Java.Lang.Object
    {
        internal FragmentManager Manager;
        internal string Tag;
        internal int ContainerId;
        /// <summary>The back-stack transaction that added it, if any.</summary>
        internal FragmentTransaction BackStackEntry;

        public FragmentActivity Activity { get; internal set; }

        public View View { get; private set; }

        public Bundle Arguments { get; set; }

        public Fragment TargetFragment { get; private set; }

        public Resources Resources => Activity?.Resources ?? throw new InvalidOperationException($"Fragment {GetType().Name} not attached to a context.");

        public void SetTargetFragment(Fragment fragment, int requestCode) => TargetFragment = fragment;

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetText(int resId) => Resources.GetText(resId);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void SetMenuVisibility(bool menuVisible)
        {
        }

        internal void Create(ViewGroup container)
        {
            OnCreate(null);
            View = OnCreateView(LayoutInflater.From(Activity), ContentParent(container), null);
            if (View != null)
            {
                ShowView(View, container);
                OnViewCreated(View, null);
            }
            Shown();
        }

        /// <summary>The container OnCreateView gets: a dialog fragment's view has none.</summary>
        internal virtual ViewGroup ContentParent(ViewGroup container) => container;

        internal virtual void ShowView(View view, ViewGroup container) => container?.AddView(view);

        internal virtual void Shown()
        {
        }

        /// <summary>Its view goes first, then OnDestroy, then it is detached from its activity.</summary>
        internal virtual void Destroy()
        {
            View?.ParentGroup?.RemoveView(View);
            View = null;
            OnDestroy();
            Activity = null;
            Manager = null;
        }
    }
}
