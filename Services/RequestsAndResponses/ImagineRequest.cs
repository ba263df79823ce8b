using Agatha.Common;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Base of every request this client sends to the engine. EngineProxy stamps ClientVersion on
	/// each one just before it is serialized, so the engine knows which client build is calling.
	/// </summary>
	public abstract class ImagineRequest : Request
	{
		public string ClientVersion { get; set; }
	}
}
