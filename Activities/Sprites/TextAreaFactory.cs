/*
 * Creates text areas, giving each new TextArea the same injected controller factory and rectangle
 * factory.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.StateChange;
using Uniject;

namespace Imagine.Activities.Sprites
{
    public class TextAreaFactory : ITextAreaFactory
    {
        private readonly ITextAreaControllerFactory _textAreaControllerFactory;
        private readonly IRectangleFactory _rectangleFactory;

        public TextAreaFactory(IRectangleFactory rectangleFactory, ITextAreaControllerFactory textAreaControllerFactory)
        {
            _rectangleFactory = rectangleFactory;
            _textAreaControllerFactory = textAreaControllerFactory;
        }

        /// <summary>
        /// Each call returns a new instance.
        /// </summary>
        public ITextArea Create()
        {
            return new TextArea(_textAreaControllerFactory, _rectangleFactory);
        }
    }
}
