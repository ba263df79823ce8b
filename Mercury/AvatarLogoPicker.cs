/*
 * Sends each logo choice to LogoSelected subscribers. A null name is passed on unchanged.
 */
using QuaviTix.Extensions;
using System;

namespace Imagine.Mercury
{
    public class AvatarLogoPicker : ILogoPicker
    {
        public event EventHandler<LogoEventArgs> LogoSelected;


        #region ILogoPicker Implementation

        public void SelectLogo(string logoName)
        {
            LogoSelected.RaiseEvent(this, new LogoEventArgs(logoName));
        }

        #endregion
    }
}
