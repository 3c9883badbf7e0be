// Stands in for ZXing.Net.Mobile's scanner (namespace ZXing.Mobile). The real one opens the camera
// until it reads a code; this one reads what is in front of the stand-in camera, AndroidStandIn.Camera.Code,
// as a QR code. Nothing there (or a format not asked for) is the user cancelling: the result is null.
// ZXing.Result and ZXing.BarcodeFormat are the real ZXing.Net package's.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        public static void Initialize(Application app)
        {
        }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            string code = AndroidStandIn.Camera.Code;
            if (code == null || !options.PossibleFormats.Contains(BarcodeFormat.QR_CODE))
            {
                return Task.FromResult<Result>(null);
            }
            return Task.FromResult(new Result(code, System.Text.Encoding.UTF8.GetBytes(code), new ResultPoint[0], BarcodeFormat.QR_CODE));
        }
    }
}

namespace AndroidStandIn
{
    public static class Camera
    {
        /// <summary>The QR code in front of the camera; null when there is none.</summary>
        public static string Code { get; set; }
    }
}
