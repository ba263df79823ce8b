/*
 * Keeps the monkey's chosen pattern name and colour in step with the student data store. The
 * injected constructor subscribes to texture and colour requests on the event bus and to the
 * provider's completion event. It then starts an async read of the Monkeys key and loads default
 * values from a local options file. Each texture or colour request updates one property and writes
 * the whole object back under the same key. Clear resets both properties to the defaults, saves,
 * and raises both requests again.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;
using Uniject.Impl;
using Zenject;
using Color = QuaviTix.Color;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
	public class MonkeyData : IDisposable, IMonkeyData
	{
		#region Fields

		IEventBus				_eventBus;
		IStudentDataProvider	_studentDataProvider;
		ILogger					_logger;
		IAssetLoader			_assetLoader;
		bool					_isDownloaded;
		bool					_success;
		Texture2D				_defaultTexture;
		Color					_defaultColor;

		#endregion

		#region Construction

		public MonkeyData()
		{
		}

		[Inject]
		public MonkeyData(IEventBus eventBus, IStudentDataProvider studentDataProvider, ILogger logger, IAssetLoader assetLoader)
		{
			_eventBus				= eventBus;
			_studentDataProvider	= studentDataProvider;
			_logger					= logger;
			_assetLoader			= assetLoader;

			_eventBus.OnSetMonkeyTextureRequested	+= SetMonkeyTexture;
			_eventBus.OnSetMonkeyColorRequested		+= SetMonkeyColor;

			_studentDataProvider.OnGetValueCompleted += DataReceived;
			_studentDataProvider.GetValueAsync(StudentDataKey.Monkeys.ToString());

			Setup();
		}

		#endregion

		#region Events

		event EventHandler<SuccessArgs> _downloaded;
		public event EventHandler<SuccessArgs> Downloaded
		{
			add
			{
				// A subscriber added after the read has finished is called at once with the stored
				// result, so it still gets the outcome it would otherwise have missed.
				if (value != null && _isDownloaded) value(null, new SuccessArgs(_success));
				_downloaded += value;
			}
			remove
			{
				_downloaded -= value;
			}
		}

		#endregion

		#region API Implementation

		public string PatternName { get; set; }
		public Color ImagineColor { get; set; }

		#endregion

		#region Methods

		void Setup()
		{
			// The default texture comes from the first skin option and the default colour from the
			// last fur option; an empty list makes the indexing throw.
			MonkeyOptions options = _assetLoader.DeserializeLocalFile<MonkeyOptions>(_assetLoader.MonkeyOptionsPath);
			var name = options.SkinColorOptions[0].TextureName;
			_defaultTexture = _assetLoader.MonkeyCustomizerSkinColorTexture(name);
			_defaultColor = options.FurColorOptions[options.FurColorOptions.Count - 1];
		}

		void DataReceived(object sender, StudentDataProviderEventArgs e)
		{
			// Resetting first means a failed read, or one that yields null, reports false even if
			// an earlier read succeeded.
			_success = false;
			_isDownloaded = true;

			if (e.Success)
			{
				MonkeyData data = e.GetValue<MonkeyData>();
				if (data != null)
				{
					_success = true;
					PatternName = data.PatternName;
					ImagineColor = data.ImagineColor;
				}
			}

			_downloaded.RaiseEvent(null, new SuccessArgs(_success));
		}

		public void Dispose()
		{
			_eventBus.OnSetMonkeyTextureRequested	-= SetMonkeyTexture;
			_eventBus.OnSetMonkeyColorRequested		-= SetMonkeyColor;
		}

		void SetMonkeyTexture(object sender, MonkeyTextureSelectedArgs e)
		{
			PatternName = e.Pattern.name;
			// Passes this object itself, so both current properties are stored together under the
			// Monkeys key.
			_studentDataProvider.SetValueAsync(StudentDataKey.Monkeys.ToString(), this);
		}

		void SetMonkeyColor(object sender, MonkeyColorSelectedArgs e)
		{
			ImagineColor = e.Color.ToImagineColor();
			_studentDataProvider.SetValueAsync(StudentDataKey.Monkeys.ToString(), this);
		}

		public void Clear()
		{
			PatternName	= _defaultTexture.name;
			ImagineColor	= _defaultColor;

			_studentDataProvider.SetValueAsync(StudentDataKey.Monkeys.ToString(), this);
			// Raising both requests on the bus also runs this instance's own handlers.
			_eventBus.OnSetMonkeyTextureRequested.RaiseEvent(null, new MonkeyTextureSelectedArgs(_defaultTexture));
			_eventBus.OnSetMonkeyColorRequested.RaiseEvent(null, new MonkeyColorSelectedArgs(_defaultColor.ToUnityColor()));
		}

		public void Debug()
		{
			_logger.Debug("\n================== MONKEY DATA DUMP ==================\n");
			_logger.Debug("Monkey Skin Texture: " + PatternName);
			_logger.Debug("Monkey Fur Color: " + ImagineColor);
			_logger.Debug("\n======================================================\n");
		}

		#endregion
	}
}
