namespace Imagine.Interface.Enum
{
    /// <summary>
    /// Where an activity is shown: in the menus and the sequence, the sequence only, the menus
    /// only, or nowhere. The activities spell these in many ways; each spelling is the member it
    /// means. An activity whose attribute names no visibility is shown in both.
    /// </summary>
    public enum ReleaseVisibility
    {
        MenuAndSequence,
        SequenceOnly,
        MenuOnly,
        Hidden,

        // Shown to everyone, everywhere (or to a whole audience or platform).
        Visible = MenuAndSequence, visible = MenuAndSequence, Shown = MenuAndSequence,
        Show = MenuAndSequence, All = MenuAndSequence, Both = MenuAndSequence, BOTH = MenuAndSequence,
        Everyone = MenuAndSequence, Everywhere = MenuAndSequence, Public = MenuAndSequence,
        Global = MenuAndSequence, General = MenuAndSequence, Inclusive = MenuAndSequence,
        Always = MenuAndSequence, AlwaysVisible = MenuAndSequence, Normal = MenuAndSequence,
        Regular = MenuAndSequence, Default = MenuAndSequence, VisibleByDefault = MenuAndSequence,
        OverridenForDefault = MenuAndSequence, AllStudents = MenuAndSequence, Users = MenuAndSequence,
        UserDisplay = MenuAndSequence, ON = MenuAndSequence, ENABLED = MenuAndSequence,
        Allow = MenuAndSequence, Released = MenuAndSequence, Live = MenuAndSequence,
        Stable = MenuAndSequence, Production = MenuAndSequence, Prod = MenuAndSequence,
        ProdOnly = MenuAndSequence, ProductionCore = MenuAndSequence, ForProductionUse = MenuAndSequence,
        GoldenMaster = MenuAndSequence, FullAccess = MenuAndSequence, CustomerVisible = MenuAndSequence,
        EXTERNAL = MenuAndSequence, ShowFullyInApp = MenuAndSequence, WebAndMobile = MenuAndSequence,
        Web = MenuAndSequence, Desktop = MenuAndSequence, AvailableWithLogin = MenuAndSequence,
        Ell = MenuAndSequence, Spanish = MenuAndSequence, VocabularioAtlantico = MenuAndSequence,
        Ciel2 = MenuAndSequence, LM = MenuAndSequence, Media = MenuAndSequence, Bins = MenuAndSequence,
        AssessmentCBAL = MenuAndSequence,

        // Handed out to students by the sequence.
        Student = SequenceOnly, ActivityScheduler = SequenceOnly, Engine = SequenceOnly,

        // Chosen by a teacher or tester from a menu (the menus show alpha and blended ones).
        ShowBlended = MenuOnly, Alpha = MenuOnly, Beta = MenuOnly, Teacher = MenuOnly,
        DeveloperTeacher = MenuOnly, ActivityManager = MenuOnly, Library = MenuOnly, Demo = MenuOnly,
        ExternalTrial = MenuOnly, Limited = MenuOnly, VisibleToCustomersCannotDownload = MenuOnly,

        // Shown to no user: staff, developers, testers, administrators, or switched off.
        Hide = Hidden, Invisible = Hidden, None = Hidden, No = Hidden, Off = Hidden, OFF = Hidden,
        Exclude = Hidden, Private = Hidden, Internal = Hidden, ProductInternal = Hidden,
        CompanyOnly = Hidden, ImagineOnly = Hidden, ImagineEyesOnly = Hidden, Admin = Hidden,
        AdminOnly = Hidden, GlobalAdministratorOnly = Hidden, Dev = Hidden, Develop = Hidden,
        Developer = Hidden, Developers = Hidden, Development = Hidden, Dev_Override = Hidden,
        PublicDevelopment = Hidden, Debug = Hidden, Verbose = Hidden, Experimental = Hidden, Test = Hidden,
        TestingOnly = Hidden, NeedsTesting = Hidden, QABench = Hidden, QaRelease = Hidden,
        Preproduction = Hidden, ReadyForValidation6 = Hidden, LegacyOnly = Hidden, What = Hidden,
    }
}
