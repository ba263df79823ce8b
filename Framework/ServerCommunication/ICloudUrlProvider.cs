using System;

namespace Imagine.Framework.ServerCommunication
{
	/// <summary>
	/// Supplies the base URIs for the sequencer, manager and log services.
	/// </summary>
	public interface ICloudUrlProvider
	{
		Uri SequencerApi { get; }
		Uri ManagerApi { get; }
		Uri LogApi { get; }
		Uri StudentDataApi { get; }

		/// <summary>
		/// Used when this exhibit runs multiple physical environments and you need to know which
		/// Manager API is required to get the correct data.
		/// </summary>
		string EnvironmentPrefix { get; set; }
	}
}
