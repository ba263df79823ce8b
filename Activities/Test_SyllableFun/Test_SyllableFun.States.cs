namespace Imagine.Activities.Test_SyllableFun
{
	public partial class Test_SyllableFun
	{
		/// <summary>
		/// First is the first interaction of a state.
		/// </summary>
		public enum ActivityInteractions
		{
			First = 0,
		}
	}
}
