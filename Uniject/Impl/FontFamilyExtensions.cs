/*
 * Maps each FontFamily value to the path of its font asset. Values without their own case fall
 * back to "Fonts/GOTHICB", the same path as GothamBold.
 */
using System;
using QuaviTix;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Uniject.Impl
{
    public static class FontFamilyExtensions
    {
        public static string GetResourcePath(this FontFamily fontFamily)
        {
            switch (fontFamily)
            {
                // The paths are returned as literal strings, so renaming or moving a font asset
                // means changing its string here.
                case FontFamily.GothamBook:
                    return "Fonts/GOTHIC";
                case FontFamily.GothamBold:
                    return "Fonts/GOTHICB";
                case FontFamily.GothamLight:
                    return "Fonts/GOTHICI";
                case FontFamily.GothamBoldItalic:
                    return "Fonts/GOTHICBI";
                case FontFamily.IskoolaPotaRegular:
                    return "Fonts/georgia";
                case FontFamily.IskoolaPotaBold:
                    return "Fonts/georgiab";
                case FontFamily.IskoolaPotaItalic:
                    return "Fonts/georgiai";
                case FontFamily.IskoolaPotaBoldItalic:
                    return "Fonts/georgiaz";
                case FontFamily.Arial:
                    return "Fonts/Arial";
                case FontFamily.ArialBold:
                    return "Fonts/ArialBold";
                case FontFamily.ArialItalic:
                    return "Fonts/ArialItalic";
                case FontFamily.KGPrimaryPenmanship:
                    return "Fonts/KGPrimaryPenmanship";
                default:
                    // Any FontFamily value not listed above gets this path instead of an error.
                    return "Fonts/GOTHICB";
            }
        }
    }

}
