/*
 * Gathers registration data in one object with no JSON key attributes. It covers computer, license
 * and keypad strings, a remote-control token, context, used names, protocol and app versions, and
 * pin options. It also holds branding, sound-pad jingles, mode flags, culture and groups.
 */
using System;

namespace CYTEVIO.DataTypes
{
    public class QuizPlayerRegistration
    {
        public string ComputerId { get; set; }
        public string LicenseKey { get; set; }
        public string LicenseType { get; set; }
        public string KeypadString { get; set; }
        public string LocalKeypadString { get; set; }
        public string RemoteControlToken { get; set; }
        public string AppContext { get; set; }
        /// <summary>
        /// Like the other array and reference fields, this stays null unless set.
        /// </summary>
        public string[] UsedNames { get; set; }
        public int ProtocolVersion { get; set; }
        public string AppVersion { get; set; }

        public bool IsStandAloneMinigame { get; set; }
        /// <summary>
        /// ReusePin and ForcedPin are independent inputs, and this class does not enforce how they
        /// combine.
        /// </summary>
        public bool ReusePin { get; set; }
        public string ForcedPin { get; set; }
        public DeviceBranding Branding { get; set; }
        public Jingles SoundPadJingles { get; set; }
        public bool AlwaysOn { get; set; }
        public bool IsHeadless { get; set; }
        public string Culture { get; set; }

        public Group[] Groups { get; set; }
    }
}
