/*
 * Supplies a fixed two-tab pager for the quiz center. Position 0 is a quiz list fragment and
 * position 1 is a minigames fragment in its quiz-center-plugins mode. Tab titles are read from
 * string resources through the given context.
 */
using System;

using AndroidX.ViewPager.Widget;

using Android.Runtime;
using Android.Content;
using Android.Database;
using Android.Views;
using AndroidX.Fragment.App;

using Java.Lang;

namespace VirtualRemote
{
  public class QuizCenterPageAdapter : AndroidX.Fragment.App.FragmentPagerAdapter
  {
    private Context _context;
    /// <summary>
    /// Both fragments are created together with the adapter, so GetItem returns the same instances
    /// on every call.
    /// </summary>
    private QuizCenterQuizListFragment _listOfQuizzes = new QuizCenterQuizListFragment();
    private MinigamesFragment _standaloneMinigames = new MinigamesFragment(MinigamesFragment.Usage.QuizCenterPlugins);

    public QuizCenterPageAdapter(FragmentManager fm, Context context) : base(fm)
    {
      _context = context;
    }


    public override int Count => 2;


    public override Fragment GetItem(int position)
    {
      switch (position)
      {
        case 0:
          return _listOfQuizzes;
        case 1:
          return _standaloneMinigames;
        default:
          throw new ArgumentException();
      }
    }

    /// <summary>
    /// Titles are wrapped in Java.Lang.String to give the pager an ICharSequence; any position
    /// other than 0 or 1 throws, matching Count.
    /// </summary>
    public override ICharSequence GetPageTitleFormatted(int position)
    {
      switch (position)
      {
        case 0:
          return new Java.Lang.String(_context.Resources.GetText(Resource.String.tab_listofquizzes));
        case 1:
          return new Java.Lang.String(_context.Resources.GetText(Resource.String.tab_minigames));
        default:
          throw new ArgumentException();
      }
    }
  }
}
