/*
 * Groups shared enumerations for engine state, lessons, reporting, networking, logging, licensing
 * and installation choices. None of them holds logic; callers compare the values or cast them to
 * and from integers. Many pin explicit integers, and several leave gaps in the sequence. Those
 * numbers matter wherever values are stored or cast, so renumbering a member changes what existing
 * numbers mean.
 */
namespace QuaviTix
{
    public enum RunningState
    {
        NotRunning,
        Starting,
        InitializingDatabase,
        Initializing,
        Running,
        EngineError
    }
    
    /// <summary>
    /// Starts at 1, so default(InternalPDFViewer), which is 0, names no member; its values match
    /// LanvaniaViewer and SumatraPDF in PDFViewerPreference.
    /// </summary>
    public enum InternalPDFViewer
    {
        LanvaniaViewer = 1, SumatraPDF = 2
    }
    
    public enum GradeLevelRequirementAction
    {
        PlayLesson,
        SkipLesson,
        PauseLesson
    }

    /// <summary>
    /// Default shares value 0 with Immersion, so the two compare equal, and ToString on 0 may
    /// return either name.
    /// </summary>
    public enum LanguageSupportOptions
    {
        Immersion = 0,
        AutotranslateFade = 1,
        L1Fade = 2,
        /// <summary>
        /// The option of a new session: Immersion, the 0 value.
        /// </summary>
        Default = Immersion
    }

    public enum PlayedStatus
    {
        No = 0,
        Playing = 1, // in-progress
        Played = 2
    }

    /// <summary>
    /// All is 0 and ExcludeStudentIdentities is 1, while None jumps to 99, so default(DataSyncSet)
    /// is All, not None.
    /// </summary>
    public enum DataSyncSet
    {
        All,
        ExcludeStudentIdentities,
        None = 99
    }

    /// <summary>
    /// After None = 0 the rest count up implicitly: F6 is 1, ShiftF6 is 2, and so on up to
    /// SimClientNormal at 5.
    /// </summary>
    public enum ScoreSimulationType
    {
        None = 0,
        F6, ShiftF6,
        SimClientF6, SimClientShiftF6,
        SimClientNormal
    }
    
    /// <summary>
    /// Value 1 is unused: Menu is 0 and UnityPlayer is 2, so casting 1 gives an unnamed value.
    /// </summary>
    public enum DefaultLocation
    {
        Menu = 0,
        UnityPlayer = 2,
    }

    public enum VerifyScoringOptions
    {
        Sequence,
        SequenceAndMenuMode,
        SequenceAndMenuModeVerbose
    }

    public enum SequenceLogEngineSetting
    {
        EnabledPerStudent,
        AllStudents
    }

    public enum SequenceLogOption
    {
        None,
        PerStudentLog,
        EngineLog
    }

    /// <summary>
    /// StudentNameOnly is -1, so default(ReportStudentLabelType), which is 0, is
    /// StudentNameAndNumber.
    /// </summary>
    public enum ReportStudentLabelType
    {
        StudentNameOnly = -1,
        StudentNameAndNumber = 0,
        StudentNumberOnly = 1,
        NoIndentifyingInfo = 2
    }

    /// <summary>
    /// Values 9 and 10 are skipped and Vietnamese is 11; the shared entries match ManagerLanguage,
    /// which has no Russian.
    /// </summary>
    public enum ReportLanguage
    {
        English = 0,
        Japanese = 1,
        Spanish = 2,
        ChineseTraditional = 3,
        ChineseSimplified = 4,
        Korean = 5,
        PortugueseBrazil = 6,
        French = 7,
        HaitianCreole = 8,
        Vietnamese = 11,
        Russian = 12
    }

    public enum NetworkImplementation
    {
        Config = 0,
        Sockets = 1,
        Dart = 2,
        DartAsync = 3,
        IPWorks = 4,
        MsgConnectSockets = 5,
        MsgConnectMMF = 6,
        MsgConnectIntrathread = 7,
        CopyData = 8
    }

    public enum CommunicationStates
    {
        Connected,
        Intermediate,
        Disconnected
    }

    public enum MonitorCommands
    {
        None = 0,
        StartEngine = 1,
        StopEngine = 2
    }

    public enum ManagerLanguage
    {
        English = 0,
        Japanese = 1,
        Spanish = 2,
        ChineseTraditional = 3,
        ChineseSimplified = 4,
        Korean = 5,
        PortugueseBrazil = 6,
        French = 7,
        HaitianCreole = 8,
        Vietnamese = 11
    }

    public enum ExportFileType
    {
        Zip,
        Excel
    }
    
    public enum SearchLocations
    {
        InstallLocation = 0,
        InstallLocationWriteable = 1,
        ExePath = 2,
        UpFromExePath = 3,
        UpFromAssemblyPath = 4,
        RootOfLocalDrives = 5
    }

    public enum ShowPretestAndLevelAssignment
    {
        Show,
        DisableAndAssign,
        DisableAndDoNotAssign
    }

    public enum Distributor
    {
        LanvaniaLearning = 0,
        GrapeCity = 1,
        Asa = 2
    }

    public enum Country
    {
        USA = 0,
        Japan = 1,
        Brazil = 2,
        Korea = 3
    }

    public enum FeatureSet
    {
        English = 0,
        Combined = 1,
        Spanish = 2
    }

    /// <summary>
    /// ON is 0, so an unset ILELogging value means ON and OFF is 1.
    /// </summary>
    public enum ILELogging
    {
        ON = 0,
        OFF = 1,
        VERBOSE = 2
    }
    
    /// <summary>
    /// Values are implicit, from DEBUG at 0 up to FATAL at 4.
    /// </summary>
    public enum ILELogToClientLevel
    {
        DEBUG, 
        INFO,
        WARN,
        ERROR,
        FATAL
    }

    public enum ILELoadLoggingLevel
    {
        NONE,
        PARTIAL,
        FULL
    }

    /// <summary>
    /// Severity rises from VERBOSE at 0 to FATAL at 5, the reverse of LogLevel, where Off is 0 and
    /// Fatal is 1.
    /// </summary>
    public enum LoggingLevel
    {
        VERBOSE = 0,
        DEBUG = 1,
        INFO = 2,
        NOTICE = 3,
        WARN = 4,
        FATAL = 5
    }
    
    /// <summary>
    /// Value 2 is skipped: Standalone is 3.
    /// </summary>
    public enum InstalledProduct
    {
        Engine = 0,
        Client = 1,
        Standalone = 3
    }

    /// <summary>
    /// Acrobat is 0, so it is the default; 1 and 2 match the values in InternalPDFViewer.
    /// </summary>
    public enum PDFViewerPreference
    {
        Acrobat = 0,
        LanvaniaViewer = 1,
        SumatraPDF = 2
    }
}
