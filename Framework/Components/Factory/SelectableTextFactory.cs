/*
 * Turns a string into a selectable text component; the TextFactory given to the constructor is
 * stored once and reused for every component this factory builds.
 */
#region

using Imagine.Activities.Sprites;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class SelectableTextFactory : ISelectableTextFactory
    {
        protected readonly TextFactory _textFactory;

        /// <summary>
        /// The factory is stored as given, with no null check at construction.
        /// </summary>
        public SelectableTextFactory(TextFactory factory)
        {
            _textFactory = factory;
        }

        /// <summary>
        /// Each call builds a new SelectableText that shares this factory's TextFactory.
        /// </summary>
        public ISelectableText Create(string txt)
        {
            return new SelectableText(txt, _textFactory);
        }
    }
}
