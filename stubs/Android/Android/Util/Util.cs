// Stands in for Android.Util's ComplexUnitType and IAttributeSet (a layout element's attributes).
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceURI, string name);
    }
}
