/*
 * Pairs a string-keyed SelectLogo entry point with a LogoSelected event carrying LogoEventArgs.
 */
using System;
namespace Imagine.Mercury
{
    public interface ILogoPicker
    {
        event EventHandler<LogoEventArgs> LogoSelected;

        void SelectLogo(string logoName);
    }
}
