using Imagine.Interface.Primitives;
using Newtonsoft.Json;
using QuaviTix.Effects;
using QuaviTix;
using SilenusMesh;
using Uniject.ActivityFramework;
using Uniject.Impl;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The engine side of an animation sprite. The animation info (JSON) describes the frames,
    /// which are built as meshes over the sprite atlas texture; one mesh is shown at a time.
    /// </summary>
    /// <remarks>
    /// Effects are not rendered by shaders here: a fill effect tints the animation with its fill
    /// colour, and removing the effect shows it untinted again.
    /// </remarks>
    public class UnityAnimationController : UnitySpriteController, IAnimationController
    {
        private static readonly Color Untinted = new Color(255, 255, 255, 255);

        private SilenusAnimationInfo _info;
        private AnimationMesh _animationMesh;
        private ITexture2D _texture;
        private IMaterial _material;
        private IAudioSource _audioSource;
        private IEffect _effect;

        public UnityAnimationController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger)
            : base(gameObjectFactory, tween, logger)
        {
        }

        /// <summary>
        /// The natural size of the animation, from its info.
        /// </summary>
        public override float ActualWidth
        {
            get { return _info == null ? 0 : _info.Width; }
        }

        public override float ActualHeight
        {
            get { return _info == null ? 0 : _info.Height; }
        }

        public double HorizontalScale
        {
            set
            {
                if (_animationMesh != null)
                    _animationMesh.HorizontalScale = value;
            }
        }

        public double VerticalScale
        {
            set
            {
                if (_animationMesh != null)
                    _animationMesh.VerticalScale = value;
            }
        }

        public double FrameRate
        {
            get { return _info.FrameRate; }
        }

        public int TotalFrames
        {
            get { return _info.Frames == null ? 0 : _info.Frames.Count; }
        }

        public void InitializeEmpty()
        {
            GameObject.GetUtilities().AddSimplePlane(1, 1);
        }

        /// <summary>
        /// Reads the animation info; throws InvalidAnimationInfoException when the JSON cannot be
        /// read.
        /// </summary>
        public void InitializeAnimationInfo(string json)
        {
            try
            {
                _info = JsonConvert.DeserializeObject<SilenusAnimationInfo>(json);
            }
            catch (JsonException e)
            {
                throw new InvalidAnimationInfoException("Animation info could not be read.", e) { InvalidJSON = json };
            }

            if (_info == null)
                throw new InvalidAnimationInfoException("Animation info is empty.") { InvalidJSON = json };
        }

        /// <summary>
        /// Puts the sprite atlas on the animation's material.
        /// </summary>
        public void InitializeBitmap(ITexture2D texture, bool destroyTexture)
        {
            _texture = texture;
            GameObject.GetUtilities().ApplyTexture(texture, out _material);
        }

        /// <summary>
        /// Builds the frame meshes; needs the info and the bitmap first.
        /// </summary>
        public void InitializeAnimation()
        {
            _animationMesh = new AnimationMesh(GameObject, _info);
        }

        public void InitializeAnimationAudio(IAudioClip audioClip)
        {
            _audioSource = GameObject.Component<IAudioSource>();
            _audioSource.Clip = audioClip;
        }

        public void ApplyEffect(IEffect effect)
        {
            _effect = effect;
            var fill = effect as FillEffect;
            SetColor(fill != null ? fill.FillColor : Untinted);
        }

        public void SetBitmapFilterMode(UnityEngine.FilterMode filterMode)
        {
            if (_texture != null)
                _texture.FilterMode = filterMode;
        }

        public void SetColor(Color color)
        {
            GameObject.GetUtilities().SetPlaneColor(color.ToUnityColor());
        }

        /// <summary>
        /// Shows the frame and returns the frame shown; a frame out of range leaves the last one
        /// shown.
        /// </summary>
        public int Update(int frame)
        {
            return _animationMesh == null ? -1 : _animationMesh.UpdateMesh(frame);
        }

        /// <summary>
        /// Starts the animation's audio when a sound starts on this frame.
        /// </summary>
        public void PlayAudio(int frame)
        {
            if (_audioSource == null || _info == null || _info.Sounds == null)
                return;

            foreach (var sound in _info.Sounds)
            {
                if (sound.StartFrame == frame)
                {
                    _audioSource.Time = 0;
                    _audioSource.Play();
                    return;
                }
            }
        }

        /// <summary>
        /// The frame meshes are rebuilt on every frame, so the flip is kept by the mesh builder.
        /// </summary>
        public override void FlipHorizontally()
        {
            if (_animationMesh != null)
                _animationMesh.FlipHorizontally();
        }

        public override void Dispose()
        {
            if (_animationMesh != null)
            {
                _animationMesh.Dispose();
                _animationMesh = null;
            }
            base.Dispose();
        }
    }
}
