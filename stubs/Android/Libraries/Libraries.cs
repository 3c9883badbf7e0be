// Stand-in-only: resets the Android-only libraries' stand-ins (AndHUD, scanner camera, store, App Center)
// between runs; Host.Reset calls it.
namespace AndroidStandIn
{
    public static class Libraries
    {
        /// <summary>Clears what the Android-only libraries' stand-ins hold: HUD, camera, store, App Center record.</summary>
        public static void ResetLibraries()
        {
            Hud.Reset();
            Camera.Code = null;
            Store.Reset();
            AppCenterRecord.Reset();
        }
    }
}
