/*
 * Adds three ride-related notices for the coaster to BoosterMessages. Each method pairs a fixed
 * text with its own inspector-assigned clip through the inherited DisplayMessageAndPlayAudio call.
 */
using UnityEngine;

public class MazelCoasterBoosterMessages : BoosterMessages
{
    public AudioClip TimeToRideExpiringClip;
    public AudioClip TooLateToRideClip;
    public AudioClip NotEnoughMoneyToRideClip;

    public void TimeToRideExpiring(int duration = 0)
    {
        DisplayMessageAndPlayAudio("You're almost out of time to ride!", TimeToRideExpiringClip);
    }

    public void TooLateToRide()
    {
        DisplayMessageAndPlayAudio("It's too late to ride!", TooLateToRideClip);
    }

    public void NotEnoughMoneyToRide()
    {
        DisplayMessageAndPlayAudio("You don't have enough Booster Bits!", NotEnoughMoneyToRideClip);
    }
}
