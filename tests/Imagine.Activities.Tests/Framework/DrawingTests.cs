/*
 * Draws red strokes on a light grey picture 400 rows high, then checks either the colour read back
 * from the drawing surface or whether Draw reports that it painted. PreparedController sets up
 * each controller in one order: a filled texture, then InitializeBitmap, then PrepareForDrawing.
 * Each test then calls PrepareDrawingMask at the press point before it calls Draw.
 */
using System.Linq;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using QuaviTix;
using Uniject.Impl;
using UnityEngine;
using Xunit;
using Color = QuaviTix.Color;

namespace Imagine.Activities.Tests.Framework
{
    /// <summary>
    /// A drawn picture's strokes are read back where the drawing automations look for them.
    /// </summary>
    [Collection("Engine stand-in")]
    public class DrawingTests
    {
        /// <summary>A light grey picture, 480 (or the given width) by 400, made ready for drawing.</summary>
        private static UnityImageDrawingController PreparedController(int width = 480, bool invertColors = false)
        {
            // The image plane's material, as the program's resource hook gives it.
            Player.ResourceLoader = (path, type) => new Material(Shader.Find("Diffuse"));
            var objects = new UnityGameObjectFactory(new UnityComponentProvider());
            var picture = new UnityTexture2D(width, 400, TextureFormat.ARGB32, false);
            // Every pixel starts as grey 220 with full alpha, so the array holds width × 400
            // entries, which is 192000 for the default width of 480.
            picture.SetPixels32(Enumerable.Repeat(new Color32(220, 220, 220, 255), width * 400).ToArray());
            var controller = new UnityImageDrawingController(objects, null, null, new DrawableSurfaceFactory(objects));
            controller.InitializeBitmap(picture);
            controller.PrepareForDrawing(invertColors, new Point(0, 0));
            return controller;
        }

        [Fact]
        public void AStrokeIsReadAtItsImageRowPlusTheDrawingTexturesExtraRows()
        {
            var controller = PreparedController();

            controller.PrepareDrawingMask(new Point(14, 11));
            controller.Draw(new Point(14, 11), new Point(200, 11), Colors.Red, 15, false);

            // As Test_ArtWithAPurpose and Test_LetrasYColores turn the press into a texture point.
            var offset = controller.Height - 400;
            // The surface counts its rows the other way up. Image row 11 is read at 400 − 11 =
            // 389, plus however many rows the controller's Height has beyond the picture's 400.
            var pixel = controller.GetDrawableSurfacePixel(new Point(14, 400 - 11 + offset));
            Assert.Equal(new Color(255, 0, 0, 255), pixel);
        }

        [Fact]
        public void AStrokeThatStartsAndEndsAtOnePointPaintsADot()
        {
            var controller = PreparedController();

            controller.PrepareDrawingMask(new Point(100, 50));
            // A start point equal to the end point still paints, so Draw returns true.
            Assert.True(controller.Draw(new Point(100, 50), new Point(100, 50), Colors.Red, 15, false));
        }

        [Fact]
        public void APressOnThePicturesTopEdgePicksTheRegionThere()
        {
            var controller = PreparedController();

            controller.PrepareDrawingMask(new Point(14, 0));
            // The mask is prepared at row 0 while the stroke runs along row 11. Draw returning
            // true shows that the press on the edge still chose a region that takes paint.
            Assert.True(controller.Draw(new Point(14, 11), new Point(200, 11), Colors.Red, 15, false));
        }

        [Fact]
        public void AStrokeOnAPictureWiderThan1024PixelsIsReadWhereItWasDrawn()
        {
            // At 1100 pixels the picture is wider than 1024, and the read-back must still land on
            // the stroke's own column 600.
            var controller = PreparedController(1100);

            controller.PrepareDrawingMask(new Point(600, 11));
            controller.Draw(new Point(600, 11), new Point(700, 11), Colors.Red, 15, false);

            var pixel = controller.GetDrawableSurfacePixel(new Point(600, 400 - 11 + controller.Height - 400));
            Assert.Equal(new Color(255, 0, 0, 255), pixel);
        }

        [Fact]
        public void AnInvertedLightPictureIsAllOutlineAndTakesNoPaint()
        {
            var controller = PreparedController(invertColors: true);

            controller.PrepareDrawingMask(new Point(100, 50));
            // On the inverted light picture Draw paints nothing and returns false.
            Assert.False(controller.Draw(new Point(100, 50), new Point(200, 50), Colors.Red, 15, false));
        }
    }
}
