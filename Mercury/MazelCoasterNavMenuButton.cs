/*
 * Nav menu button that enables itself when the nav menu controller announces a state listed in
 * ActiveStates and disables itself for any other state. When SpriteChanges is set, an enabled
 * button also switches its graphic to StateASpriteName or StateBSpriteName for StateAState or
 * StateBState. It logs an error for any other active state.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterNavMenuButton : NavMenuButton
	{
		[Inject] private INavMenuController _navMenuController;
		[Inject] private ILogger _logger;

		public List<MazelCoasterUIState> ActiveStates;
		
		[HideInInspector] public bool SpriteChanges = false;
		[HideInInspector] public string StateASpriteName;
		[HideInInspector] public MazelCoasterUIState StateAState;
		[HideInInspector] public string StateBSpriteName;
		[HideInInspector] public MazelCoasterUIState StateBState;

		public new virtual void Start()
		{
			base.Start();

			_navMenuController.ChangeNGUIState += ChangeUIState;
		}

		private void ChangeUIState(object sender, MazelCoasterNGUIStateChangeEventArgs e)
		{
			var eventState = e.State;
			if (ActiveStates.Contains(eventState))
			{
				EnableButton();

				if (SpriteChanges)
				{
					// If StateAState and StateBState are the same value, the StateA sprite is
					// used.
					if (eventState == StateAState)
					{
						_graphic.spriteName = StateASpriteName;
					}
					else if (eventState == StateBState)
					{
						_graphic.spriteName = StateBSpriteName;
					}
					else
					{
						_logger.Error("No Sprites match state " + eventState);
					}
				}
			}
			else
			{
				DisableButton();
			}
		}
	}
}
