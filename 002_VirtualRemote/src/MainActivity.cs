/*
 * Launcher activity hosting the app shell. It builds a toolbar with a navigation drawer, swaps
 * tagged screen fragments into main_content by menu choice, starts AppCenter analytics and crash
 * reporting, and offers a store update when the build is not the latest. Each Show method checks
 * its tag, so reselecting the current screen does nothing. Devices below Lollipop get a separate
 * layout and none of this setup.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using System;
using Google.Android.Material.Navigation;
using Android.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using VirtualRemote.Helpers;
using AndroidX.Fragment.App;
using AndroidX.DrawerLayout.Widget;
using System.Diagnostics;
using VirtualRemote.Dialogs;

namespace VirtualRemote
{
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : ActivityBase
    {
        /// <summary>
        /// Tags identifying which screen occupies main_content; the Show methods and OnBackPressed
        /// look fragments up by them.
        /// </summary>
        private const string RemoteControlTag = "REMOTECONTROL";
        private const string PrivacyTag = "PRIVACY";
        private const string TermsTag = "TERMS";
        private const string SettingsTag = "SETTINGS";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Below API 21 only activity_main_old is shown, skipping toolbar, drawer, fragment,
            // AppCenter and version-check setup.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                SetContentView(Resource.Layout.activity_main_old);
                return;
            }

            SetContentView(Resource.Layout.activity_main);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.NavigationItemSelected += NavigationView_NavigationItemSelected;

            var drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // The toggle ties the drawer to the toolbar's home button, and SyncState sets its icon
            // to match the drawer's current open or closed state.
            var drawerToggle = new ActionBarDrawerToggle(
                    this, drawer, toolbar, Resource.String.open_drawer, Resource.String.close_drawer);
            drawer.AddDrawerListener(drawerToggle);
            drawerToggle.SyncState();

            // Only on a fresh start: after recreation the fragment manager restores the existing
            // fragment, and adding again would put a second remote fragment on top.
            if (savedInstanceState == null)
            {
                var trx = SupportFragmentManager.BeginTransaction();
                trx.Add(Resource.Id.main_content, new RemoteControlListFragment(), RemoteControlTag);
                trx.Commit();
            }

            // The version check is not awaited, so OnCreate returns before it finishes.
            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));
            CheckLatestVersion();
        }

        /// <summary>
        /// Maps the tapped drawer item to its screen, then closes the drawer; an unknown item id
        /// only closes it.
        /// </summary>
        private void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            try
            {
                if (e.MenuItem.ItemId == Resource.Id.nav_remote)
                {
                    ShowRemote();
                }
                else if (e.MenuItem.ItemId == Resource.Id.nav_settings)
                {
                    ShowSettings();
                }
                else if (e.MenuItem.ItemId == Resource.Id.nav_privacy)
                {
                    ShowPrivacyStatement();
                }
                else if (e.MenuItem.ItemId == Resource.Id.nav_terms)
                {
                    ShowTermsAndConditions();
                }

                var drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                drawer.CloseDrawers();
            }
            catch (Exception exc)
            {
                ReportException(exc);
            }
        }

        /// <summary>
        /// Asks the store whether this build is the latest; if not, shows a confirm dialog and
        /// opens the store listing only when the user accepts. Any exception from the check, the
        /// dialog or the store launch is swallowed and never reaches ReportException.
        /// </summary>
        private async void CheckLatestVersion()
        {
            try
            {
                var isLatest = await Plugin.LatestVersion.CrossLatestVersion.Current.IsUsingLatestVersion();
                if (!isLatest)
                {
                    var title = Resources.GetString(Resource.String.UpdateHeader);
                    var message = Resources.GetString(Resource.String.UpdateRequiredMessage);
                    var accept = Resources.GetString(Resource.String.Update);
                    var decline = Resources.GetString(Resource.String.Cancel);

                    var shouldUpdate = await AlertHelper.DisplayAlertAsync(this, title, message, accept, decline);
                    if (shouldUpdate)
                    {
                        await Plugin.LatestVersion.CrossLatestVersion.Current.OpenAppInStore();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replace puts the terms screen in place of whatever was in main_content; if a fragment
        /// tagged TermsTag already exists, the current instance is kept untouched.
        /// </summary>
        private void ShowTermsAndConditions()
        {
            var fm = SupportFragmentManager;

            var fragment = fm.FindFragmentByTag(TermsTag);
            if (fragment == null)
            {
                fm.BeginTransaction()
                    .Replace(Resource.Id.main_content, new TermsFragment(), TermsTag)
                    .Commit();

                HideKeyboard();
            }
        }

        private void ShowPrivacyStatement()
        {
            var fm = SupportFragmentManager;

            var fragment = fm.FindFragmentByTag(PrivacyTag);
            if (fragment == null)
            {
                fm.BeginTransaction()
                    .Replace(Resource.Id.main_content, new PrivacyFragment(), PrivacyTag)
                    .Commit();

                HideKeyboard();
            }
        }

        private void ShowSettings()
        {
            var fm = SupportFragmentManager;

            var fragment = fm.FindFragmentByTag(SettingsTag);
            if (fragment == null)
            {
                fm.BeginTransaction()
                    .Replace(Resource.Id.main_content, new PreferencesFragment(), SettingsTag)
                    .Commit();

                HideKeyboard();
            }
        }

        /// <summary>
        /// Same tag check and Replace as the other Show methods. Since none of these replacements
        /// go on the back stack, OnBackPressed comes here to leave any other screen.
        /// </summary>
        private void ShowRemote()
        {
            var fm = SupportFragmentManager;

            var fragment = fm.FindFragmentByTag(RemoteControlTag);
            if (fragment == null)
            {
                fm.BeginTransaction()
                    .Replace(Resource.Id.main_content, new RemoteControlListFragment(), RemoteControlTag)
                    .Commit();

                HideKeyboard();
            }
        }

        /// <summary>
        /// Hides the soft keyboard of the focused view so it does not stay open over the new
        /// screen; with no focused view there is nothing to hide.
        /// </summary>
        private void HideKeyboard()
        {
            var inputManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
            var currentFocus = CurrentFocus;
            if (currentFocus != null)
            {
                inputManager.HideSoftInputFromWindow(currentFocus.WindowToken, 0);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Removes the drawer handler added in OnCreate; the null check skips this when the loaded
        /// layout has no nav_view.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            if (navigationView != null)
            {
                navigationView.NavigationItemSelected -= NavigationView_NavigationItemSelected;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Back first pops any back-stack entry, such as the dialogs added with AddToBackStack.
        /// Otherwise it returns from another screen to the remote screen, and only the remote
        /// screen lets the activity close.
        /// </summary>
        public override void OnBackPressed()
        {
            if (this.SupportFragmentManager.BackStackEntryCount != 0)
            {
                //do not exit
                this.SupportFragmentManager.PopBackStack();
            }
            else
            {
                if (SupportFragmentManager.FindFragmentByTag(RemoteControlTag) == null)
                {
                    ShowRemote();
                }
                else
                {
                    base.OnBackPressed();
                }
            }
        }
    }
}
