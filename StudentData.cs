/*
 * Keeps a student's booster-bit balance, XP, level progress and tutorial flags. They are loaded
 * once through an async student data provider and written back with SaveChanges. The constructor
 * chooses the source: a logged-in student triggers a fetch whose callback fills the fields and
 * raises the download event, a teacher or demo user gets a fixed large local record, and anyone
 * else is marked downloaded with default values. Earning adds to the balance and XP, and crossing
 * a 1000-XP mark beyond the one held at load earns a reward visit. OnDownloadComplete replays the
 * stored result to late subscribers.
 */
using System;

using UnityEngine;

using Imagine.Interface.RequestAndResponse;
using Imagine.Interface.RequestAndResponse.Factory;
using Imagine.Interface.Framework;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Framework.ServerCommunication;
using Imagine.Activities.Framework;

public class StudentData : IStudentData
{
    #region Constants

    /// <summary>
    /// Level is XP divided by this, plus one. A reward visit is earned when XP passes a multiple of
    /// TIME_FOR_REWARDS_THRESHOLD above the one held at load.
    /// </summary>
    public const int LEVEL_UP_THRESHOLD = 4000;
    public const int TIME_FOR_REWARDS_THRESHOLD = 1000;

    #endregion

    #region Private Members

    private int _boosterBits;
    private int _xp;
    private int _bananasLoaded;

    private bool _earnedRewardVisit;

    private IStudentDataProvider _studentDataProvider;
    private ILogger _logger;
    
    private int _oldXPSubLevel;
    private int _newXPSubLevel;
    private int _oldLevel;

    #endregion

    #region Public Members

    /// <summary>
    /// Download outcome. SuccessfullyDownloaded needs both to be true, and SaveChanges writes only
    /// when it is.
    /// </summary>
    public bool _isDownloaded;
    public bool _success;

    #endregion

    #region Events

    public event EventHandler<SuccessArgs> OnDownloadComplete
    {
        add
        {
            // A subscriber added after the download has finished is called at once with the stored
            // result and a null sender, then kept for any later raise.
            if (value != null && _isDownloaded)
                value(null, new SuccessArgs(_success));
            _downloadedEvent += value;
        }
        remove
        {
            _downloadedEvent -= value;
        }
    }
    public event Action OnBoosterBitsChanged;
    private event EventHandler<SuccessArgs> _downloadedEvent;

    #endregion
    #region Constructor

    public StudentData(IStudentDataProvider studentDataProvider, ILogger logger, IAuthenticationInfo authenticationInfo, AuthenticationManager authenticationManager, ITeacherSessionData teacherSessionData)
    {
        _studentDataProvider = studentDataProvider;
        _logger = logger;
        
        _studentDataProvider.OnGetValueCompleted += new EventHandler<StudentDataProviderEventArgs>(GetValueCompleted);
        _studentDataProvider.OnSetValueCompleted += new EventHandler<StudentDataProviderEventArgs>(SetValueCompleted);

        // A teacher session is recognized by a non-null token; a demo user needs both the demo
        // authorization and the sales demo flag.
        IsTeacherOrDemoUser = teacherSessionData.Token != null || (authenticationManager.IsDemoAuthorized && authenticationManager.IsSalesDemo);
        if (authenticationInfo.IsStudentLoggedIn)
        {
            // The fields stay at their defaults and SuccessfullyDownloaded stays false until
            // GetValueCompleted runs, so a SaveChanges call before then only logs a warning.
            _studentDataProvider.GetValueAsync(StudentDataKey.StudentData.ToString());
        }
        else if(IsTeacherOrDemoUser)
        {
            // sure, teacher should download. But, I want teacher's can have unlimited access to the game.
            // Since there are no student logged in, we just want to instantiate one, and set everything they need.
            StudentDataSerializable data = new StudentDataSerializable();
            // With 62000 XP, Level is 62000 / 4000 + 1 = 16, and the reward sub-level starts at
            // 62.
            data.BoosterBits = 62000;
            data.XP = 62000;
            data.BananasLoaded = 0;
            data.TimeForRewards = false;
            data.JungleHabitatTutorialFinished = false;
            data.RewardsTutorialFinished = false;

            _earnedRewardVisit = true;
            Initialize(data);

            _success = true;
            _isDownloaded = true;
            _downloadedEvent.RaiseEvent(null, new SuccessArgs(SuccessfullyDownloaded));
        }
        else
        {
            // Treated as a successful download with default fields, so SaveChanges will send these
            // values through the provider.
            _success = true;
            _isDownloaded = true;
            _downloadedEvent.RaiseEvent(null, new SuccessArgs(SuccessfullyDownloaded));
        }
    }

    #endregion

    #region Properties

    public int BoosterBits { get { return _boosterBits; } }

    /// <summary>
    /// Integer division happens before FloorToInt. For example, 9500 XP gives 9500 / 4000 = 2, so
    /// level 3.
    /// </summary>
    public int Level { get { return Mathf.FloorToInt(_xp / LEVEL_UP_THRESHOLD) + 1; } }

    /// <summary>
    /// Fraction of the current 4000-XP band. For example, 9500 XP leaves 1500, giving 0.375.
    /// </summary>
    public float PercentageOfNextLevelCompleted { get { return (_xp % 4000f) / 4000f; } }

    public float PercentageOfMuseumVisitCompleted 
    { 
        get 
        {
            // Whole 1000-XP marks crossed since load, plus the fraction of the current band. For
            // example, loaded at 2300 and now at 3400, this is 1 + 0.4 = 1.4.
            var minLevels = _newXPSubLevel - _oldXPSubLevel;
            var levelPercentage = (_xp % (float)TIME_FOR_REWARDS_THRESHOLD) / TIME_FOR_REWARDS_THRESHOLD;
            return minLevels + levelPercentage;
        } 
    }

    public int LevelUpThreshold {get { return LEVEL_UP_THRESHOLD; } }

    public int RewardsThreshold { get { return TIME_FOR_REWARDS_THRESHOLD; } }

    public int XP { get { return _xp; } }

    public int BananasLoaded
    {
        get { return _bananasLoaded; }
        set { _bananasLoaded = value; }
    }

    public bool EarnedRewardVisit { get { return _earnedRewardVisit; } }

    /// <summary>
    /// Compares with the level captured by Initialize. If no data was ever initialized, that
    /// baseline is 0 and this reads true.
    /// </summary>
    public bool StudentGainedLevel { get { return Level > _oldLevel; } }

    public bool RewardSystemTutorialFinished { get; set; }

    public bool JungleHabitatTutorialFinished { get; set; }

    public bool SuccessfullyDownloaded { get { return _isDownloaded && _success; } }

    public bool IsTeacherOrDemoUser
    {
        get; private set;
    }

    #endregion
    #region Public Methods

    public void ArrivedAtRewards()
    {
        _earnedRewardVisit = false;
        SaveChanges();
    }

    public void AddNewBoosterBits(int bitsToAdd)
    {
        AddBoosterBits(bitsToAdd, true);
    }

    public void RefundOldBoosterBits(int bitsToAdd)
    {
        AddBoosterBits(bitsToAdd, false);
    }

    /// <summary>
    /// New bits raise both the balance and XP; refunds restore only the balance. The sub-level is
    /// compared with the one captured at load. For example, loaded at 2300 (sub-level 2), adding
    /// 800 gives 3100, sub-level 3, and the visit flag turns on.
    /// </summary>
    private void AddBoosterBits(int bitsToAdd, bool newBits)
    {
        _boosterBits += bitsToAdd;
        if (newBits)
        {
            _xp += bitsToAdd;
            _newXPSubLevel = Mathf.FloorToInt(_xp / TIME_FOR_REWARDS_THRESHOLD);
            if (_newXPSubLevel > _oldXPSubLevel)
                _earnedRewardVisit = true;
        }
        
        if (OnBoosterBitsChanged != null)
            OnBoosterBitsChanged();
    }

    /// <summary>
    /// There is no lower bound, so the balance can go negative; XP is untouched.
    /// </summary>
    public void RemoveBoosterBits(int bitsToRemove)
    {
        _boosterBits -= bitsToRemove;
        if (OnBoosterBitsChanged != null)
            OnBoosterBitsChanged();
    }

    /// <summary>
    /// This will overwrite the current boosterbits and xp and will not work correctly if
    /// XP is used to calculate xpGain.
    /// </summary>
    /// <param name="boosterBits"></param>
    /// <param name="xp"></param>
    public void OverwriteBoosterBitsAndXP(int boosterBits, int xp)
    {
        // Neither sub-level nor the level baseline is recomputed, so reward and level progress
        // still measure from the values set at load.
        _boosterBits = boosterBits;
        _xp = xp;
        if (OnBoosterBitsChanged != null)
            OnBoosterBitsChanged();
    }

    private StudentDataSerializable Serializable()
    {
        return new StudentDataSerializable()
        {
            BoosterBits = _boosterBits,
            XP = _xp,
            BananasLoaded = _bananasLoaded,
            TimeForRewards = _earnedRewardVisit,
            JungleHabitatTutorialFinished = JungleHabitatTutorialFinished,
            RewardsTutorialFinished = RewardSystemTutorialFinished,
        };
    }

    /// <summary>
    /// A saved TimeForRewards of true sets _earnedRewardVisit; otherwise it keeps its current value. Both sub-levels
    /// start equal, so no visit is earned until XP reaches the next multiple of 1000. _oldLevel
    /// becomes the baseline for StudentGainedLevel.
    /// </summary>
    private void Initialize(StudentDataSerializable data)
    {
        _boosterBits = data.BoosterBits;
        _xp = data.XP;
        _bananasLoaded = data.BananasLoaded;
        _earnedRewardVisit |= data.TimeForRewards;
        JungleHabitatTutorialFinished = data.JungleHabitatTutorialFinished;
        RewardSystemTutorialFinished = data.RewardsTutorialFinished;
        _oldXPSubLevel = Mathf.FloorToInt(_xp / TIME_FOR_REWARDS_THRESHOLD);
        _newXPSubLevel = Mathf.FloorToInt(_xp / TIME_FOR_REWARDS_THRESHOLD);
        _oldLevel = Level;
    }

    public void SaveChanges()
    {
        // Blocks saving before the download completes or after it has failed, so defaults do not
        // replace the stored record. The save result arrives in SetValueCompleted.
        if (SuccessfullyDownloaded)
            _studentDataProvider.SetValueAsync<StudentDataSerializable>(StudentDataKey.StudentData.ToString(), Serializable());
        else
            _logger.Warning("Original download of StudentData failed so we're skipping the save to avoid overwriting.");
    }

    public void Clear()
    {
        // Leaves the reward tutorial and earned-visit flags as they are and saves nothing;
        // SaveChanges must be called to store the cleared values.
        OverwriteBoosterBitsAndXP(0, 0);
        BananasLoaded = 0;
        JungleHabitatTutorialFinished = false;
    }

    public void Debug()
    {
        _logger.Debug("\n================= STUDENT DATA DUMP ==================\n");
        _logger.Debug("BoosterBits: " + BoosterBits + " - XP: " + XP + " - Level: " + Level);
        _logger.Debug("Bananas Loaded in Bananapult: " + BananasLoaded);
        _logger.Debug("Tutorial is finished?: " + JungleHabitatTutorialFinished);
        _logger.Debug("\n======================================================\n");
    }

    #endregion


    #region Private Methods

    void GetValueCompleted(object sender, StudentDataProviderEventArgs e)
    {
        // Marked downloaded even on failure. This keeps SuccessfullyDownloaded false and so blocks
        // later saves.
        _isDownloaded = true;
        if (e.Success)
        {
            var result = e.GetValue<StudentDataSerializable>();
            // A successful call with no stored value counts as success but leaves every field at
            // its default.
            if (result != null)
            {
                Initialize(result);
                _logger.Debug("Download of StudentData was successful.");
            }
            _success = true;
        }
        else
        {
            _logger.Error("Download of StudentData failed.");
            _success = false;
        }
        _downloadedEvent.RaiseEvent(null, new SuccessArgs(SuccessfullyDownloaded));
    }

    void SetValueCompleted(object sender, StudentDataProviderEventArgs e)
    {
        if (e.Success)
        {
            _logger.Debug("StudentData save was successful.");
        }
        else
        {
            _logger.Error("Failure saving StudentData.");
        }
    }

    #endregion
}

/// <summary>
/// Shape stored and fetched through the provider under the StudentData key; TimeForRewards carries
/// the earned-visit flag.
/// </summary>
public class StudentDataSerializable
{
    public int BoosterBits { get; set; }
    public int XP { get; set; }
    public int BananasLoaded { get; set; }
    public bool TimeForRewards { get; set; }
    public bool JungleHabitatTutorialFinished { get; set; }
    public bool RewardsTutorialFinished { get; set; }
}
