/*
 * Tracks how many bananas the player can throw and shows the count on a row of UI images,
 * refilling the clip when an injected timed meter fills. Start hooks the game's reset and mode
 * events and the meter, then calls Reset so clip size and reload time come from the game's current
 * upgrade values. BananaFired greys the last colored image and starts the meter once the clip is
 * empty.
 */
using Imagine.Mercury;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BananaManager : MonoBehaviour
{
    [Inject]
    private TimedMeter _reloadMeter;

    [Inject]
    private MonkeyRushGame _game;

    public Image[] DisplayBananas;

    public Sprite BananaColor;
    public Sprite BananaGray;

    private int _clipCapacity;

    public int BananaCount
    {
        get;
        private set;
    }

    public void Start()
    {
        _game.ModeChange += ModeChange;
        _game.Reset += Reset;
        _reloadMeter.Filled += Reload;

        Reset();
    }

    private void Reset()
    {
        _clipCapacity = _game.BananaCount;

        _reloadMeter.Reset();
        _reloadMeter.TimeToFill = _game.ReloadTime;

        BananaCount = DisplayBananas.Length;

        foreach (var display in DisplayBananas)
        {
            display.sprite = BananaColor;
            display.gameObject.SetActive(true);
        }

        // Images past the clip capacity are hidden from the end; with 10 images and capacity 4,
        // BananaCount stops at 4 and images 4 to 9 are hidden.
        while (BananaCount > _clipCapacity)
        {
            BananaCount--;
            DisplayBananas[BananaCount].gameObject.SetActive(false);
        }
    }

    private void ModeChange()
    {
        if (_game.Mode != GameMode.Playing)
            _reloadMeter.Pause();
    }

    private void Reload()
    {
        BananaCount = _clipCapacity;

        foreach (var display in DisplayBananas)
        {
            display.sprite = BananaColor;
        }
    }

    public void BananaFired()
    {
        DisplayBananas[BananaCount - 1].sprite = BananaGray;
        BananaCount--;
        if (BananaCount <= 0)
            _reloadMeter.StartMeter();
    }
}
