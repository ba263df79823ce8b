/*
 * Shows an animated monster as a transparent 300x275 rectangle sprite. Each phase's action
 * animations and highlight graphic are children of that rectangle. Animations sit in a table
 * indexed by action and then by phase. Setting CurrentMonsterSprite hides and stops all of them,
 * then shows and plays the chosen one. InitializeMonsterPhase loads a phase's assets and returns
 * their download wait events. ChangeMonsterPhase plays an action, and on completion anim_Completed
 * returns the monster to Idle, advancing the phase first after a Transform. Jumps arc the
 * rectangle between points the Stage supplies, and presses on the rectangle toggle the highlight
 * and are forwarded to subscribers.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using QuaviTix;
using Imagine.Interface.Event;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;

namespace Imagine.Activities.MonsterBlend
{
    [ProductFeatureAttribute(Product.SnapShop)]
    public class Monster : IDisposable
    {
        #region fields
        // services
        private readonly IAnimationFactory _animationFactory;
        private readonly IGraphicFactory _graphicFactory;
        private readonly IMediaSet _mediaSet;

        /// <summary>
        /// Parent of every animation and highlight graphic, so moving, enabling, disabling or
        /// reordering it affects them all together; it is also the sprite that receives presses.
        /// </summary>
        private readonly IRectangleSprite _parentRectangleSprite;

        /// <summary>
        /// One highlight graphic per phase index, shown only while a press is held.
        /// </summary>
        private readonly IGraphic[] _highlightSprites;

        private readonly IAnimation[] _idleSprites;
        private readonly IAnimation[] _jumpSprites;
        private readonly IAnimation[] _shakeHeadSprites;
        private readonly IAnimation[] _openMouthSprites;
        private readonly IAnimation[] _transformSprites;

        /// <summary>
        /// Outer index is (int)MonsterAction, inner index is the phase number; both have 5 slots,
        /// and slots stay null until InitializeMonsterPhase fills that phase.
        /// </summary>
        private readonly IAnimation[][] _allAnimations;

        private IAnimation _currentMonsterSprite;
        /// <summary>
        /// Wait event from the last Play call made by the CurrentMonsterSprite setter; it is left
        /// unchanged when the new sprite was already playing.
        /// </summary>
        private WaitEvent _currentAnimationWaitEvent;

        private Stage _parentStage;

        /// <summary>
        /// Selects the outer row of _allAnimations used by ChangeMonsterPhase and the Location
        /// setter.
        /// </summary>
        private MonsterAction _action = MonsterAction.Idle;

        // Begin Event Support
        // NOTE: Declare handler as a member, not as a local variable.
        private EventHandler<PressEventArgs> _pressBegan;
        private EventHandler<PressEventArgs> _pressEnded;
        private EventHandler<PressEventArgs> _pressed;
        #endregion

        #region properties
        public IRectangleSprite ParentRect { get { return _parentRectangleSprite; } }
        public IAnimation CurrentMonsterSprite 
        {
            get
            {
                return _currentMonsterSprite;
            }
            // Hides and stops every non-null animation across all actions and phases before
            // showing the new one; a null value leaves everything hidden.
            private set
            {
                _currentMonsterSprite = value;

                foreach (var ma in _allAnimations)
                    foreach (var m in ma)
                    {
                        if (m != null)
                        {
                            m.Visible = false;
                            m.Stop();
                        }
                    }

                if (_currentMonsterSprite != null)
                {
                    _currentMonsterSprite.Visible = true;
                    if (!_currentMonsterSprite.IsPlaying)
                    {
                        _currentAnimationWaitEvent = _currentMonsterSprite.Play(true);
                    }
                }
            }
        }
        public int CurrentPhaseNum { get; private set; }
        public Point Location
        {
            get { return _parentRectangleSprite.Location; }
            set
            {
                _parentRectangleSprite.Location = value;

                // The constructor assigns null because no phase is loaded yet, so the first
                // Location set after InitializeMonsterPhase(0) is what shows that phase's idle
                // animation.
                if (CurrentMonsterSprite == null)
                {
                    CurrentMonsterSprite = _allAnimations[(int)_action][CurrentPhaseNum];
                }

            }
           
        }

        public Stage ParentStage { get { return _parentStage; } }

        /// <summary>
        /// Moves the rectangle, and with it all child sprites, onto the new stage's background,
        /// restarting the current animation if it had stopped; the restart does not refresh
        /// _currentAnimationWaitEvent.
        /// </summary>
        public void ChangeParentStage(Stage stage)
        {
            _parentStage = stage;
            _parentRectangleSprite.ChangeParentTo(stage.Background);
            if (CurrentMonsterSprite != null && !CurrentMonsterSprite.IsPlaying)
            {
                CurrentMonsterSprite.Play(true);
            }
        }

        /// <summary>
        /// Index passed to Stage.GetMonsterJumpPoint; JumpToNextStop increments it before each
        /// lookup and MoveToNextStage resets it to 0.
        /// </summary>
        public int CurrentJumpPoint { get; private set; }

        public void Enable()
        {
                _parentRectangleSprite.Enable();
        }

        public void Disable()
        {
            _parentRectangleSprite.Disable();
        }
        
        public int ZIndex { get{ return _parentRectangleSprite.ZIndex; } set{ _parentRectangleSprite.ZIndex = value; } }

        #endregion

        public enum MonsterAction
        {
            Idle,
            Jump,
            ShakeHead,
            OpenMouth,
            Transform
        }


        /// <summary>
        /// Offsets for the highlight graphic, indexed by CurrentPhaseNum, one per phase slot.
        /// </summary>
        private Point[] MonsterHighlightLocs = new Point[5] { new Point(0,0), new Point(-15, -12), new Point(-10, -6), new Point(0,0), new Point(0,0) };

        #region constructors

        public Monster(IAnimationFactory animationFactory, IRectangleFactory rectFactory, IGraphicFactory graphicFactory, IMediaSet mediaSet)
        {
            _animationFactory = animationFactory;
            _graphicFactory = graphicFactory;
            _mediaSet = mediaSet; 

            _parentRectangleSprite = rectFactory.Create(new Rect(0, 0, 300, 275));
            // Alpha 0 keeps the rectangle itself invisible so only its child sprites show, while
            // it still takes presses.
            _parentRectangleSprite.SetColor(new Color(255, 255, 255, 0));
            _parentRectangleSprite.Pressed += SpritePressed;
            _parentRectangleSprite.PressBegan += SpritePressBegan;
            _parentRectangleSprite.PressEnded += SpritePressEnded;

            _idleSprites = new IAnimation[5];
            _jumpSprites = new IAnimation[5];
            _shakeHeadSprites = new IAnimation[5];
            _openMouthSprites = new IAnimation[5];
            _transformSprites = new IAnimation[5];

            _highlightSprites = new IGraphic[5];

            // Row order must match the MonsterAction ordinals, because rows are looked up with
            // (int)action.
            _allAnimations = new IAnimation[5][];
            _allAnimations[(int)MonsterAction.Idle] = _idleSprites;
            _allAnimations[(int)MonsterAction.Jump] = _jumpSprites;
            _allAnimations[(int)MonsterAction.ShakeHead] = _shakeHeadSprites;
            _allAnimations[(int)MonsterAction.OpenMouth] = _openMouthSprites;
            _allAnimations[(int)MonsterAction.Transform] = _transformSprites;

            _action = MonsterAction.Idle;
            CurrentJumpPoint = 0;
            CurrentPhaseNum = 0;
            // Every slot is still null here, so this assigns null; a visible sprite appears only
            // after a phase is loaded and Location or ChangeMonsterPhase is set.
            CurrentMonsterSprite = _allAnimations[(int)_action][0];
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Frees all six assets of the phase before the current one and does nothing in phase 0;
        /// e.g. after a Transform moves from phase 1 to 2, phase 1's set is disposed. The slots
        /// keep the disposed objects rather than being set to null.
        /// </summary>
        public void DisposePreviousPhase()
        {
            if (CurrentPhaseNum > 0 && CurrentPhaseNum <= _idleSprites.Length)
            {
                _idleSprites[CurrentPhaseNum - 1].Dispose();
                _jumpSprites[CurrentPhaseNum - 1].Dispose();
                _shakeHeadSprites[CurrentPhaseNum - 1].Dispose();
                _openMouthSprites[CurrentPhaseNum - 1].Dispose();
                _transformSprites[CurrentPhaseNum - 1].Dispose();
                _highlightSprites[CurrentPhaseNum - 1].Dispose();
            }
        }

        /// <summary>
        /// Loads CurrentPhaseNum + 1 without changing CurrentPhaseNum; the phase index itself only
        /// advances in anim_Completed after a Transform.
        /// </summary>
        public WaitEvent[] InitializeNextPhase()
        {
          
            return InitializeMonsterPhase(CurrentPhaseNum + 1);
        }

        /// <summary>
        /// Asset names are 1-based, so phaseNumber 0 loads "phase1_idle", "phase1_jump" and so on
        /// through "phase1_hi"; phaseNumber must lie in 0 to 4. Only the idle animation is set to
        /// loop.
        /// </summary>
        public WaitEvent[] InitializeMonsterPhase(int phaseNumber)
        {

            var waitEvntList = new List<WaitEvent>();

            _idleSprites[phaseNumber] = _animationFactory.Create(_mediaSet, "phase" + (phaseNumber + 1) + "_idle", _parentRectangleSprite);
            _idleSprites[phaseNumber].Loop = true;
            waitEvntList.Add(_idleSprites[phaseNumber].Download());

            _jumpSprites[phaseNumber] = _animationFactory.Create(_mediaSet, "phase" + (phaseNumber + 1) + "_jump", _parentRectangleSprite);
            waitEvntList.Add(_jumpSprites[phaseNumber].Download());

            _shakeHeadSprites[phaseNumber] = _animationFactory.Create(_mediaSet, "phase" + (phaseNumber + 1) + "_incorrect", _parentRectangleSprite);
            waitEvntList.Add(_shakeHeadSprites[phaseNumber].Download());

            _openMouthSprites[phaseNumber] = _animationFactory.Create(_mediaSet, "phase" + (phaseNumber + 1) + "_eating", _parentRectangleSprite);
            waitEvntList.Add(_openMouthSprites[phaseNumber].Download());

            _transformSprites[phaseNumber] = _animationFactory.Create(_mediaSet, "phase" + (phaseNumber + 1) + "_levelup", _parentRectangleSprite);
            waitEvntList.Add(_transformSprites[phaseNumber].Download());

            _highlightSprites[phaseNumber] = _graphicFactory.Create(_mediaSet, "phase" + (phaseNumber + 1) + "_hi", _parentRectangleSprite, false);
            waitEvntList.Add(_highlightSprites[phaseNumber].Download());
            _highlightSprites[phaseNumber].Visible = false;

            // Every live animation of every phase is reset to the rectangle's origin and hidden,
            // including the one on screen, so the monster stays hidden until CurrentMonsterSprite
            // is set again.
            foreach (var ma in _allAnimations)
                foreach (var m in ma)
                {
                    if (m != null && !m.IsDisposed)
                    {
                        m.Location = new Point(0, 0);
                        m.Visible = false;
                    }
                }
            
            return waitEvntList.ToArray();
        }

        public WaitEvent JumpToNextStop(int milliseconds = 1000)
        {
            // The index is incremented even when the stage answers with the offscreen location.
            var nextLoc = ParentStage.GetMonsterJumpPoint(++CurrentJumpPoint);
           
            if (nextLoc != SpriteConstants.OffscreenLocation)
            {
                // The arc peaks 130 above the start, halfway across; e.g. from (100, 400) to (300,
                // 400) the middle point is (200, 270).
                var midLoc = new Point(Location.X + (nextLoc.X - Location.X) / 2, (Location.Y - 130));

                // The jump animation's wait event is dropped; callers wait on the arc's event
                // instead.
                ChangeMonsterPhase(MonsterAction.Jump);
                return _parentRectangleSprite.ArcTo(nextLoc, midLoc, milliseconds, 200);
                
            }
            else
            {
                // Null signals that the stage has no further stop; callers must check for it.
                return null;
            }
        }

        public WaitEvent EatItem()
        {
            return ChangeMonsterPhase(MonsterAction.OpenMouth);
        }

        public WaitEvent ShakeHead()
        {
            return ChangeMonsterPhase(MonsterAction.ShakeHead);
        }

        /// <summary>
        /// The Stage is switched first, so the saved position is reapplied in the new background's
        /// coordinates, shifted 800 left to start off to one side. E.g. from (500, 300) the start
        /// is (-300, 300), and with point 0 at (100, 300) the middle point is (-100, 170).
        /// </summary>
        public WaitEvent MoveToNextStage(Stage nextStage, int milliseconds = 1000)
        {
            var currentLocation = Location;

            ChangeParentStage(nextStage);
            // Going through the Location setter also sets a sprite if none is current.
            Location = currentLocation - new Point(800, 0);
            var nextLoc = nextStage.GetMonsterJumpPoint(0);

            if (nextLoc != SpriteConstants.OffscreenLocation)
            {
                var midLoc = new Point(Location.X + (nextLoc.X - Location.X) / 2, (Location.Y - 130));

                // Reset only when the stage supplies a valid first point.
                CurrentJumpPoint = 0;

                ChangeMonsterPhase(MonsterAction.Jump);
                return _parentRectangleSprite.ArcTo(nextLoc, midLoc, milliseconds, 400);

            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Plays the level-up animation; the move to the next phase index happens when it
        /// completes.
        /// </summary>
        public WaitEvent ChangeToNextMonsterPhase()
        {
            return ChangeMonsterPhase(MonsterAction.Transform);
        }


        #endregion

        #region SpritePressMethods

        private void SpritePressed(object sender, PressEventArgs args)
        {
            _pressed.RaiseEvent(sender, args);
        }

        private void SpritePressBegan(object sender, PressEventArgs args)
        {

            // Highlight is shown before subscribers run, so they see IsHighlighted as true.
            Highlight();
            _pressBegan.RaiseEvent(sender, args);
        }

        private void SpritePressEnded(object sender, PressEventArgs args)
        {

            // Highlight is hidden before subscribers run, so they see IsHighlighted as false.
            Unhighlight();
            _pressEnded.RaiseEvent(sender, args);
            
        }
        #endregion

        #region AnimationHandlers

        /// <summary>
        /// The slot for this action in the current phase must already be loaded. The completion
        /// handler is attached on every call and removed again in anim_Completed.
        /// </summary>
        public WaitEvent ChangeMonsterPhase(MonsterAction action)
        {
            _action = action;
            CurrentMonsterSprite = _allAnimations[(int)_action][CurrentPhaseNum];
            CurrentMonsterSprite.Completed += anim_Completed;
            return _currentAnimationWaitEvent;
        }

        /// <summary>
        /// Runs when any action animation completes, then always switches back to Idle, which
        /// reattaches this handler to the idle animation.
        /// </summary>
        private void anim_Completed(object sender, EventArgs e)
        {
            var currentAnimation = sender as IAnimation; 
            if (currentAnimation != null)
            {
                currentAnimation.Completed -= anim_Completed;
            }

            // _allAnimations[0].Length is 5, so the phase stops at 4; e.g. a Transform completing
            // in phase 1 leaves the monster idling in phase 2, while one in phase 4 stays in phase
            // 4.
            if (_action == MonsterAction.Transform && CurrentPhaseNum < _allAnimations[0].Length - 1)
            {
                CurrentPhaseNum++;
               
            }
            
            ChangeMonsterPhase(MonsterAction.Idle);
        }
        #endregion


        #region Public Events
        /// <summary>
        ///     Fires when the item is pressed initially. 
        /// </summary>
        public event EventHandler<PressEventArgs> PressBegan
        {
            add { _pressBegan += value; }
            remove { _pressBegan -= value; }
        }

        /// <summary>
        ///     Fires when the item is released. 
        /// </summary>
        public event EventHandler<PressEventArgs> PressEnded
        {
            add { _pressEnded += value; }
            remove { _pressEnded -= value; }
        }

        /// <summary>
        ///     Fires when a full press event has occurred.
        /// </summary>
        public event EventHandler<PressEventArgs> Pressed
        {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }
        #endregion

        #region IDisposable implementation
        public void Dispose()
        {

            // Disposes each non-null animation across all actions and phases.
            foreach (var a in _allAnimations)
                foreach (var m in a)
                {
                    if (m != null)
                    {      
                    m.Dispose();
                    }
                }
        }
        #endregion
        #region Highlight Members

        /// <summary>
        /// Set by Highlight and Unhighlight; the setter is also public.
        /// </summary>
        public bool IsHighlighted { get; set; }

        public void Highlight()
        {
                // Uses the current phase's graphic and offset, so that phase must already be
                // initialized.
                _highlightSprites[CurrentPhaseNum].Location = MonsterHighlightLocs[CurrentPhaseNum];
                _highlightSprites[CurrentPhaseNum].Visible = true;
                IsHighlighted = true;
        }

        public void Unhighlight()
        {
                _highlightSprites[CurrentPhaseNum].Visible = false;
                IsHighlighted = false;
        }

        #endregion


    }
}
