using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.Sprites
{
	/// <summary>
	/// <para>Provides a way to create and store sprites.</para>
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class SpriteAssetManager<T> : ISpriteAssetManager<T> where T : class, ISprite
	{
		/// <summary>
		/// Maps each key to its sprite. A key may map to null once the indexer has read or reserved
		/// it without creating anything.
		/// </summary>
		private readonly Dictionary<string, T> _dict;
		private readonly IAnimationFactory     _animationFactory;
		private readonly ITextFactory          _textFactory;
		private readonly IVideoFactory         _videoFactory;
		private readonly IGraphicFactory       _graphicFactory;
		private readonly IStateManager         _stateManager;
		private          IMediaSet             _mediaSet;
		private readonly IAudioManager         _audioManager;
		private          Type                  _type;

		/// <summary>
		/// Initializes a new instance of the SpriteAssetManager class.
		/// </summary>
		/// <param name="animationFactory"></param>
		/// <param name="textFactory"></param>
		/// <param name="videoFactory"></param>
		/// <param name="graphicFactory"></param>
		/// <param name="stateManager"></param>
		/// <param name="mediaSet"></param>
		/// <param name="audioManager"></param>
		public SpriteAssetManager(IAnimationFactory animationFactory, ITextFactory textFactory, IVideoFactory videoFactory, IGraphicFactory graphicFactory, IStateManager stateManager, IMediaSet mediaSet,
								  IAudioManager audioManager)
		{
			_animationFactory   = animationFactory;
			_textFactory        = textFactory;
			_videoFactory       = videoFactory;
			_graphicFactory     = graphicFactory;
			_stateManager       = stateManager;
			_mediaSet           = mediaSet;
			_audioManager       = audioManager;
			_dict               = new Dictionary<string, T>();
			_type               = typeof( T );
		}


		/// <summary>
		/// Provides access, but does not create.
		/// </summary>
		public T this[string str]
		{
			get
			{
				// Reading an unknown key adds it with a null value, so a later ContainsKey on that
				// key returns true even though no sprite exists.
				if( _dict.ContainsKey( str ) == false )
					_dict.Add( str, null );

				return _dict[str];
			}
			set
			{
				if( _dict.ContainsKey( str ) == false )
					_dict.Add( str, null );

				_dict[str] = value;
			}
		}


		/// <summary>
		/// Creates a new sprite of type T based on mediaName.
		/// </summary>
		/// <param name="mediaName"></param>
		public void Add(string mediaName)
		{
			Add( mediaName, mediaName, null, null, false );
		}


		/// <summary>
		/// Creates a new sprite of type T based on mediaName.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="mediaName"></param>
		/// <param name="parent"></param>
		/// <param name="mediaSet"></param>
		/// <param name="loop"></param>
		public void Add(string key, string mediaName, ISprite parent = null, IMediaSet mediaSet = null, bool loop = false)
		{
			// This should be better, with no danger of a memory leak.
			if( _dict.ContainsKey( key ) )
			{
				// A key reserved through the indexer holds null, so the old value is checked
				// before it is disposed.
				if( _dict[key] != null )
					_dict[key].Dispose();
				_dict.Remove( key );
			}

			// A media set passed by the caller wins over the one held by the manager; only a null
			// argument falls back to the current target set.
			mediaSet = mediaSet ?? _mediaSet;

			// T is matched exactly, so a type that merely derives from one of these interfaces
			// still reaches the exception below.
			if( typeof( T ) == typeof( IAnimation ) )
			{
				_dict[key] = _animationFactory.Create( mediaSet, mediaName, parent ) as T;
			}
			else if( typeof( T ) == typeof( IGraphic ) )
				_dict[key] = _graphicFactory.Create( mediaSet, mediaName, parent, false ) as T;
			else if( typeof( T ) == typeof( IVideo ) )
				_dict[key] = _videoFactory.Create( _audioManager, mediaSet, mediaName, parent ) as T;
			else if( typeof( T ) == typeof( IText ) )
				_dict[key] = _textFactory.Create( parent ) as T;
			else
				throw new ArgumentException( "Don't know how to handle media of type " + typeof( T ).Name );

			// Only downloadable sprites block the activity state; other sprites are usable as soon
			// as the factory returns them.
			if( _dict[key] is IDownloadable )
			{
				var downloadEvent = (_dict[key] as IDownloadable).Download();

				// ReSharper disable once InconsistentlySynchronizedField
				_stateManager.WaitFor( downloadEvent );
			}
		}


		/// <summary>
		/// Determines whether the SpriteAssetManager contains the specified key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool ContainsKey(string key)
		{
			return _dict.ContainsKey( key );
		}


		/// <summary>
		/// Destroys the named sprite resources.
		/// </summary>
		public void Dispose(params string[] keys)
		{
			Dispose((IEnumerable<string>)keys);
		}

		/// <summary>
		/// Destroy all sprite resources or list of sprite resources
		/// </summary>
		/// <param name="keys"></param>
		public void Dispose(IEnumerable<string> keys = null)
		{
			// Keys are copied into a list first, because removing entries while enumerating the
			// dictionary itself would throw.
			var keysCopy = keys != null
				? keys.Where( ContainsKey ).ToList()
				: _dict.Keys.ToList();

			foreach( var key in keysCopy )
			{
				// A live sprite is only disposed here and stays in the dictionary; it is removed
				// on a later call once IsDisposed reports true.
				if( _dict[key] != null && _dict[key].IsDisposed == false )
				{
					_dict[key].Dispose();
				}
				else
				{
					_dict.Remove( key );
				}
			}
		}


		/// <summary>
		/// Changes series to a different target directory
		/// </summary>
		/// <param name="newMediaSet"></param>
		public void ChangeTargetMediaSet(IMediaSet newMediaSet)
		{
			// Affects only sprites created after this call; existing sprites keep the set they
			// were created from.
			_mediaSet = newMediaSet;
		}


		#region Private Methods


		/// <summary>
		/// Determine whether the specified key is contained.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private bool HasKey(string key)        { return _dict.ContainsKey( key ); }


		#endregion
	}
}
