/*
 * Builds move, resize and opacity tweens for a sprite controller. Each tween gets the injected
 * pause manager and the caller's update callback through its constructor, and the rest of its
 * settings through an object initializer.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;

namespace Imagine.Activities
{
    public class TweenFactory
    {
        private readonly PauseManager _pauseManager;

        public TweenFactory(PauseManager pauseManager)
        {
            _pauseManager = pauseManager;
        }

        /// <summary>
        /// Positions are doubles and time is a float; easing defaults to Linear when omitted.
        /// </summary>
        public MoveTween CreateMoveTween(ISpriteController spriteController, System.Action<object> updateCallback, string name, double startPosition, double endPosition, float time, bool isLocal, bool ignoreZ, EaseType easeType = EaseType.Linear)
        {
            return new MoveTween(spriteController, _pauseManager, updateCallback)
            {
                Name = name,
                StartPosition = startPosition,
                EndPosition = endPosition,
                Time = time,
                IsLocal = isLocal,
                IgnoreZ = ignoreZ,
                EaseType = easeType,
            };
        }

        /// <summary>
        /// Unlike the move tween, time comes before the sizes, easing must be given, IgnoreZ
        /// defaults to false and no Name is set.
        /// </summary>
        public ResizeTween CreateResizeTween(ISpriteController spriteController, System.Action<object> updateCallback, float time, double startSize, double endSize, EaseType easeType, bool ignoreZ = false)
        {
            return new ResizeTween(spriteController, _pauseManager, updateCallback)
            {
                Time = time,
                StartSize = startSize,
                EndSize = endSize,
                EaseType = easeType,
                IgnoreZ = ignoreZ,
            };  
        }

        /// <summary>
        /// The opacity values go to StartAlphaValue and EndAlphaValue; neither easing nor IgnoreZ
        /// is set here.
        /// </summary>
        public OpacityTween CreateOpacityTween(ISpriteController spriteController, System.Action<object> updateCallback, string name, float time, double startOpacity, double endOpacity)
        {
            return new OpacityTween(spriteController, _pauseManager, updateCallback)
            {
                Name = name,
                Time = time,
                StartAlphaValue = startOpacity,
                EndAlphaValue = endOpacity,
            };
            
        }
    }
}
