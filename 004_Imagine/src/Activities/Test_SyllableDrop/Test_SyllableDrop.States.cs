namespace Imagine.Activities.Test_SyllableDrop
{
	public partial class Test_SyllableDrop
	{
		/// <summary>
		/// First is the first interaction of a state; the reward screen hands back to the
		/// automation on interaction 43, as in the other tests.
		/// </summary>
		public enum ActivityInteractions
		{
			First = 0,
			RewardScreenInteraction = 43,
		}
	}
}
