/*
 * Converts text alignment between the engine's TextAlignment enum and the activity framework's own
 * enum, in both directions. Any value without a case throws.
 */
using System;
using QuaviTix;

namespace Uniject.ActivityFramework
{
  public static class TextExtensions
  {
    public static TextAlignment ConvertToActivityTextAlignment( this UnityEngine.TextAlignment textAlignment )
    {
      switch( textAlignment )
      {
        case UnityEngine.TextAlignment.Left:
          return TextAlignment.Left;
        case UnityEngine.TextAlignment.Center:
          return TextAlignment.Center;
        case UnityEngine.TextAlignment.Right:
          return TextAlignment.Right;
        default:
          // Throws for any value without a case, such as an integer cast to the enum, instead of
          // picking a fallback.
          throw new Exception( "Unknown UnityEngine.TextAlignment: " + textAlignment );
      }
    }

    /// <summary>
    /// This method is not a strict inverse of the one above, because Justified comes back from the
    /// engine as Left.
    /// </summary>
    public static UnityEngine.TextAlignment ConvertToUnityTextAlignment( this TextAlignment textAlignment )
    {
      switch( textAlignment )
      {
        case TextAlignment.Left:
          return UnityEngine.TextAlignment.Left;
        case TextAlignment.Center:
          return UnityEngine.TextAlignment.Center;
        case TextAlignment.Right:
          return UnityEngine.TextAlignment.Right;
        case TextAlignment.Justified:
          // The engine's text mesh has no justified mode; justified lines start flush left.
          return UnityEngine.TextAlignment.Left;
        default:
          throw new Exception( "Unknown TextAlignment: " + textAlignment );
      }
    }
  }
}
