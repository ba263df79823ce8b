/*
 * Moves several sprites to target points and then continues to the OnSpritesMoveEnded module. At
 * interaction 0 it starts one move per sprite, plus an optional sound, and registers each with
 * WaitFor. At interaction 1 it calls FinishModule, and at any other interaction it repeats.
 * Destinations, Times and EaseTypes are matched to Sprites by index, and missing or short arrays
 * fall back to defaults.
 */
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using System;

namespace Imagine.Activities.FluentReader
{
    using Interface.Sprites.Extensions;
    using Imagine.Interface.Factory;

    class MoveSpritesModule : BaseMultiStateActivityModule
    {
        ISprite[] _sprites;
        IAudio _moveAudio;

        public ISprite[] Sprites
        {
            get { return _sprites; }
            set
            {
                // Write-once. A second assignment throws even when the new value equals the
                // current one, but assigning null while unset leaves it settable.
                if (this._sprites != null)
                    throw new InvalidOperationException("Cannot change Sprites after it has been set the first time.");
                _sprites = value;
            }
        }

        public Point[] Destinations { get; set; }
        public int[] Times { get; set; }
        public EaseType[] EaseTypes { get; set; }

        public IAudio MoveAudio
        {
            get { return _moveAudio; }
            set
            {
                // Only the first non-null value is kept and registered as downloadable. Setting
                // null first leaves the property open for a later value.
                if (_moveAudio == null)
                {
                    _moveAudio = value;
                    if (_moveAudio != null)
                        AddDownloadable(_moveAudio);
                }
                else
                    throw new Exception("MoveAudio cannot be changed once set.");
            }
        }

        public IActivityModule OnSpritesMoveEnded
        {
            get { return Connections["OnSpritesMoveEnded"]; }
            set { Connections["OnSpritesMoveEnded"] = value; }
        }

        public MoveSpritesModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar)
            : base(stateManager, audioManager, timeoutManager, navbar)
        {
        }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                // Make activity wait for each of the Sprites to move.
                case 0:
                    if (Sprites == null)
                    {
                        // Replacing null with an empty array turns the loop into a no-op, and
                        // through the write-once setter it also blocks any later change to
                        // Sprites.
                        Sprites = new ISprite[0];
                    }

                    for (int i = 0; i < Sprites.Length; i++)
                    {
                        ISprite sprite = Sprites[i];
                        // Example: with three sprites and two Destinations, sprite 2 stays at its
                        // current Location, gets time 0 and eases with EaseType.Auto.
                        Point destination = (Destinations != null && i < Destinations.Length) ?
                            Destinations[i] :
                            sprite.Location;
                        int time = (Times != null && i < Times.Length) ?
                            Times[i] :
                            0;
                        EaseType easetype = (EaseType)((EaseTypes != null && i < EaseTypes.Length) ?
                            (int)EaseTypes[i] :
                            (int)EaseType.Auto);

                        _stateManager.WaitFor(sprite.MoveTo(destination, time, easetype));
                    }

                    // The sound is also passed to WaitFor, so it is registered alongside the
                    // moves.
                    if (MoveAudio != null)
                        _stateManager.WaitFor(_audioManager.Play(MoveAudio, false));
                    break;

                // Finish
                case 1:
                    this.FinishModule(OnSpritesMoveEnded);
                    break;

                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
