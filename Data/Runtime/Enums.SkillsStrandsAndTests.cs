/*
 * Declares the enumerations the runtime data namespace uses for written languages, skill groups,
 * strands, user types, tests, student history columns, session endings, lesson-satisfaction
 * reasons and skill types. Each enum fixes its underlying type and gives every member an explicit
 * number, so a value is identified by its stored number and not by where the member sits in the
 * list. TestType and StudentLessonStateSatisfiedReason repeat, name for name and number for
 * number, enums of the same names in Imagine.Data.Static. The two sets are distinct types, so
 * moving a value from one to the other needs a cast.
 */
namespace Imagine.Data.Runtime
{
    /// <summary>
    /// Backed by a byte, so values run from 0 to 255. default(WrittenLanguage) is English because
    /// English is numbered 0.
    /// </summary>
    public enum WrittenLanguage : byte
    {
        English = 0,
        Japanese = 0x1,
        Spanish = 0x2,
        ChineseTraditional = 0x3,
        ChineseSimplified = 0x4,
        Korean = 0x5,
        PortugueseBrazil = 0x6,
        French = 0x7,
        HaitianCreole = 0x8,
        Arabic = 0x9,
        Marshallese = 0xa,
        Vietnamese = 0xb,    
        Russian = 0xc,
        Tagalog = 0xd,
        Hmong = 0xe,
        Somali = 0xf,
        /// <summary>
        /// 0xff is 255, the largest byte value, set well apart from the languages numbered 0
        /// through 0xf.
        /// </summary>
        NoPrefrence = 0xff,
    }

    /// <summary>
    /// Backed by a short. The numbers 0x24 and 0x25 have no member, so casting 36 or 37 to
    /// SkillGroup gives a value that Enum.IsDefined rejects.
    /// </summary>
    public enum SkillGroup : short
    {
        LettersDONOTUSE = 0x0,
        Comprehension = 0x1,
        PhonemicAwarenessDONOTUSE = 0x2,
        VocabularyVerbs = 0x3,
        VocabularyAdjectives = 0x4,
        VocabularyNouns = 0x5,
        VideoPhrases = 0x6,
        LettersUpperCase = 0x7,
        LettersLowerCase = 0x8,
        PhonemicAwarenessBlending = 0x9,
        PhonemicAwarenessDifferentSound = 0xa,
        PhonemicAwarenessRhyming = 0xb,
        PhonemicAwarenessSameSound = 0xc,
        WordFamilyPatterns = 0xd,
        WordFamilySorting = 0xe,
        VocabularyAdverbs = 0xf,
        PhonemesFinalPhoneme = 0x10,
        PhonemesMeetThePhoneme = 0x11,
        PhonemesMedialPhoneme = 0x12,
        PhonemesInitialPhoneme = 0x13,
        VocabularyPrepositions = 0x14,
        DecodableWords = 0x15,
        LetterSounds = 0x16,
        SightWords = 0x17,
        Punctuation = 0x18,
        PhonemesGeneral = 0x19,
        WordForm = 0x1A,
        Songs = 0x1B,
        DecodableBooks = 0x1C,
        L2Comprehension = 0x1D,
        ReadableBooks = 0x1E,
        GlossaryWords = 0x1F,
        Chants = 0x20,
        Affixes = 0x21,
        VocabularyPhrase = 0x22,
        GrammarLanguageConventions = 0x23,
        PhonemicAwarenessSegmentation = 0x26,
        ComprehensionEL = 0x27,
        ReadingVocabulary = 0x28,
        SpellRegularWords = 0x29,
        ReadingB = 0x2A,
        ReadingBB = 0x2B,
        ReadingP = 0x2C,
        SpanishLetterRecognition = 0x2D,
        SpanishSyllables = 0x2E,
        SpanishVocabulary = 0x2F,
        SpanishComprehension = 0x30,
        SpanishDecoding = 0x31,
        ContextStrategies = 0x32,
        ResponseToText = 0x33,
        AudioToText = 0x34,
        VowelSounds = 0x35,
        ClozeComprehension = 0x36,
        UnderstandingClaims = 0x37,
        Syllables = 0x38,
        Contractions = 0x39,
        CompoundWords = 0x3A,
        DividingMultisyllabicWords = 0x3B,
        Prepositions = 0x3C,
        SpanishCognates = 0x3D,
        TestReadiness = 0x3E,
        SpanishReadingVocabulary = 0x3F,
        SpanishSyllableBlending = 0x40,
        SpanishSyllableRecognition = 0x41,
        VocabSelfReport = 0x42,
        SpanishRhyme = 0x43,
        SpanishStoryMap = 0x44,
        ActivityInfo = 0x45,
        FigurativeLanguage = 0x46,
        LettersSummary = 0x47,
        VocabularySummary = 0x48,
        ListeningComp = 0x49,
        SpanishCompoundWords = 0x4A,
        IdentifyingFigurativeLanguage = 0x4B,
        SpanishVowelsSounds = 0x4C
    }

    /// <summary>
    /// Numbering starts at 1 and skips 0x3, 0x15 and 0x17. As a result, default(Strand), which is
    /// 0, and casts of 3, 21 or 23 match no named member.
    /// </summary>
    public enum Strand : short
    {
        FirstTimeUserStrand = 0x1,
        EndOfLevelStrand = 0x2,
        LetterRecognitionStrand = 0x4,
        Level2ChantsStrand = 0x5,
        Level2PhonemicAwarenessStrand = 0x6,
        Level2VocabularyStrand = 0x7,
        Level2WordRecReadingStrand = 0x8,
        ListeningComprehensionStrand = 0x9,
        PhonemicAwarenessStrand = 0xa,
        SpeechConversationStrand = 0xb,
        SpeechSongsAndChantsStrand = 0xc,
        VocabularyStrand = 0xd,
        Level2GrammarStrand = 0xe,
        Grade1ReadingStrand = 0xf,
        Grade2ReadingStrand = 0x10,
        Grade3ReadingStrand = 0x11,
        Grade4ReadingStrand = 0x12,
        Grade5ReadingStrand = 0x13,
        Grade6ReadingStrand = 0x14,
        ListeningComprehensionForEnglishLearnersStrand = 0x16,
        GradeLevelPlacementStrand = 0x18,
        OnDemandTestStrand = 0x19,
        SpanishStrand1 = 0x1A,
        TestStrand1 = 0x1B,
        LetterRecognitionForOlderStudentsStrand = 0x1C,
        CommunicationTestStrand1 = 0x1D,
        ClaimsStrand = 0x1E,
        LexileTestStrand = 0x1F,
        FigurativeLanguageStrand = 0x20
    }

    /// <summary>
    /// Backed by a byte with members 0 to 2, so default(UserType) is Administrator.
    /// </summary>
    public enum UserType : byte
    {
        Administrator = 0x0,
        Teacher = 0x1,
        Disabled = 0x2,
    }

    /// <summary>
    /// Backed by an int and numbered from 1, so default(TestType), which is 0, matches no named
    /// test type.
    /// </summary>
    public enum TestType : int
    {
        /// <summary>
        /// Each member's System.ComponentModel.Description text is read through reflection on the
        /// member. Editing that text leaves the stored number unchanged.
        /// </summary>
        [System.ComponentModel.Description("A general test designed to roughly determine placement prior to curriculum instruction")]
        PlacementTest = 0x1,
        [System.ComponentModel.Description("A test designed to predict proficiency within a particular sub-section of a specific curriculum area")]
        Pretest = 0x2,
        [System.ComponentModel.Description("A general test that can be assigned at any time during curriculum instruction")]
        OnDemandTest = 0x3,
        [System.ComponentModel.Description("A general test designed to be taken after completing curriculum instruction")]
        PostTest = 0x4,
        [System.ComponentModel.Description("A test designed to determine retention within a particular sub-section of a specific curriculum area")]
        RetentionTest = 0x5,
        [System.ComponentModel.Description("A test designed to determine reading proficiency level.")]
        LexileTest = 0x6,
    }

    /// <summary>
    /// Columns start at 1, so default(StudentHistoryColumn), which is 0, names no column.
    /// </summary>
    public enum StudentHistoryColumn : byte
    {
        FirstName = 0x1,
        LastName = 0x2,
        NickName = 0x3,
        StudentNumber = 0x4,
        FirstLanguage = 0x5,
        WrittenLanguage = 0x6,
        GradeLevel = 0x7,
        AccountName = 0x8,
    }

    /// <summary>
    /// default(TerminationMethod) is Normal because Normal is numbered 0.
    /// </summary>
    public enum TerminationMethod : byte
    {
        Normal = 0,
        TimedOut = 1,
        Interrupted = 2,
        UserTerminated = 3,
        /// <summary>
        /// The number 4 has no member; the values go from UserTerminated at 3 to Level2Termination
        /// at 5.
        /// </summary>
        Level2Termination = 5,
        StoppedOneSessionToRunAnother = 6,
        Completed = 7,
        ClosingApp = 8,
        LaunchException = 9,
        Aborted = 10,
    }

    /// <summary>
    /// default(StudentLessonStateSatisfiedReason) is StudentAchievement, which is numbered 0.
    /// </summary>
    public enum StudentLessonStateSatisfiedReason : byte
    {
        StudentAchievement = 0,
        BookmarkUtility = 1,
        LevelChooser = 2,
        TestPlacement = 3,
        DBUpdate = 4,
        GradeLevelChange = 5,
        PlacementGradeLevelAdjustment = 6,
        SkippedByESL = 7,
        SkippedByEFL = 8,
        SkippedByPretest = 9,
        SkippedByPretestPrediction = 10,
        SkippedByGradeLevel = 11,
        /// <summary>
        /// The numbers 12 through 19 have no member; after SkippedByGradeLevel at 11 the values
        /// resume here at 20.
        /// </summary>
        SkippedDueToIneligibleLanguage = 20,
        RemediationExhausted = 21,
        SatisfiedByAlternateLesson = 22,
    }
    
    /// <summary>
    /// Backed by a byte with the contiguous values 0 to 3, so default(SkillType) is Mastery.
    /// </summary>
    public enum SkillType : byte
    {
        Mastery = 0,
        Percentage = 1,
        Counted = 2,
        NonAssessed = 3,
    }
}
