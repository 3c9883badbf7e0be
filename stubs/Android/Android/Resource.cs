// Stands in for Android.Resource: the framework's own resources the app uses.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Layout
        {
            /// <summary>A row that is one checkable text view.</summary>
            public const int SimpleListItemChecked = 0x01090010;
        }
    }
}
