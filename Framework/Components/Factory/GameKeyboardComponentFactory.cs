/*
 * Hands out game keyboard components that all share one keyboard controller, created when the
 * factory is constructed, together with the injected application.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

using Imagine.Framework.Components.Implementation;


using Uniject;

namespace Imagine.Framework.Components.Factory
{
    public class GameKeyboardComponentFactory : IGameKeyboardComponentFactory
    {
		#region Members

        protected readonly IGameKeyboardController _gameKeyboardController;
        protected readonly IApplication _application;

		#endregion

		#region Constructor
        public GameKeyboardComponentFactory(IGameKeyboardControllerFactory gameKeyboardControllerFactory, IApplication application)
        {
            // The controller factory is called only here, so every component from Create gets this
            // same controller instance.
            _gameKeyboardController = gameKeyboardControllerFactory.Create();
            _application = application;
        }
		#endregion
		
		#region IGameKeyboardFactory implementation
		
        public IGameKeyboardComponent Create()
        {
            GameKeyboardComponent gkc = new GameKeyboardComponent(_gameKeyboardController, _application);

            return gkc;
        }
		
		#endregion
    }
}
