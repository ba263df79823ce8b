#region

using Lanvania.Activities.Sprites;
using Lanvania.Framework.Components.Implementation;
using Lanvania.Interface.Components;
using Lanvania.Interface.Factory;

#endregion

namespace Lanvania.Framework.Components.Factory
{
    public class SelectableTextFactory : ISelectableTextFactory
    {
        protected readonly TextFactory _textFactory;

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
