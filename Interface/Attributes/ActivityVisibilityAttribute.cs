using System;
using Imagine.Interface.Enum;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// States how far an activity is released and where it shows (menu, sequence or both). It is
    /// read without inheritance, so every activity class declares its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ActivityVisibilityAttribute : Attribute
    {
        public ActivityVisibilityAttribute()
            : this(default(ReleaseLevel), default(ReleaseVisibility))
        {
        }

        public ActivityVisibilityAttribute(ReleaseLevel releaseLevel)
            : this(releaseLevel, default(ReleaseVisibility))
        {
        }

        public ActivityVisibilityAttribute(ReleaseLevel releaseLevel, ReleaseVisibility releaseVisibility)
        {
            ActivityReleaseLevel = releaseLevel;
            ActivityReleaseVisibility = releaseVisibility;
        }

        public ReleaseLevel ActivityReleaseLevel { get; private set; }

        public ReleaseVisibility ActivityReleaseVisibility { get; private set; }
    }
}
