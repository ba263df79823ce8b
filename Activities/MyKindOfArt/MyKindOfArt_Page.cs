/*
 * Builds and drives one displayed page of a story: title, flourish, text boxes and page graphic,
 * with their audio. The constructor takes layout points from GetCoordinateData and text from the
 * dataset data, creates the sprites through the activity and hides them. The two Play methods
 * start narration and highlight words as audio cue points arrive, using per-page counters to pick
 * which occurrence of a repeated word to mark.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.MyKindOfArt
{
    public class MyKindOfArt_Page
    {
        /// <summary>
        /// Layers step by 10, giving 10, 20, 30 and 40; the sprites on this page sit at 20 or 21.
        /// </summary>
        public const int OpenBookZIndex = 10;
        public const int PageZIndex = OpenBookZIndex + 10;
        public const int GlossBoxZIndex = PageZIndex + 10;
        public const int VennZIndex = GlossBoxZIndex + 10;

        private readonly Activity _activity;
        /// <summary>
        /// Occurrence counts per cue word, one map for the title and one for the text, so the nth
        /// cue of a word highlights its nth instance.
        /// </summary>
        private Dictionary<string, int> _titleWordInstances;
        private Dictionary<string, int> _textWordInstances;

        public Imagine.Interface.Sprites.IText Title { get; set; }
        public Imagine.Interface.Sprites.IGraphic Flourish { get; set; }
        public List<Imagine.Interface.Sprites.IText> TextContent { get; set; }
        public Imagine.Interface.Sprites.IAudio TitleAudio;
        public Imagine.Interface.Sprites.IAudio TextAudio { get; set; }
        public List<string> GlossaryWords { get; set; }
        public List<string> BoldWords { get; set; }
        public Imagine.Interface.Sprites.IGraphic PageGraphic { get; set; }

        public MyKindOfArt_Page(Activity activity, int dataSetNum, int storyNum, int page, MyKindOfArtDatasetData datasetData)
        {
            _activity = activity;
            _titleWordInstances = new Dictionary<string, int>();
            _textWordInstances = new Dictionary<string, int>();
            var storyData = MyKindOfArtData.GetCoordinateData(dataSetNum);

            var titlePos = new QuaviTix.Point(50, 15);
            Title = _activity.InitializeText(datasetData.Titles[storyNum-1].Title, 300, 75, titlePos, null, 24);
            Title.FontFamily = FontFamily.KGPrimaryPenmanship;
            Title.FontSize = 28;
            Title.ZIndex = PageZIndex + 1;
            Title.WordWrap = true;
            Title.TextAlignment = TextAlignment.Center;

            TitleAudio = _activity.InitializeAudio("Title" + storyNum + "Audio");

            Flourish = _activity.InitializeGraphic("flourish");
            // Offset from the title point: X becomes 50 + 107 = 157, and Y becomes 15 plus the
            // title's natural height plus PageZIndex, which is 20.
            Flourish.Location = titlePos + new QuaviTix.Point(107, Title.NaturalHeight + PageZIndex);
            Flourish.ZIndex = PageZIndex + 1;

            TextContent = new List<Imagine.Interface.Sprites.IText>();
            TextAudio = _activity.InitializeAudio("Story" + storyNum + "DefAudio" + page);

            var numberOfTextObjects = 0;
            // Counts text positions on earlier pages of the story to find where this page starts
            // in StoryText; for set 2 story 1 page 2, page 1 has two positions, so this page reads
            // StoryText[2].
            for (var i = 0; i < page-1; i++)
            {
                numberOfTextObjects += storyData[storyNum-1].Pages[i].TextPositions.Count;
            }

            for (var j = 0; j < storyData[storyNum-1].Pages[page-1].TextPositions.Count; j++)
            {
                var position = storyData[storyNum-1].Pages[page-1].TextPositions[j];
                var pageText = datasetData.Stories[storyNum-1].StoryText[numberOfTextObjects + j];
                TextContent.Add(_activity.InitializeText(pageText, 300, 600, position, null, 20));
                TextContent[j].FontFamily = FontFamily.KGPrimaryDots;
                TextContent[j].VerticalContentAlignment = VerticalContentAlignment.Top;
                TextContent[j].TextAlignment = TextAlignment.Left;
                TextContent[j].ZIndex = PageZIndex + 1;
            }

            GlossaryWords = new List<string>();
            BoldWords = new List<string>();

            // Every page of a story gets the same glossary words and bold texts, taken from the
            // story rather than the page.
            foreach (var glossaryData in datasetData.Stories[storyNum - 1].GlossaryWords)
            {
                var lowerCaseWord = glossaryData.Word;
                GlossaryWords.Add(lowerCaseWord);
                BoldWords.Add(glossaryData.WordText);
            }

            PageGraphic = _activity.InitializeGraphic("Title" + storyNum + "Graphic" + page);
            PageGraphic.Location = storyData[storyNum-1].Pages[page-1].GraphicPosition;
            PageGraphic.ZIndex = PageZIndex;

            // All parts start hidden; ShowPage reveals only the graphic and text boxes, not the
            // title or flourish.
            HidePage();
        }

        public void HidePage()
        {
            Title.Visible = false;
            Flourish.Visible = false;
            PageGraphic.Visible = false;

            foreach (var text in TextContent)
            {
                text.Visible = false;
            }
        }

        public void ShowPage()
        {
            PageGraphic.Visible = true;

            foreach (var text in TextContent)
            {
                text.Visible = true;
            }
        }

        public void PlayTitleAudio()
        {
            Title.SetHighlightColor(Colors.Orange);
            TitleAudio.CuePointReached += OnTitleAudioOnCuePointReached;
            TitleAudio.Stopped += (s, e) =>
            {
                Title.UnHighlightAllText();
            };
            _activity.StateManager.WaitFor(
                _activity.AudioManager.PlayInstruction(TitleAudio, false));
        }

        /// <summary>
        /// Clears the previous highlight, then counts the lowercased cue word; if "the" occurs
        /// twice in the title, the second "the" cue asks for instance 2.
        /// </summary>
        private void OnTitleAudioOnCuePointReached(object s, Imagine.Interface.Primitives.CuePointReachedEventArgs e)
        {
            Title.UnHighlightAllText();
            var cue = new Imagine.Activities.Book.CuePoint() { Text = e.Text.ToLower() };

            if (_titleWordInstances.ContainsKey(cue.Text))
                _titleWordInstances[cue.Text]++;
            else
                _titleWordInstances[cue.Text] = 1;

            cue.Instance = _titleWordInstances[cue.Text];

            Title.HighlightText(cue.Text, cue.Instance);
        }

        public void PlayTextAudio()
        {
            foreach (var text in TextContent)
            {
                text.SetHighlightColor(Colors.Orange);
            }

            // Index of the text box being narrated; the cue handler captures it and advances it
            // when a word cannot be highlighted in the current box.
            var boxNum = 0;

            TextAudio.CuePointReached += (s, e) =>
            {
                UnhighlightAllWords(boxNum);
                if (boxNum >= TextContent.Count)
                    return;

                if (_textWordInstances.ContainsKey(e.Text))
                    _textWordInstances[e.Text]++;
                else
                    _textWordInstances[e.Text] = 1;

                // When highlighting fails in the current box, the handler moves to the next box:
                // the index advances, counts restart with this word at 1, and the word is
                // highlighted in the next box if one exists.
                var highlighable = TextContent[boxNum].HighlightText(e.Text, _textWordInstances[e.Text], true);
                if (!highlighable)
                {
                    boxNum++;
                    _textWordInstances.Clear();
                    _textWordInstances[e.Text] = 1;
                    if (boxNum < TextContent.Count)
                        TextContent[boxNum].HighlightText(e.Text, _textWordInstances[e.Text], true);
                }
            };
            TextAudio.Stopped += (s, e) =>
            {
                // Clears the first two boxes, the most any page in the layout table has;
                // UnhighlightAllWords skips an index that a single-box page lacks.
                UnhighlightAllWords(0);
                UnhighlightAllWords(1);
            };
            _activity.StateManager.WaitFor(
                _activity.AudioManager.PlayInstruction(TextAudio, false));
        }

        private void UnhighlightAllWords(int textBoxNum)
        {
            // Out-of-range indexes are ignored, so callers may pass a box number past the end once
            // narration has left the last box.
            if (textBoxNum < 0 || textBoxNum >= TextContent.Count) 
                return;

            var text = TextContent[textBoxNum];
            if (text != null) text.UnHighlightAllText();
        }
    }
}
