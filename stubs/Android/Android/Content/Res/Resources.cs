// Stands in for Android.Content.Res.Resources: strings from the app's Resources/values/*.xml.
namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public string GetString(int id) => AndroidStandIn.Res.String(id);

        public string GetText(int id) => AndroidStandIn.Res.String(id);
    }
}
