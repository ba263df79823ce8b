/*
 * Creates a drag-to-order component from a media set, two mark names, string-order pairs, a
 * location and a width. Font size defaults to 24 and font family to Default.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Components;
using Imagine.Interface.Media;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IDragToOrderFactory
    {
        IDragToOrder CreateWithMediaset(IMediaSet mediaSet, String correctMarkName, String incorrectMarkName, List<StringOrderPair> stringOrderPairs, Point location, Double width, double fontSize = 24, FontFamily fontFamily = FontFamily.Default);
    }
}
