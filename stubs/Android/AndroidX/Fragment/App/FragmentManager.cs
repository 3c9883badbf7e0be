// Stands in for AndroidX.Fragment.App.FragmentManager and FragmentTransaction.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>Transactions run on the main looper after Commit; the back stack undoes them.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        private readonly List<Fragment> _added = new List<Fragment>();
        internal readonly List<FragmentTransaction> BackStack = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        public int BackStackEntryCount => BackStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack() => Looper.MainLooper.Post(() => Pop(BackStack.LastOrDefault()), 0);

        /// <summary>Pops up to and including that entry.</summary>
        internal void PopBackStack(FragmentTransaction entry) => Looper.MainLooper.Post(() => Pop(entry), 0);

        private void Pop(FragmentTransaction entry)
        {
            while (BackStack.Contains(entry))
            {
                FragmentTransaction last = BackStack[BackStack.Count - 1];
                BackStack.Remove(last);
                last.Undo();
            }
        }

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            ViewGroup container = null;
            if (containerId != 0)
            {
                container = _activity.FindViewById<ViewGroup>(containerId)
                    ?? throw new InvalidOperationException($"No view found for id 0x{containerId:x} for fragment {fragment.GetType().Name}");
            }
            fragment.Manager = this;
            fragment.Activity = _activity;
            fragment.Tag = tag;
            fragment.ContainerId = containerId;
            _added.Add(fragment);
            fragment.Create(container);
        }

        internal bool Remove(Fragment fragment)
        {
            if (!_added.Remove(fragment))
            {
                return false;
            }
            fragment.Destroy();
            return true;
        }

        internal List<Fragment> InContainer(int containerId) => _added.Where(f => f.ContainerId == containerId).ToList();

        /// <summary>
        /// Each fragment gets a fresh Bundle that is thrown away afterwards, whereas Android keeps
        /// this state to re-create the fragments.
        /// </summary>
        internal void SaveState() => _added.ForEach(f => f.OnSaveInstanceState(new Bundle()));

        internal void DestroyAll()
        {
            BackStack.Clear();
            for (int i = _added.Count - 1; i >= 0; i--)
            {
                Remove(_added[i]);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _ops = new List<Action>();
        private readonly List<Action> _undo = new List<Action>();
        private bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(() => DoAdd(fragment, containerViewId, tag));

        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(() =>
        {
            _manager.InContainer(containerViewId).ForEach(DoRemove);
            DoAdd(fragment, containerViewId, tag);
        });

        public FragmentTransaction Remove(Fragment fragment) => Op(() => DoRemove(fragment));

        /// <summary>
        /// The name is ignored in this stub; Android keeps it so that the entry can be popped by
        /// name.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name)
        {
            _addToBackStack = true;
            return this;
        }

        private FragmentTransaction Op(Action op)
        {
            _ops.Add(op);
            return this;
        }

        public int Commit()
        {
            Looper.MainLooper.Post(Execute, 0);
            return _addToBackStack ? _manager.BackStack.Count : -1;
        }

        internal void Execute()
        {
            _ops.ForEach(op => op());
            if (_addToBackStack)
            {
                _manager.BackStack.Add(this);
            }
        }

        internal void Undo() => _undo.ForEach(op => op());

        private void DoAdd(Fragment fragment, int containerId, string tag)
        {
            _manager.Add(fragment, containerId, tag);
            fragment.BackStackEntry = _addToBackStack ? this : null;
            _undo.Insert(0, () => _manager.Remove(fragment));
        }

        private void DoRemove(Fragment fragment)
        {
            int containerId = fragment.ContainerId;
            string tag = fragment.Tag;
            if (_manager.Remove(fragment))
            {
                _undo.Insert(0, () => _manager.Add(fragment, containerId, tag));
            }
        }
    }
}
