/*
 * Converts framework rects to engine rects by casting each double field to float, and re-centres a
 * rect on screen while keeping its size.
 */
using UnityEngine;

namespace Uniject.Impl
{
  public static class WindowControllerExtensions
  {
    public static Rect ToUnityRect( this QuaviTix.Rect rect )
    {
      return new Rect( (float) rect.Left, (float) rect.Top, (float) rect.Width, (float) rect.Height );
    }

    public static Rect AdjustForScreenSize( this Rect rect )
    {
      // Example: a 400×300 rect on a 1024×768 screen gets position 312, 234.
      return new Rect( Screen.width / 2 - rect.width / 2, Screen.height / 2 - rect.height / 2, rect.width, rect.height );
    }
  }
}
