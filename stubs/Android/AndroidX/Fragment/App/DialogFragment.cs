// Stands in for AndroidX.Fragment.App.DialogFragment: a fragment shown in a Dialog.
using Android.App;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>The Dialog exists before OnCreateView; Dismiss closes it and pops its back-stack entry.</summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void Dismiss()
        {
            if (Manager == null)
            {
                return;
            }
            Dialog?.Dismiss();
            if (BackStackEntry != null)
            {
                Manager.PopBackStack(BackStackEntry);
            }
            else
            {
                Manager.BeginTransaction().Remove(this).Commit();
            }
        }

        internal override ViewGroup ContentParent(ViewGroup container)
        {
            Dialog = new Dialog(Activity) { Owner = this };
            return null;
        }

        internal override void ShowView(View view, ViewGroup container) => Dialog.SetContentView(view);

        internal override void Shown() => Dialog.Show();

        internal override void Destroy()
        {
            Dialog?.Dismiss();
            base.Destroy();
        }
    }
}
