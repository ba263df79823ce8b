/*
 * Builds a draggable button from a graphic with highlight and dim sprites, a centered caption
 * drawn above it, a sound and a separate feedback sound. Pressing the graphic plays Audio, whose
 * Started and Stopped events highlight and unhighlight the graphic, so the highlight lasts as long
 * as the sound. ReturnToStartPos moves the graphic back to ButtonPoint.
 */
using System;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MyKindOfArt
{
    public class VennButton
    {
        public Activity Activity { get; set; }

        public IGraphic Graphic { get; set; }
        public IText Text { get; set; }
        public IAudio Audio { get; set; }
        public IAudio FeedBackAudio { get; set; }

        public ButtonLocation ButtonLoc { get; set; }
        public Point ButtonPoint { get; set; }

        public const int ButtonWidth = 253;
        public const int ButtonXPadding = 5;
        public const int ButtonHeight = 67;
        public const int ButtonTopPadding = 5;
        public const int ButtonBottomPadding = 12;

        public bool HasBeenPlaced { get; set; }
        public bool IsClicked { get; set; }

        /// <summary>
        /// The graphic is created first because the caption is parented to it and the audio
        /// handlers act on it; both placement flags start false.
        /// </summary>
        public VennButton(Activity activity, string graphic, string text, string audio, string feedbackAudio,
                          ButtonLocation location)
        {
            Activity = activity;
            InitGraphic(graphic);
            InitText(text);
            ButtonLoc = location;
            InitAudio(audio, feedbackAudio);
            HasBeenPlaced = false;
            IsClicked = false;
        }

        private void InitAudio(string audio, string feedbackAudio)
        {
            Audio = Activity.InitializeAudio(audio, Interface.Enum.AudioType.Sfx,
                                                     Interface.Enum.AudioRequirement.Optional, true);
            Audio.Started += (sender, args) =>
                {
                    Graphic.Highlight();
                };
            Audio.Stopped += (sender, args) => { Graphic.Unhighlight(); };
            FeedBackAudio = Activity.InitializeAudio(feedbackAudio, Interface.Enum.AudioType.Feedback,
                                                     Interface.Enum.AudioRequirement.Optional, true);
        }

        private void InitGraphic(string graphic)
        {
            Graphic = Activity.InitializeGraphic(graphic, null,
                                                 false, true);
            Graphic.ZIndex = 41;
            // The highlight and dim variants are found by appending "Hi" and "Dim" to the base
            // graphic name, and both are parented to the main graphic.
            Graphic.HighlightSprite
                = Activity.InitializeGraphic(graphic + "Hi", Graphic,
                                             false, true);
            Graphic.GraySprite
                = Activity.InitializeGraphic(graphic + "Dim", Graphic,
                                             false, true);
            Graphic.Pressed += (sender, args) =>
                {
                    Activity.AudioManager.Play(Audio, false);
                };
            Graphic.Dragging.IsEnabled = true;
        }

        private void InitText(string text)
        {
            // The caption box is inset from the button size, 243 by 62 with the current constants,
            // and parented to Graphic so it moves with it; ZIndex 42 keeps it above the graphic's
            // 41.
            Text = Activity.InitializeText(text, ButtonWidth - 10,
                                           ButtonHeight - 5, new Point(0, 0),
                                           Graphic, 20, 0, 0, 0, true);
            Text.TextAlignment = TextAlignment.Center;
            Text.VerticalContentAlignment = VerticalContentAlignment.Middle;
            Text.WordWrap = true;
            Text.ZIndex = 42;
        }

        public void ReturnToStartPos()
        {
            // ButtonPoint is never set in this class, so the caller must assign it before a drag
            // can be undone this way.
            Graphic.Location = ButtonPoint;
        }
    }
}
