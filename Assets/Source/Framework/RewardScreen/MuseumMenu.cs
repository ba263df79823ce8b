/*
 * Builds a reward menu with three buttons and lets the student pick one. Each button unlocks when
 * the student's level reaches the level the reward interceptor gives for that reward. The
 * constructor only stores dependencies. InitializeAudio and InitializeGraphics must run before
 * Show, because Show and its helpers use the background, buttons, locks and both audio clips those
 * methods create. Show makes the menu visible, stops other audio, sets up each button as locked or
 * playable, and plays either the new-exhibit clip or the choose-your-reward instruction. Pressing
 * a playable button raises SelectionMade with the matching RewardSelection.
 */
using System;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Activities;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using QuaviTix.Extensions;

namespace Assets.Source.Framework.RewardScreen
{
    public class MuseumMenu
    {
        #region Dependencies

        private IGraphicFactory _graphicFactory;
        private ITextFactory _textFactory;
        private IAudioManager _audioManager;
        private IStudentData _studentData;
        private IRewardInterceptor _rewardInterceptor;
        /// <summary>
        /// Taken from the container's MediaSet in the constructor; every graphic and audio clip
        /// here is created from this set.
        /// </summary>
        private IMediaSet _mediaSet;
        private IAudioFactory _audioFactory;
        private IStateManager _stateManager;
        private ILogger _logger;

        #endregion

        #region Visuals

        /// <summary>
        /// Root of the menu's sprite tree: buttons are its children, icons are children of buttons,
        /// and locks are children of icons. Showing, hiding, z-order and reparenting all act
        /// through this one graphic.
        /// </summary>
        private IGraphic _background;
        private IGraphic _avatarButton;
        private IGraphic _monkeyButton;
        private IGraphic _mazelButton;
        private IGraphic _avatarLock;
        private IGraphic _monkeyLock;
        private IGraphic _mazelLock;

        #endregion

        #region Audio

        private IAudio _chooseYourReward;
        private IAudio _newExhibitUnlocked;

        #endregion

        #region Events

        /// <summary>
        /// Raised through ButtonClicked with a null sender; handlers read the chosen reward from
        /// the args' Selection.
        /// </summary>
        public event EventHandler<RewardSelectionEventArgs> SelectionMade;

        #endregion

        #region Constructors

        public MuseumMenu(IGraphicFactory graphicFactory, ITextFactory textFactory, IAudioFactory audioFactory, IAudioManager audioManager,
            IStudentData studentData, IRewardInterceptor rewardInterceptor, GlobalMediaContainer media, IStateManager stateManager, ILogger logger)
        {
            _graphicFactory = graphicFactory;
            _textFactory = textFactory;
            _audioManager = audioManager;
            _studentData = studentData;
            _rewardInterceptor = rewardInterceptor;
            _mediaSet = media.MediaSet;
            _audioFactory = audioFactory;
            _stateManager = stateManager;
            _logger = logger;
        }

        #endregion

        #region Properties

        public IGraphic Background
        {
            get { return _background; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// The null check lets Hide run before InitializeGraphics has created the background. Show
        /// has no such check and needs the graphics to exist.
        /// </summary>
        public void Hide()
        {
            if (_background != null)
            {
                _background.HideOrShowChildWithParent(false);
            }
        }

        public void Show()
        {
            _background.HideOrShowChildWithParent(true);
            // Other audio is cut before the menu queues its own instruction, so the two do not
            // overlap.
            _audioManager.InterruptAllAudio();
            LockButtons();
            // Only one clip plays: if NewExhibibtUnlocked found a newly reached reward, it has
            // already queued the new-exhibit clip. Otherwise the choose-your-reward instruction is
            // queued on the state manager.
            if (!NewExhibibtUnlocked()) _stateManager.WaitFor(_audioManager.PlayInstruction(_chooseYourReward));
        }

        public int ZIndex
        {
            get { return _background.ZIndex; }
            set { _background.ZIndex = value; }
        }

        /// <summary>
        /// The setter is guarded for a missing background, but the getter reads it directly, so
        /// reading Parent needs InitializeGraphics to have run.
        /// </summary>
        public ISprite Parent
        {
            get { return _background.ParentSprite; }
            set { if (_background != null) _background.ChangeParentTo(value); }
        }

        public void InitializeAudio()
        {
            // Both clips are localized and required; each download is handed to the state
            // manager's WaitFor, as is done for every graphic below.
            _chooseYourReward = _audioFactory.Create(_mediaSet, "ChooseYourReward", AudioType.Localized, AudioRequirement.Required);
            _stateManager.WaitFor(_chooseYourReward.Download());

            _newExhibitUnlocked = _audioFactory.Create(_mediaSet, "NewExhibitUnlocked", AudioType.Localized, AudioRequirement.Required);
            _stateManager.WaitFor(_newExhibitUnlocked.Download());
        }

        public void InitializeGraphics()
        {
            _background = _graphicFactory.Create(_mediaSet, "MuseumMenuBackground");
            _stateManager.WaitFor(_background.Download());
            _background.Location = Point.Origin;
            _background.ZIndex = 1000;

            // All three buttons share one image; they are told apart only by their icon, their
            // position and the reward wired to them in LockButtons.
            _avatarButton = _graphicFactory.Create(_mediaSet, "MuseumMenuButton", parent: _background);
            _stateManager.WaitFor(_avatarButton.Download());

            _monkeyButton = _graphicFactory.Create(_mediaSet, "MuseumMenuButton", parent: _background);
            _stateManager.WaitFor(_monkeyButton.Download());

            _mazelButton = _graphicFactory.Create(_mediaSet, "MuseumMenuButton", parent: _background);
            _stateManager.WaitFor(_mazelButton.Download());

            IGraphic avatarIcon = _graphicFactory.Create(_mediaSet, "MuseumMenuAvatarIcon", parent: _avatarButton);
            _stateManager.WaitFor(avatarIcon.Download());

            IGraphic monkeyIcon = _graphicFactory.Create(_mediaSet, "MuseumMenuMonkeyIcon", parent: _monkeyButton);
            _stateManager.WaitFor(monkeyIcon.Download());

            IGraphic mazelIcon = _graphicFactory.Create(_mediaSet, "MuseumMenuMazelIcon", parent: _mazelButton);
            _stateManager.WaitFor(mazelIcon.Download());

            _avatarLock = _graphicFactory.Create(_mediaSet, "MuseumMenuLock", parent: avatarIcon);
            _stateManager.WaitFor(_avatarLock.Download());

            _monkeyLock = _graphicFactory.Create(_mediaSet, "MuseumMenuLock", parent: monkeyIcon);
            _stateManager.WaitFor(_monkeyLock.Download());

            _mazelLock = _graphicFactory.Create(_mediaSet, "MuseumMenuLock", parent: mazelIcon);
            _stateManager.WaitFor(_mazelLock.Download());

            // Button positions are relative to the background. All share y = 170, so they form a
            // row at x = 41, 286 and 538.
            _avatarButton.Location = new Point(41, 170);
            _monkeyButton.Location = new Point(286, 170);
            _mazelButton.Location = new Point(538, 170);
            // These offsets are relative to each graphic's parent: icons sit at (14, 21) inside
            // their button, and locks at (56, 12) inside their icon.
            avatarIcon.Location = mazelIcon.Location = monkeyIcon.Location = new Point(14, 21);
            _avatarLock.Location = _monkeyLock.Location = _mazelLock.Location = new Point(56, 12);
        }

        /// <summary>
        /// For each reward, compares the student's Level with the interceptor's requirement. At or
        /// above it, the button gets a Pressed handler, is enabled, hides its lock, shows yellow
        /// "Play" at (79, 190) and flashes during the instructions. Below it, the lock stays
        /// visible and the button shows light-blue "Level N" at (53, 190). For example, a
        /// requirement of 5 and a level of 3 gives the label "Level 5".
        /// </summary>
        private void LockButtons()
        {
            Color yellow = new Color(246, 199, 17);
            Point levelTextYellow = new Point(79, 190);

            Color lightBlue = new Color(94, 198, 205);
            Point levelTextBlue = new Point(53, 190);

            int fontSize = 37;

            if (_studentData.Level >= _rewardInterceptor.LevelRequirement(RewardSelection.AvatarCustomization))
            {
                _avatarButton.Pressed += (s, e) =>
                {
                    ButtonClicked(RewardSelection.AvatarCustomization);
                };

                _avatarButton.Enable();
                _avatarLock.Visible = false;

                ConfigureText("Play", _avatarButton, yellow, fontSize, levelTextYellow);

                FlashOnInstruction(_avatarButton);
            }
            else
            {
                ConfigureText("Level " + _rewardInterceptor.LevelRequirement(RewardSelection.AvatarCustomization), _avatarButton, lightBlue, fontSize, levelTextBlue);
            }

            if (_studentData.Level >= _rewardInterceptor.LevelRequirement(RewardSelection.JungleHabitat))
            {
                _monkeyButton.Pressed += (s, e) =>
                {
                    ButtonClicked(RewardSelection.JungleHabitat);
                };

                _monkeyButton.Enable();
                _monkeyLock.Visible = false;

                ConfigureText("Play", _monkeyButton, yellow, fontSize, levelTextYellow);

                FlashOnInstruction(_monkeyButton);
            }
            else
            {
                ConfigureText("Level " + _rewardInterceptor.LevelRequirement(RewardSelection.JungleHabitat), _monkeyButton, lightBlue, fontSize, levelTextBlue);
            }

            if (_studentData.Level >= _rewardInterceptor.LevelRequirement(RewardSelection.MazelCoaster))
            {
                _mazelButton.Pressed += (s, e) =>
                {
                    ButtonClicked(RewardSelection.MazelCoaster);
                };

                _mazelButton.Enable();
                _mazelLock.Visible = false;

                ConfigureText("Play", _mazelButton, yellow, fontSize, levelTextYellow);

                FlashOnInstruction(_mazelButton);
            }
            else
            {
                // Only this label is shifted 8 units left, to (45, 190); the other locked labels
                // stay at (53, 190).
                ConfigureText("Level " + _rewardInterceptor.LevelRequirement(RewardSelection.MazelCoaster), _mazelButton, lightBlue, fontSize, levelTextBlue - new Point(8, 0));
            }
        }

        /// <summary>
        /// Hooks the button's flashing to the start and stop of both instruction clips, so a
        /// playable button flashes whichever clip Show plays.
        /// </summary>
        private void FlashOnInstruction(IGraphic graphic)
        {
            _chooseYourReward.Started += (s, e) =>
            {
                graphic.StartFlashing();
            };

            _chooseYourReward.Stopped += (s, e) =>
            {
                graphic.StopFlashing();
            };

            _newExhibitUnlocked.Started += (s, e) =>
            {
                graphic.StartFlashing();
            };

            _newExhibitUnlocked.Stopped += (s, e) =>
            {
                graphic.StopFlashing();
            };
        }

        /// <summary>
        /// The text becomes a child of the given button, so its location is relative to that
        /// button. It is put on the UI layer.
        /// </summary>
        private void ConfigureText(string text, ISprite parent, Color color, int fontSize, Point location)
        {
            var levelText = _textFactory.Create(text, parent);
            levelText.SetColor(color);
            levelText.FontSize = fontSize;
            levelText.Location = location;
            levelText.SetLayer(SpriteConstants.UILayer);
        }

        private void ButtonClicked(RewardSelection selection)
        {
            // RaiseEvent is a QuaviTix extension; the sender passed is null rather than this menu.
            SelectionMade.RaiseEvent(null, new RewardSelectionEventArgs(selection));
        }

        /// <summary>
        /// Returns true only when the student just gained a level and that level exactly equals one
        /// reward's requirement. Later checks overwrite earlier ones, so if rewards share a
        /// requirement, the last matching one is used (coaster, then habitat, then avatar). When
        /// one is found, its button starts flashing at once, stops when the clip ends, and the
        /// new-exhibit clip is queued instead of the choose instruction.
        /// </summary>
        private bool NewExhibibtUnlocked()
        {
            IGraphic button = null;

            if (_studentData.StudentGainedLevel)
            {
                if (_studentData.Level == _rewardInterceptor.LevelRequirement(RewardSelection.AvatarCustomization))
                {
                    button = _avatarButton;
                }

                if (_studentData.Level == _rewardInterceptor.LevelRequirement(RewardSelection.JungleHabitat))
                {
                    button = _monkeyButton;
                }

                if (_studentData.Level == _rewardInterceptor.LevelRequirement(RewardSelection.MazelCoaster))
                {
                    button = _mazelButton;
                }
            }

            if(button != null)
            {
                button.StartFlashing();
                _newExhibitUnlocked.Stopped += ((sender, args) =>
                {
                    button.StopFlashing();
                });

                _stateManager.WaitFor(_audioManager.PlayInstruction(_newExhibitUnlocked));

                return true;
            }

            return false;
        }
        
        #endregion
    }

    /// <summary>
    /// Carries the reward picked from the menu to SelectionMade handlers; Selection is set only by
    /// the constructor.
    /// </summary>
    public class RewardSelectionEventArgs : EventArgs
    {
        public RewardSelectionEventArgs(RewardSelection selection)
        {
            Selection = selection;
        }

        public RewardSelection Selection { get; private set; }
    }
}
