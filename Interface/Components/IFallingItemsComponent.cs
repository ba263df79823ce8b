/*
 * Declares a component that drops items taken from a media set between two coordinate points and
 * reports, through events, clicks on correct or incorrect items and completion. Initialize takes
 * the media names, the timing and the layout, and returns wait events; the other members adjust
 * text, areas, colours, parent and fading.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;
using Color = QuaviTix.Color;

namespace Imagine.Interface.Components
{
    public interface IFallingItemsComponent
    {
        event EventHandler<FallingItemsEventArgs> OnCompleted;
        event EventHandler<FallingItemsEventArgs> OnCorrectAnswerClicked;
        event EventHandler<FallingItemsEventArgs> OnIncorrectAnswerClicked;
        bool CorrectAnswersFade { get; set; }
        List<string> CorrectNames { get; set; }
        Color DimmedColor { get; }
        List<ISprite> FallingItems { get; }
        Color InitialColor { get; }
        int TargetAmount { get; set; }
        int _clickableAreaIndex { get; }
        void CenterTextOnRectangle();
        void ChangeParentTo(ISprite parentSprite);
        void Dispose();
        void FadeOut(int speed = 1000);
        /// <summary>
        /// Defaults are dropSpeed 2500, timeBetweenItems 1000, targetAmount 20, numOfEach 1 and
        /// maxItemsBetweenCorrects 5. Every list argument defaults to null, and the height, width
        /// and offsets default to 0.
        /// </summary>
        WaitEvent[] Initialize(IMediaSet mediaSet, List<string> backgroundMediaNames, List<string> foregroundMediaNames, Point minCoordinates, Point maxCoordinates, bool clickableArea = false, int dropSpeed = 2500, int targetAmount = 20, int numOfEach = 1, int timeBetweenItems = 1000, List<string> correctNames = null, int height = 0, int width = 0, int xOffset = 0, int yOffset = 0, List<string> foregroundActualNames = null, int maxItemsBetweenCorrects = 5, List<int> xPositions = null);
        void SetClickableArea(int width, int height, Point position, Color rectColor, bool useColor = false);
        void SetFontSize(int size);
        void SetForegroundAreaContainer(int width, int height, Point position);
        void SetForegroundPosition(Point pos);
        void StartFall();
    }
}
