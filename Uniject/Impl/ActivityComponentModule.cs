/*
 * Tells a Zenject container which concrete class to build for each factory and provider interface
 * that activity code asks for. InstallBindings only records these choices; classes are built
 * later, when something first resolves the interface. Most lines map an interface straight to one
 * class. The drag-to-order, book and glossary factories instead go through a lambda that asks the
 * automation detector which class to return. Everything bound here is shared, so any state a bound
 * class keeps is seen by all of its users.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Zenject;

namespace Uniject.Impl
{
    /// <summary>
    /// Registers the activity component factories with Zenject. Each interface resolves to one
    /// shared instance per container.
    /// </summary>
    public class ActivityComponentModule : Installer
    {
        /// <summary>
        /// Takes no arguments; the container the bindings go into is reached through the inherited
        /// Container property.
        /// </summary>
        public ActivityComponentModule()
        {
        }

        /// <summary>
        /// Each interface is bound once here, so no interface has two competing bindings in this
        /// module.
        /// </summary>
        public override void InstallBindings()
        {
            Container.Bind<IAnimationFactory>().ToSingle<Imagine.Activities.Sprites.AnimationFactory>();
            Container.Bind<IBoosterFactory>().ToSingle<Imagine.Framework.Sprites.Factories.BoosterFactory>();
            Container.Bind<IButtonFactory>().ToSingle<Imagine.Activities.Sprites.ButtonFactory>();
            Container.Bind<IGraphicFactory>().ToSingle<Imagine.Activities.Sprites.GraphicFactory>();
            Container.Bind<IKeyboardFactory>().ToSingle<Imagine.Activities.Sprites.KeyboardFactory>();
            Container.Bind<IMicVisualizerFactory>().ToSingle<Imagine.Activities.Sprites.MicVisualizerFactory>();
            Container.Bind<IParticleSystemFactory>().ToSingle<Imagine.Activities.Sprites.ParticleSystemFactory>();
            Container.Bind<IRectangleFactory>().ToSingle<Imagine.Activities.Sprites.RectangleFactory>();
            Container.Bind<ITextAreaFactory>().ToSingle<Imagine.Activities.Sprites.TextAreaFactory>();
            Container.Bind<ITextInputFactory>().ToSingle<Imagine.Activities.Sprites.TextInputFactory>();
            Container.Bind<IVideoFactory>().ToSingle<Imagine.Activities.Sprites.VideoFactory>();
            Container.Bind<IAudioFactory>().ToSingle<Imagine.Activities.Media.AudioFactory>();
            // BlinkManager calls Create on this factory once, in its constructor, so every blink
            // manager the container builds draws its timer from this one shared factory instance.
            Container.Bind<IActivityTimerFactory>().ToSingle<Imagine.Activities.ActivityTimerFactory>();
            Container.Bind<IMediaSetFactory>().ToSingle<Imagine.Activities.MediaSetFactory>();
            Container.Bind<ITextFactory>().ToSingle<Imagine.Activities.Sprites.TextFactory>();
            // The factory keeps no state and each Create overload returns a new
            // AudioSyncHighlighter, so sharing one factory never makes callers share a
            // highlighter.
            Container.Bind<IAudioSyncHighlighterFactory>().ToSingle<Imagine.Framework.Components.Factory.AudioSyncHighlighterFactory>();
            Container.Bind<IVerticalScrollPaneFactory>().ToSingle<Imagine.Framework.Components.Factory.VerticalScrollPaneFactory>();
            Container.Bind<IProgressDotsFactory>().ToSingle<Imagine.Activities.Sprites.ProgressDotsFactory>();
            Container.Bind<ISelectableTextFactory>().ToSingle<Imagine.Framework.Components.Factory.SelectableTextFactory>();
            Container.Bind<IParagraphWithHotspotsFactory>().ToSingle<Imagine.Framework.Components.Factory.ParagraphWithHotspotsFactory>();
            Container.Bind<ISpanishRewardScreenFactory>().ToSingle<Imagine.Framework.Components.Factory.SpanishRewardScreenFactory>();
            Container.Bind<IMultipleChoiceFactory>().ToSingle<Imagine.Framework.Components.Factory.MultipleChoiceFactory>();
            Container.Bind<IResizableBoxFactory>().ToSingle<Imagine.Framework.Components.Factory.ResizableBoxFactory>();
            Container.Bind<IProgressTimerFactory>().ToSingle<Imagine.Framework.Components.Factory.ProgressTimerFactory>();
            // Unlike its neighbours, this binds a data provider rather than a factory, and it too
            // is a single shared instance.
            Container.Bind<IBookDynamicDataProvider>().ToSingle<Imagine.Activities.BookDynamicDataProvider>();
            Container.Bind<IParagraphWithBoxesFactory>().ToSingle<Imagine.Framework.Components.Factory.ParagraphWithBoxesFactory>();
            Container.Bind<IFallingItemsComponentFactory>().ToSingle<Imagine.Framework.Components.Factory.FallingItemsComponentFactory>();
            Container.Bind<IDragAndDropFactory>().ToSingle<Imagine.Framework.Components.Factory.DragAndDropFactory>();
            Container.Bind<IMultipleCorrectFactory>().ToSingle<Imagine.Framework.Components.Factory.MultipleCorrectFactory>();
            Container.Bind<ISelectableTableFactory>().ToSingle<Imagine.Framework.Components.Factory.SelectableTableFactory>();
            // Both concrete drag-to-order factories are registered so that the method below can
            // resolve either one as a single instance.
            Container.Bind<Imagine.Framework.Components.Factory.DragToOrderForTestFactory>().ToSingle();
            Container.Bind<Imagine.Framework.Components.Factory.DragToOrderFactory>().ToSingle();
            // The choice is made once, on first resolve, because the binding is a singleton. The
            // test factory is used only when automation is detected at that moment.
            Container.Bind<IDragToOrderFactory>().ToSingleMethod<IDragToOrderFactory>(ctx =>
            {
                // The detector is resolved inside the lambda, not at install time, so its binding
                // can come from another installer; if nothing binds it, the first resolve of
                // IDragToOrderFactory fails there.
                if (Container.Resolve<Imagine.Automation.Interface.IAutomationDetector>().IsAutomation)
                {
                    return Container.Resolve<Imagine.Framework.Components.Factory.DragToOrderForTestFactory>();
                }

                // Both branches return the instance shared with the concrete bindings above. For
                // example, outside automation, code that asks for DragToOrderFactory directly gets
                // the same object as code that asks for IDragToOrderFactory.
                return Container.Resolve<Imagine.Framework.Components.Factory.DragToOrderFactory>();
            });

            Container.Bind<ITickerTapeVisualizerFactory>().ToSingle<Assets.Source.Framework.Components.Factory.TickerTapeVisualizerFactory>();
            // WordSplitterFactory is bound by its simple name, so it resolves through the file's
            // usings.
            Container.Bind<IWordSplitterFactory>().ToSingle<WordSplitterFactory>();
            // Keyboard, audio player and blur slider factories are plain one-to-one bindings with
            // no automation switch.
            Container.Bind<IGameKeyboardComponentFactory>().ToSingle<Imagine.Framework.Components.Factory.GameKeyboardComponentFactory>();
            Container.Bind<IAudioPlayerFactory>().ToSingle<Assets.Source.Framework.Components.Factory.AudioPlayerFactory>();
            Container.Bind<IBlurSliderFactory>().ToSingle<Assets.Source.Framework.Components.Factory.BlurSliderFactory>();
            // Books and their glossaries come, as drag-to-order does, from the factories whose
            // components the automation tests read.
            Container.Bind<IBookFactory>().ToSingleMethod<IBookFactory>(ctx =>
                Container.Resolve<Imagine.Automation.Interface.IAutomationDetector>().IsAutomation
                    ? Container.Resolve<Assets.Source.Framework.Components.Factory.BookFactoryForTest>()
                    : Container.Resolve<Assets.Source.Framework.Components.Factory.BookFactory>());
            // Unlike the drag-to-order pair, the book and glossary factories, normal and test, are
            // not bound to themselves in this module. These Resolve calls therefore rely on
            // bindings made elsewhere, or on the container building the concrete class without
            // one.
            Container.Bind<Imagine.Interface.Components.IGlossaryComponentFactory>().ToSingleMethod<Imagine.Interface.Components.IGlossaryComponentFactory>(ctx =>
                Container.Resolve<Imagine.Automation.Interface.IAutomationDetector>().IsAutomation
                    ? Container.Resolve<Imagine.Framework.Components.Factory.GlossaryComponentFactoryForTest>()
                    : Container.Resolve<Imagine.Framework.Components.Factory.GlossaryComponentFactory>());
        }
    }
}
