/*
 * Builds glossary components from a fixed set of factories and services captured at construction,
 * passing each Create call's media set, location and parent sprite through to the component. A
 * test variant of the factory builds a test subclass of the component instead. That subclass
 * exposes the component's container, card, icon card and close button sprites as read-only
 * properties so tests can inspect them.
 */
using Imagine.Activities;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using CustomTypes = QuaviTix;

namespace Imagine.Framework.Components.Factory
{
    /// <summary>
    /// The constructor only stores its arguments, so every Create call shares the same factory
    /// instances.
    /// </summary>
    public class GlossaryComponentFactory : IGlossaryComponentFactory
    {
        protected readonly GameObjectBase GameObjectBase;
        protected readonly IGraphicFactory GraphicFactory;
        protected readonly IButtonFactory ButtonFactory;
        protected readonly ITextFactory TextFactory;
        protected readonly IAudioFactory AudioFactory;
        protected readonly IAudioManager AudioManager;
        protected readonly IMediaSetFactory MediaSetFactory;
        protected readonly IRectangleFactory RectangleFactory;

        public GlossaryComponentFactory(GameObjectBase gameObject, IGraphicFactory graphicFactory, IButtonFactory buttonFactory, ITextFactory textFactory, IAudioFactory audioFactory, IAudioManager audioManager, IMediaSetFactory mediaSetFactory, IRectangleFactory rectangleFactory)
        {
            GameObjectBase = gameObject;
            GraphicFactory = graphicFactory;
            ButtonFactory = buttonFactory;
            TextFactory = textFactory;
            AudioFactory = audioFactory;
            AudioManager = audioManager;
            MediaSetFactory = mediaSetFactory;
            RectangleFactory = rectangleFactory;
        }

        /// <summary>
        /// Each call builds a new component; the stored media set factory is not passed on, only
        /// the media set given here.
        /// </summary>
        public IGlossaryComponent Create(Interface.Media.IMediaSet mediaSet, CustomTypes.Point location, ISprite parent)
        {
            return new GlossaryComponent(GameObjectBase, GraphicFactory, ButtonFactory, TextFactory, AudioFactory, AudioManager, mediaSet, RectangleFactory, location, parent);
        }
    }

    /// <summary>
    /// Listing IGlossaryComponentFactory again makes calls through that interface map to the hiding
    /// Create below rather than the base one.
    /// </summary>
    public class GlossaryComponentFactoryForTest : GlossaryComponentFactory, IGlossaryComponentFactory
    {
        public GlossaryComponentFactoryForTest(GameObjectBase gameObject, IGraphicFactory graphicFactory, IButtonFactory buttonFactory, ITextFactory textFactory, IAudioFactory audioFactory, IAudioManager audioManager, IMediaSetFactory mediaSetFactory, IRectangleFactory rectangleFactory)
            : base(gameObject, graphicFactory, buttonFactory, textFactory, audioFactory, audioManager, mediaSetFactory, rectangleFactory)
        {
        }

        /// <summary>
        /// Because this method hides rather than overrides, a caller holding the instance as a
        /// GlossaryComponentFactory gets the plain component. Only calls through the interface or
        /// through this type get the test component.
        /// </summary>
        new public IGlossaryComponent Create(Interface.Media.IMediaSet mediaSet, CustomTypes.Point location, Interface.Sprites.ISprite parent)
        {
            return new GlossaryComponentForTest(GameObjectBase, GraphicFactory, ButtonFactory, TextFactory, AudioFactory, AudioManager, mediaSet, RectangleFactory, location, parent);
        }
    }

    /// <summary>
    /// Adds no behavior of its own; the constructor arguments pass straight to GlossaryComponent.
    /// </summary>
    public class GlossaryComponentForTest : GlossaryComponent, IGlossaryComponentForTest
    {
        public GlossaryComponentForTest(GameObjectBase gameObject, IGraphicFactory graphicFactory, IButtonFactory buttonFactory, ITextFactory textFactory, IAudioFactory audioFactory, IAudioManager audioManager, Interface.Media.IMediaSet mediaSet, IRectangleFactory rectangleFactory, CustomTypes.Point location, Interface.Sprites.ISprite parent)
            : base(gameObject, graphicFactory, buttonFactory, textFactory, audioFactory, audioManager, mediaSet, rectangleFactory, location, parent)
        {
        }

        /// <summary>
        /// Each getter returns the inherited field's current value, so it reflects whatever the
        /// component has assigned by the time it is read.
        /// </summary>
        public ISprite GlossaryContainer
        {
            get { return _glossaryContainer; }
        }

        public ISprite GlossaryCard
        {
            get { return _glossaryCard; }
        }

        public ISprite GlossaryCardWithIcon
        {
            get { return _glossaryCardWithIcon; }
        }

        public ISprite CloseButton
        {
            get { return _closeButton; }
        }
    }
}
