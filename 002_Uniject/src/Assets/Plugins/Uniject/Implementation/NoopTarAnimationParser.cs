using QuaviTix.Tasks;
using Uniject;


namespace Assets.Plugins.Uniject.Implementation
{
    public partial class NoopTarAnimationParser : ITarAnimationParser
    {
        /// <summary>
        /// Takes no dependencies and does no work.
        /// </summary>
        public NoopTarAnimationParser ()
        {
        }
    }
}
