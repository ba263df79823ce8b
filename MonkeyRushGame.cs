/*
 * Runs the wave loop and keeps the upgrade counts that other components read. StartNextWave raises
 * Reset so listeners rebuild from GemCount, BananaCount and ReloadTime, then enters AboutToPlay,
 * which Update turns into Playing one frame later. A wave is passed after 18 seconds of play, or
 * failed when GemsDepleted is called; either way Results is shown. Acknowledging the result starts
 * the next wave after a pass, or opens the upgrade window after a failure. Each upgrade choice
 * raises one capped counter and starts the next wave, and a shift key opens a wave-jump screen.
 */
using QuaviTix.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MonkeyRushGame : MonoBehaviour
{
	private const Int32 _maxGemUpgrades = 10;
	private const Int32 _baseGems = 3;

	private const Int32 _maxBananaUpgrades = 7;
	private const Int32 _baseBananas = 3;

    private const Int32 _maxReloadUpgrades = 10;
    private const Single _baseReloadTime = 3f;

	private Int32 _bonusGems;
	private Int32 _bonusBananas;
    private Single _reloadUpgradeCount;

	public Int32 GemCount { 
		get { return _baseGems + _bonusGems; } }

	public Int32 BananaCount { 
		get { return _baseBananas + _bonusBananas; } }

    public Single ReloadTime
    {
        // Each reload upgrade takes 0.25 s off the base 3 s, so the cap of 10 leaves 0.5 s.
        get { return _baseReloadTime - (_reloadUpgradeCount * _timePerUpgrade); }
    }

	public Sprite Passed;
	public Sprite Failed;
	public Image ResultsImage;

	public Text WaveReadout;

    public RectTransform WaveToJumpToScreen;
    public InputField WaveToJumpTo;

	public RectTransform UpgradeWindow;
    public Text BananaUpgradeReadout;
    public Text ReloadUpgradeReadout;
    public Text GemUpgradeReadout;

    private bool _waitedAFrame;

    public void Start()
    {
        StartNextWave();
    }

    private Single _waveTimer;
    private Boolean _wavePassed;

    private Int32 _wave = 1;
    public Int32 Wave { get { return _wave; } }

    private Single WAVE_TIME = 18;

    public GameMode Mode { get; private set; }
    
    public event Action Reset;

    public event Action ModeChange;

    public void Update()
    {
		if (Input.GetKeyDown (KeyCode.LeftShift) || Input.GetKeyDown (KeyCode.RightShift))
        {
            SwitchMode(GameMode.WaveJumpipng);
            WaveToJumpToScreen.gameObject.SetActive(true);
        }
        // Playing is assigned directly, not through SwitchMode, so ModeChange is not raised for
        // it.
        if (Mode == GameMode.AboutToPlay)
        {
            if (_waitedAFrame)
                Mode = GameMode.Playing;
            else
                _waitedAFrame = true;
        }
        if (Mode == GameMode.Playing)
        {
            _waveTimer += Time.deltaTime;
			if (_waveTimer > WAVE_TIME)
                WavePassed ();
        }
    }

	private void WavePassed()
	{
	    // The wave number rises only on a pass, so after a failure and an upgrade the same wave is
	    // played again.
	    _wave++;

	    SwitchMode(GameMode.Results);

		ResultsImage.sprite = Passed;
		ResultsImage.gameObject.SetActive (true);
	    _wavePassed = true;
	}

	public void GemsDepleted()
	{
        SwitchMode(GameMode.Results);

		ResultsImage.sprite = Failed;
		ResultsImage.gameObject.SetActive (true);
	    _wavePassed = false;
	}

	public void ResultsAcknowledged()
	{
		ResultsImage.gameObject.SetActive (false);
        
	    if (_wavePassed)
	    {
	        StartNextWave();
	    }
	    else
	    {
		    SwitchMode(GameMode.Upgrading);
		    BananaUpgradeReadout.text = _bonusBananas + "/" + _maxBananaUpgrades;
		    ReloadUpgradeReadout.text = _reloadUpgradeCount + "/" + _maxReloadUpgrades;
		    GemUpgradeReadout.text = _bonusGems + "/" + _maxGemUpgrades;
		    UpgradeWindow.gameObject.SetActive (true);
	    }
	}

	private void StartNextWave ()
	{
	    UpgradeWindow.gameObject.SetActive(false);
        WaveToJumpToScreen.gameObject.SetActive(false);
        _waveTimer = 0f;
		WaveReadout.text="Wave: " + Wave;
	    Reset.RaiseAction();
		SwitchMode (GameMode.AboutToPlay);
	}

    private readonly Single _timePerUpgrade = 0.25f;

	private void SwitchMode( GameMode newMode )
	{
		Mode = newMode;

        // Clearing the flag gives AboutToPlay its one-frame wait in Update.
        if (Mode == GameMode.AboutToPlay)
			_waitedAFrame = false;

	    ModeChange.RaiseAction();
	}

	public void BananaUpgradeSelected()
	{
		if (_bonusBananas < _maxBananaUpgrades)
			_bonusBananas++;
		
	    StartNextWave();
	}

	public void ReloadUpgradeSelected()
	{
        if (_reloadUpgradeCount < _maxReloadUpgrades)
            _reloadUpgradeCount++;

        StartNextWave();
	}

	public void GemUpgradeSelected()
	{
		if (_bonusGems < _maxGemUpgrades)
			_bonusGems++;

        StartNextWave();
	}

    public void NoUpgradeSelected()
    {
        StartNextWave();
    }

	public void JumpToWave()
	{
		Int32 newWave;

	    // Text that is not a number, or a wave below 1, is ignored and the jump screen stays open.
	    if (Int32.TryParse(WaveToJumpTo.text, out newWave) && newWave > 0)
	    {
	        _wave = newWave;
            StartNextWave();
	    }
	}
}
