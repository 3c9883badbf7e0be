namespace CYTEVIO.DataTypes
{
    /// <summary>
    /// The look a quiz gives the devices that join it; no member is read yet.
    /// </summary>
    public class DeviceBranding
    {
    }
}
