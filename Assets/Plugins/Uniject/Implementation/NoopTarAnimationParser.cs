/*
 * A partial ITarAnimationParser class whose parameterless constructor does nothing and sets up no
 * state.
 */
using QuaviTix.Tasks;
using Uniject;
using Imagine.Interface.Media;


namespace Assets.Plugins.Uniject.Implementation
{
    public partial class NoopTarAnimationParser : ITarAnimationParser
    {
        public NoopTarAnimationParser ()
        {
        }
    }
}
