/*
 * Builds the pager pages for a remote-control session, chosen by Usage in the constructor.
 * JustTheFirstPage gives one page and FullRemoteControlHeadless gives four. FullRemoteControl
 * gives five, adding a minigames page in its quiz-player-plugins mode.
 */
using System.Collections.Generic;

using AndroidX.ViewPager.Widget;

using Android.Runtime;
using Android.Content;
using Android.Database;
using Android.Views;

using Java.Lang;
using AndroidX.Fragment.App;

namespace VirtualRemote
{
  public class RemoteControlPageAdapter : AndroidX.Fragment.App.FragmentPagerAdapter
  {
    public enum Usage
    {
      FullRemoteControl,
      FullRemoteControlHeadless,
      JustTheFirstPage // Used for WiFi Connections
    }

    private Context _context;
    private Usage _usage;
    /// <summary>
    /// Fragments are created once, so GetItem returns the same instance for a position on every
    /// call and Count matches the list.
    /// </summary>
    private List<Fragment> _fragments;


    public RemoteControlPageAdapter(FragmentManager fm, Context context, Usage usage) : base(fm)
    {
      _context = context;
      _usage = usage;
      _fragments = new List<Fragment>();

      switch (_usage)
      {
        case Usage.JustTheFirstPage:
          _fragments.Add(new RemoteControlFragment());
          break;

        case Usage.FullRemoteControlHeadless:
          _fragments.Add(new RemoteControlFragment());
          _fragments.Add(new QuestionsFragment());
          _fragments.Add(new PlayersFragment());
          _fragments.Add(new SoundPadFragment());
          break;

        case Usage.FullRemoteControl:
          _fragments.Add(new RemoteControlFragment());
          _fragments.Add(new QuestionsFragment());
          _fragments.Add(new PlayersFragment());
          _fragments.Add(new MinigamesFragment(MinigamesFragment.Usage.QuizPlayerPlugins));
          _fragments.Add(new SoundPadFragment());
          break;
      }
    }


    public override int Count => _fragments.Count;

    public override Fragment GetItem(int position)
    {
      // A position outside the list throws from the List indexer.
      return _fragments[position];
    }
  }
}
