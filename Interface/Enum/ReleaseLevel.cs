namespace Imagine.Interface.Enum
{
    /// <summary>
    /// How far an activity is released: under development, alpha, beta or released. The
    /// activities spell these in many ways; each spelling is the member it means. ActivityNameMap
    /// lists released activities for the sequence and alpha or later ones for the menus, and the
    /// menus show a released one; an activity whose attribute names no level is under development.
    /// </summary>
    public enum ReleaseLevel
    {
        UNDER_DEVELOPMENT,
        ALPHA,
        BETA,
        FINAL_RELEASE_VERSION,

        // Released (a version, a channel or a stage that ships).
        Release = FINAL_RELEASE_VERSION, Released = FINAL_RELEASE_VERSION,
        ReleaseAll = FINAL_RELEASE_VERSION, PublicRelease = FINAL_RELEASE_VERSION,
        StableRelease = FINAL_RELEASE_VERSION, ReleaseTo2011 = FINAL_RELEASE_VERSION,
        Production = FINAL_RELEASE_VERSION, Prod = FINAL_RELEASE_VERSION, Complete = FINAL_RELEASE_VERSION,
        Done = FINAL_RELEASE_VERSION, Final = FINAL_RELEASE_VERSION, Finals = FINAL_RELEASE_VERSION,
        Gold = FINAL_RELEASE_VERSION, Ga = FINAL_RELEASE_VERSION, GAModeRowan = FINAL_RELEASE_VERSION,
        Live = FINAL_RELEASE_VERSION, Public = FINAL_RELEASE_VERSION, Stable = FINAL_RELEASE_VERSION,
        STABLE = FINAL_RELEASE_VERSION, Standard = FINAL_RELEASE_VERSION, Supported = FINAL_RELEASE_VERSION,
        Supporting = FINAL_RELEASE_VERSION, Qualified = FINAL_RELEASE_VERSION,
        Locked = FINAL_RELEASE_VERSION, AllChannels = FINAL_RELEASE_VERSION, Visible = FINAL_RELEASE_VERSION,
        Common = FINAL_RELEASE_VERSION, Adoption = FINAL_RELEASE_VERSION, Minor = FINAL_RELEASE_VERSION,
        R7 = FINAL_RELEASE_VERSION, Level4 = FINAL_RELEASE_VERSION,

        // Beta: candidates, previews, staging, testing and limited releases.
        Beta = BETA, Beta2013 = BETA, Candidate = BETA, ReleaseCandidate = BETA, RC = BETA, Staging = BETA,
        Preview = BETA, Pre = BETA, Prerelease = BETA, PreProduction = BETA, PreB2 = BETA, QA = BETA,
        Test = BETA, Testing = BETA, ReadyForTest = BETA, VerificationAndValidation = BETA,
        Regression = BETA, Limited = BETA, RestrictedCustomer = BETA, Demo = BETA, DemoAndAvailable = BETA,
        Field = BETA, FeatureComplete = BETA, ContentComplete = BETA, DevelopmentComplete = BETA,
        DataSuplied = BETA, Expedite = BETA, Manual = BETA,

        // Alpha: internal builds and prototypes.
        Alpha = ALPHA, A = ALPHA, Internal = ALPHA, INTERNAL = ALPHA, internalOnly = ALPHA,
        Prototype = ALPHA, Proto = ALPHA, Sandbox = ALPHA, Level2 = ALPHA, Two = ALPHA,

        // Not released: in development, unfinished, withheld or retired, or no release named.
        Development = UNDER_DEVELOPMENT, development = UNDER_DEVELOPMENT, Dev = UNDER_DEVELOPMENT,
        Wip = UNDER_DEVELOPMENT, Incomplete = UNDER_DEVELOPMENT, Unfinished_018_2018 = UNDER_DEVELOPMENT,
        Unreleased = UNDER_DEVELOPMENT, DontReleaseThis = UNDER_DEVELOPMENT, Hidden = UNDER_DEVELOPMENT,
        Private = UNDER_DEVELOPMENT, Retired = UNDER_DEVELOPMENT, Exclude = UNDER_DEVELOPMENT,
        Empty = UNDER_DEVELOPMENT, NonProgressing = UNDER_DEVELOPMENT,
        InternalTestFailing = UNDER_DEVELOPMENT, Soon = UNDER_DEVELOPMENT, Unbound = UNDER_DEVELOPMENT,
        Fill = UNDER_DEVELOPMENT, Pillar = UNDER_DEVELOPMENT, Activity = UNDER_DEVELOPMENT,
        BCKtrackR = UNDER_DEVELOPMENT, CAD_III = UNDER_DEVELOPMENT, DAP = UNDER_DEVELOPMENT,
        ADC = UNDER_DEVELOPMENT, PBT = UNDER_DEVELOPMENT, Hyperstation = UNDER_DEVELOPMENT,
        Human = UNDER_DEVELOPMENT, Imagine = UNDER_DEVELOPMENT, Pangea2015 = UNDER_DEVELOPMENT,
        K1 = UNDER_DEVELOPMENT, Spanish = UNDER_DEVELOPMENT, Teacher = UNDER_DEVELOPMENT,
        AssetManager = UNDER_DEVELOPMENT,
    }
}
