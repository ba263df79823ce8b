namespace Imagine.Mercury
{
	
	/// <summary>
	/// The UIElement can be activated or deactivated with this script. (This kind of makes
	/// a state machine, but not really.)
	/// </summary>
	public interface IActivatableUIElement
	{
		/// <summary>
		/// Activates the UIElement
		/// </summary>
		void Activate();

		/// <summary>
		/// Deactivates the UIElement
		/// </summary>
		void Deactivate();
	}

}
