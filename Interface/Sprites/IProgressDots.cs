/*
 * A row of status dots, each set by index, with show, hide, download and centering on screen at a
 * given Y, plus a separate Initialize call.
 */
using System;
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IProgressDots : IDisposable
    {
        Point Location { get; set; }
        double Width { get; }
        void CenterOnScreenAtY(int y);
        void Dispose();
        DownloadWaitEvent Download();
        void Hide();
        void Initialize();
        void SetStatus(ProgressDotStatus status, int index);
        void Show();
    }
}
