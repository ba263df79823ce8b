/*
 * Shows a titled text passage. After the base setup, interaction 0 pushes Title and Passage into
 * two text objects, interaction 1 styles and positions them, interaction 2 is an empty pass, and
 * interaction 3 finishes toward OnPassageShown. The text objects are created once in the
 * constructor, and their content and layout are applied from the properties during InternalRun, so
 * those properties must be set before the module reaches its own state.
 */
using System.Runtime.CompilerServices;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;

namespace Imagine.Activities.FluentReader
{
    class DisplayPassageModule : BaseMultiStateActivityModule
    {
        private readonly IText _titleTxt;
        private readonly IText _passageTxt;
        
        public string Title { get; set; }
        public int TitleBuffer { get; set; }
        public string Passage { get; set; }
        public double PassageFontSize { get; set; }
        public double TitleFontSize { get; set; }
        public Point PassageLoc { get; set; }
        public int PassageZIndex { get; set; }
        public double PassageWidth { get; set; }
        public Color PassageColor { get; set; }

        /// <summary>
        /// Reading this before it is assigned throws, because only the setter adds the key.
        /// </summary>
        public IActivityModule OnPassageShown
        {
            get { return Connections["OnPassageShown"]; }
            set { Connections["OnPassageShown"] = value; }
        }

        public DisplayPassageModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar, ITextFactory textFactory)
        : base(stateManager, audioManager, timeoutManager, navbar)
        {
            Passage = "";
            Title = "";
            PassageFontSize = 24;
            PassageLoc = Point.Origin;
            PassageZIndex = 1;
            PassageWidth = 0;
            PassageColor = Colors.Black;

            _passageTxt = textFactory.Create(Passage);
            Title = "";
            _titleTxt = textFactory.Create(Title);
        }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    _passageTxt.SetText(Passage);
                    _titleTxt.SetText(Title);
                    break;
                case 1:
                    // A null or empty Title skips all title styling and leaves the passage at
                    // PassageLoc.
                    var hasTitle = !string.IsNullOrEmpty(Title);
                    if (hasTitle)
                    {
                        _titleTxt.FontFamily = FontFamily.Verdana;
                        _titleTxt.Location = PassageLoc;
                        _titleTxt.FontSize = TitleFontSize;
                        _titleTxt.SetColor(PassageColor);
                        _titleTxt.Visible = true;
                        _titleTxt.ZIndex = PassageZIndex;
                    }
                    _passageTxt.FontFamily = FontFamily.Arial;
                    _passageTxt.FontSize = PassageFontSize;
                    _passageTxt.SetColor(PassageColor);
                    // A width of 0 or less leaves the text object's own width in place.
                    if (PassageWidth > 0)
                        _passageTxt.Width = PassageWidth;
                    _passageTxt.Location = PassageLoc;
                    // Location is set first so the shift is measured from PassageLoc: with
                    // PassageLoc.Y at 100, a title height of 30 and a TitleBuffer of 10, the
                    // passage Y becomes 140.
                    _passageTxt.Y += hasTitle ? _titleTxt.Height + TitleBuffer : 0;
                    _passageTxt.Visible = true;
                    _passageTxt.ZIndex = PassageZIndex;
                    break;
                case 2:
                    break;
                case 3:
                    FinishModule(OnPassageShown);
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
