/*
 * Factory that creates a UnityNativeMoviePlugin from the game object and movie texture. Each call
 * returns a new plugin instance.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
	public class UnityMoviePluginFactory : IMoviePluginFactory
	{
		private readonly ILogger _logger;

		public UnityMoviePluginFactory(ILogger logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Only gameObject and movieTexture are passed to the plugin.
		/// </summary>
		public IMoviePlugin Create(GameObjectBase gameObject, IMovieTexture movieTexture, string url, byte[] data)
		{
			IMoviePlugin plugin = new UnityNativeMoviePlugin(gameObject, movieTexture);
			return plugin;
		}
	}
}
