using System;
using System.IO;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using Assets.Plugins.csvorbis;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
	public class UnityAudioClipFactory : IAudioClipFactory
	{
		private readonly IWebClientFactory _webClientFactory;
		private readonly IFile _file;

		public UnityAudioClipFactory(IWebClientFactory webClientFactory, IFile file)
		{
			_webClientFactory = webClientFactory;
			_file = file;
		}

		public Task<IAudioClip> Create(byte[] oggBytes, string audioType)
		{
			var tcs = new TaskCompletionSource<IAudioClip>();
			// A new Guid in the name keeps concurrent calls from writing to the same file.
			var filePath = Path.Combine(UnityEngine.Application.persistentDataPath, "SIL" + Guid.NewGuid() + "." + audioType);

			using (var writeStream = _file.OpenWrite(filePath))
			{
				writeStream.Write(oggBytes, 0, oggBytes.Length);
			}

			// Backslashes become forward slashes so the Windows-style path forms a valid file URL.
			var webClient = _webClientFactory.Create("file:///" + filePath.Replace("\\", "/"));
			// Runs synchronously on whatever thread completes the load. The temporary file is
			// deleted only on the success branch, before the clip is handed to the task.
			webClient.CompletionTask.ContinueWith(x =>
				{
					if (!x.IsFaulted)
					{
						_file.Delete(filePath);
						tcs.SetResult(x.Result.AudioClip);
					}
					else
					{
						tcs.SetException(x.Exception);
					}
				}, TaskContinuationOptions.ExecuteSynchronously);
			return tcs.Task;
		}

		public IAudioClip Create(byte[] bytes, int channels, int frequency)
		{
			// The bytes are converted to shorts and then to floats, the form AudioClip.SetData
			// takes. For example, 88200 floats with 2 channels give a clip length of 44100.
			short[] convertedByBytes = SampleConverter.Convert(bytes);
			float[] convertedV = SampleConverter.Convert(convertedByBytes);
			// Length is in samples per channel, so the float count is divided by the channel count.
			UnityEngine.AudioClip audioClip = UnityEngine.AudioClip.Create("AudioClip", convertedV.Length / channels, channels, frequency, false);
			audioClip.SetData(convertedV, 0);
			return new UnityAudioClip(audioClip, false);
		}
	}
}
