/*
 * Builds the prize box used by the syllable activity and reads that activity's dataset data. The
 * prize box first creates a box graphic, then a hidden highlight graphic and a lid animation as
 * children of it. Prize, vowel and syllable sprites assigned later are reparented under the same
 * box and layered by fixed z values. When the lid's Completed event fires, the sender is hidden,
 * which also ends ticket collisions for that box. The data provider turns a dataset's JSON into
 * typed word records and picks three or five box positions by dataset number.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ReboteDeSilabas
{
    public class ReboteDeSilabasPrizeBox : IDisposable
    {
        /// <summary>
        /// Layering inside the box, from bottom to top: box 0, prize 1, lid 2, vowel and syllable
        /// text 3 (they share this layer), and the highlight outline 4.
        /// </summary>
        private const int OpenBoxZIndex = 0;
        private const int PrizeZIndex = 1;
        private const int LidZIndex = 2;
        private const int VowelZIndex = 3;
        private const int OpenBoxHiZIndex = 4;
 
        /// <summary>
        /// The lid is parented to the box, and its visibility decides whether IsCollidingWithTicket
        /// can report a hit.
        /// </summary>
        public IAnimation Lid { get; private set; }

        public IGraphic Prize
        {
            get { return _prize; }
            // Moves the assigned graphic under the box, below the lid, 5 units above the box
            // origin; a null value throws when its members are set.
            set
            {
                _prize = value;
                _prize.ChangeParentTo(_openBox);
                _prize.ZIndex = PrizeZIndex;
                _prize.Location = new Point(0,-5);
            }
        }

        public IText Vowel
        {
            get { return _vowel; }
            // Reparents the text and sizes it to 222 by 180 at the box origin with centred
            // 120-point text, so the vowel draws above the lid.
            set
            {
                _vowel = value;
                _vowel.ChangeParentTo(_openBox);
                _vowel.ZIndex = VowelZIndex;
                _vowel.FontSize = 120;
                _vowel.Width = 222;
                _vowel.Height = 180;
                _vowel.TextAlignment = TextAlignment.Center;
                _vowel.VerticalContentAlignment = VerticalContentAlignment.Center;
                _vowel.Location = Point.Origin;
            }
        }

        public IText Syllable
        {
            get { return _syllable; }
            // Places the text at (50,182) at 124 by 56 and leaves it hidden, so the caller has to
            // make it visible.
            set
            {
                _syllable = value;
                _syllable.ChangeParentTo(_openBox);
                _syllable.ZIndex = VowelZIndex;
                _syllable.FontSize = 48;
                _syllable.Width = 124;
                _syllable.Height = 56;
                _syllable.TextAlignment = TextAlignment.Center;
                _syllable.VerticalContentAlignment = VerticalContentAlignment.Center;
                _syllable.Location = new Point(50,182);
                _syllable.Visible = false;
            }
        }
        /// <summary>
        /// Forwards to the box graphic, which is the parent of every other part.
        /// </summary>
        public Point Location { get { return _openBox.Location; } set { _openBox.Location = value; } }
        // ReSharper disable once InconsistentNaming
        public IGraphic test_openBox { get { return _openBox; } }
        private IGraphic _prize;
        private IText _vowel;
        private IText _syllable;

        private readonly IGraphic _openBox;
        private readonly IGraphic _openBoxHi;
        
        public ReboteDeSilabasPrizeBox(ReboteDeSilabas activity)
        {
            // The box is created first because the highlight and the lid are created with it as
            // their parent.
            _openBox = activity.InitializeGraphic("prize_box");
            _openBoxHi = activity.InitializeGraphic("prize_box_hi", _openBox);
            Lid = activity.InitializeAnimation("openBox",_openBox);

            _openBoxHi.Visible = false;
            _openBoxHi.RegPoint = new Point(5,-5);
            _openBoxHi.ZIndex = OpenBoxHiZIndex;
            _openBoxHi.Location = Point.Origin;
            Lid.Location = Point.Origin;
            _openBox.ZIndex = OpenBoxZIndex;
            Lid.ZIndex = LidZIndex;
            Lid.Location = new Point(5, 20);
            // Hiding the lid when its animation completes switches off IsCollidingWithTicket for
            // this box.
            Lid.Completed += OpenBoxAnimationCompleted;
        }

        private void OpenBoxAnimationCompleted(object sender, EventArgs args)
        {
            // Only a sender that is a sprite is hidden; any other sender is ignored.
            var ia = sender as ISprite;
            if (ia != null) ia.Visible = false;
        }

        public bool IsCollidingWithTicket(ISprite ticket)
        {
            // A hit counts only while the lid is showing, so an opened box no longer catches the
            // ticket.
            return (Lid.Visible && ticket.IsCollidingWith(Lid));
        }

        public void Highlight()
        {
            // Shows the outline on layer 4 without changing the lid or the contents.
            _openBoxHi.Visible = true;
        }

        public void Unhighlight()
        {
            _openBoxHi.Visible = false;
        }

        /// <summary>
        /// Vowel, syllable and prize must have been assigned before this runs, because disposing a
        /// null field throws.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_openBox).Dispose();
            ((IDisposable)_openBoxHi).Dispose();
            ((IDisposable)Lid).Dispose();
            ((IDisposable)_vowel).Dispose();
            ((IDisposable)_syllable).Dispose();
            ((IDisposable)_prize).Dispose();
        }
    }
}

namespace Imagine.Activities.ReboteDeSilabas
{
    public class ReboteDeSilabasDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ReboteDeSilabasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the given JSON into the provider so that later GetDatasetData calls read from it.
        /// </summary>
        public ReboteDeSilabasDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public ReboteDeSilabasDatasetData GetDatasetData(int dataset)
        {
            var jsonDataset = _dynamicDataProvider.GetDatasetJson(dataset);

            // Convert.ToInt32 accepts whichever numeric type the parsed DatasetNum holds, such as
            // a long or a double.
            var datasetData = new ReboteDeSilabasDatasetData
            {
                DatasetNum = Convert.ToInt32(jsonDataset["DatasetNum"]),
                TargetLetter = (string) jsonDataset["TargetLetter"],
                Words = new List<ReboteDeSilabasWordData>()
            };

            var wordList = (Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(jsonDataset["Words"]);
            // Each word entry becomes one word record, kept in JSON order.
            foreach (var wordDict in wordList)
            {
                datasetData.Words.Add(new ReboteDeSilabasWordData
                {
                    TargetWord = (string)wordDict["TargetWord"],
                    Vowel = (string)wordDict["Vowel"],
                    Syllable = (string)wordDict["Syllable"]
                });
            }
            return datasetData;
        }

        public Point[] GetPrizeBoxLocations(int dataset)
        {
            // Datasets 10 and 11 get three boxes, one at top centre and two below, for example
            // (286,5), (159,255) and (413,255). Every other dataset gets five boxes, two on top
            // and three below.
            switch (dataset)
            {
                case 10:
                case 11:
                   return new[]{
                        new Point(286, 5),
                        new Point(159, 255),
                        new Point(413, 255)
                    };
                default:
                    return new[]{
                        new Point(159, 5),
                        new Point(413, 5),
                        new Point(32, 255),
                        new Point(286, 255),
                        new Point(540, 255)
                    };
            }
        }
    }
}
