namespace Imagine.Activities.ConectandoLaLectura
{
	public partial class ConectandoLaLectura
	{
		// Interaction numbers within each state. The StateManager starts every state at
		// interaction 0 and moves on one at a time, so each enum lists its interactions in the
		// order the state's switch runs them.

		protected enum Intro_State
		{
			Load = 0,
			Start,
			Intro,
			Slide,
			PlayAudio1,
			PlayAudio2,
			Finish
		}

		protected enum Question_State
		{
			Load = 0,
			Start,
			Intro,
			Finish
		}

		protected enum Correct_State
		{
			Load = 0,
			Intro,
			Finish
		}

		protected enum FirstIncorrect_State
		{
			Load = 0,
			Intro,
			Finish,
			Reminder
		}

		protected enum SecondIncorrect_State
		{
			Load = 0,
			Intro,
			Finish,
			Reminder
		}

		protected enum Reward_State
		{
			Load = 0,
			Start,
			Intro,
			PlayAudio1,
			Finish
		}
	}
}
