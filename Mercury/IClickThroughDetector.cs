using System;

namespace Imagine.Mercury
{
	/// <summary>
	/// Interface for activating clicking through the UI stuff into the 3D world.
	/// </summary>
	public interface IClickThroughDetector
	{
		/// <summary>
		/// Carries no position; listeners must read the click location themselves.
		/// </summary>
		event Action ClickCaught;
	}

}
