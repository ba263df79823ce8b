using System;

namespace Imagine.Interface.Enum
{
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
        ShowDebugInformation,
        Password,
        Interrupt,
        SkipActivity,
        Warp,
        Timeout,
        Preferences,
        OpenAdminMenu,
    }
}
