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
        Hide,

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

        // Handed out to students by the sequence (hidden from the menus: the review menus, which
        // the sequence hands out, are Hidden and None).
        Student = SequenceOnly, ActivityScheduler = SequenceOnly, Engine = SequenceOnly,
        Hidden = SequenceOnly, None = SequenceOnly,

        // Chosen by a teacher or tester from a menu (the menus show alpha and blended ones).
        ShowBlended = MenuOnly, Alpha = MenuOnly, Beta = MenuOnly, Teacher = MenuOnly,
        DeveloperTeacher = MenuOnly, ActivityManager = MenuOnly, Library = MenuOnly, Demo = MenuOnly,
        ExternalTrial = MenuOnly, Limited = MenuOnly, VisibleToCustomersCannotDownload = MenuOnly,

        // Shown to no user: staff, developers, testers, administrators, or switched off.
        Invisible = Hide, No = Hide, Off = Hide, OFF = Hide,
        Exclude = Hide, Private = Hide, Internal = Hide, ProductInternal = Hide,
        CompanyOnly = Hide, ImagineOnly = Hide, ImagineEyesOnly = Hide, Admin = Hide,
        AdminOnly = Hide, GlobalAdministratorOnly = Hide, Dev = Hide, Develop = Hide,
        Developer = Hide, Developers = Hide, Development = Hide, Dev_Override = Hide,
        PublicDevelopment = Hide, Debug = Hide, Verbose = Hide, Experimental = Hide, Test = Hide,
        TestingOnly = Hide, NeedsTesting = Hide, QABench = Hide, QaRelease = Hide,
        Preproduction = Hide, ReadyForValidation6 = Hide, LegacyOnly = Hide, What = Hide,
    }
}
