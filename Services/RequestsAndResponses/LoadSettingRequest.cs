namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks the engine for a setting; sent by EngineProxy.LoadSetting with its own serializers.
	/// </summary>
	public class LoadSettingRequest : ImagineRequest
	{
	}
}
