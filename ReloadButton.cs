/*
 * Reload button that also asks for a reprompt. It waits until every loader is depleted, the launch
 * node is empty and the button is visible. If that lasts more than 10 seconds in a row,
 * ReloadRepromptNeeded fires and the wait starts over. Flashing is still handled by the base
 * Update.
 */
using System;
using Imagine.Activities.MouseTutorial;
using QuaviTix.Extensions;
using Imagine.Interface.Sprites;
using UnityEngine;
using Zenject;

public class ReloadButton : MercuryUIButtonSprite, IReloadButton
{
    [Inject] private LaunchNode _launchNode;

    public ClickToLoad[] Loaders;

    private float _timer = 0f;

    private float TIME_UNTIL_REPROMPT = 10f;

    public event Action ReloadRepromptNeeded;

    public override void Update()
    {
        bool areAllLoaded = true;

        // An empty Loaders array leaves the flag true, which counts as all depleted.
        foreach (ClickToLoad ctl in Loaders)
        {
            if (!ctl.IsDepleted)
            {
                areAllLoaded = false;
            }
        }

        if (areAllLoaded && !_launchNode.IsLoaded && Visible)
        {
            _timer += Time.deltaTime;
        }
        else
        {
            // Any break in the condition resets the wait, so the 10 s must be continuous.
            _timer = 0;
        }

        if (_timer > TIME_UNTIL_REPROMPT)
        {
            ReloadRepromptNeeded.RaiseAction();
            _timer = 0;
        }

        base.Update();
    }
}
