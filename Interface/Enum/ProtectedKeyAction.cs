using System;

namespace Imagine.Interface.Enum
{
    /// <summary>
    /// The input controller names the key combinations by its own words, the managers that act on
    /// them by theirs; each later name is the same combination (F6 / Ctrl+6 carries the skip type,
    /// Ctrl+Shift+E and the three-corner touch open the password prompt).
    /// </summary>
    public enum ProtectedKeyAction
    {
        ReinitializeCamera,
        ReinitializeCameraRotation,
        BackupLayer,
        TakeScreenshot,
        SkipToEnd,
        CaptureScreenshot,
        Assessments,
        AmazonUpsell,
        Password = ReinitializeCamera,
        OpenAdminMenu = ReinitializeCamera,
        SkipActivity = CaptureScreenshot,
        Interrupt = SkipToEnd,
        Timeout = BackupLayer,
        ShowDebugInformation = TakeScreenshot,
        Warp = Assessments,
        Preferences = AmazonUpsell,
    }
}
