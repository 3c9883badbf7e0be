// Stands in for Android.Database, Android.Views.Animations and Java.Util: imported, their types unused.
namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator
    {
    }
}

namespace Java.Util
{
    public interface IEventListener
    {
    }
}
