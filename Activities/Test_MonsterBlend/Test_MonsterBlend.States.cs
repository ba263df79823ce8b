namespace Imagine.Activities.Test_MonsterBlend
{
	public partial class Test_MonsterBlend
	{
		/// <summary>
		/// The MonsterBlend state numbers (the activity's private *_STATE constants, 1 to 15 with
		/// no 8) and the reward screen.
		/// </summary>
		public static class ActivityStates
		{
			public const int CommercialState = 1;
			public const int SetupState = 2;
			public const int TapMonsterState = 3;
			public const int DragItemState = 4;
			public const int MoveMonsterState = 5;
			public const int JumpState = 6;
			public const int RockState = 7;
			public const int ConfirmPlateState = 9;
			public const int PraiseDragState = 10;
			public const int IncorrectDragState = 11;
			public const int SecondIncorrectState = 12;
			public const int ForceMonsterState = 13;
			public const int MoveStageState = 14;
			public const int EndState = 15;
			public const int RewardScreenState = RewardScreenStateNumber;
		}
	}
}
