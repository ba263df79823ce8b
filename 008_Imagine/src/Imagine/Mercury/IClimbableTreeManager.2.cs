namespace Imagine.Mercury
{
	public interface IClimbableTreeManager
	{
		/// <summary>
		/// Register and UnRegister pair up; Climbables lists what is currently registered.
		/// </summary>
		void Register(IClimbable climbable);
		void UnRegister(IClimbable climbable);
		IClimbable[] Climbables { get; }
	}
}
