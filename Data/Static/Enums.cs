namespace Imagine.Data.Static
{
    /// <summary>
    /// Indicates the purpose of an activity. Primarily used for RA
    /// </summary>
    public enum ActivityPurpose : byte
    {
        /// <summary>
        /// Zero is the default, so an unset purpose reads as None.
        /// </summary>
        None = 0,
        /// <summary>
        /// The purpose of the activity is simply practice, i.e. simple repetition e.g. klondike
        /// </summary>
        Practice = 1,
        
        /// <summary>
        /// The purpose of the activity is to teach or act as instruction, 
        /// e.g. riddick's cruise
        /// </summary>

        Teach = 2,
        
        /// <summary>
        /// The purpose of the activity is to in place of of a test e.g. starry notes old parts 2 and 3
        /// </summary>
        Assess = 3,
        
        /// <summary>
        /// Supplemental Exposure shows up in the unit review menu, but does not affect graded activities nor skill scores
        /// </summary>
        SupplementalExposure = 4,
        
        /// <summary>
        /// Indicates that the way the activity was chosen is through a skill review menu
        /// </summary>
        ChosenFromReviewMenu = 5,
    }

    /// <summary>
    /// Stored as a byte. Value 0xC is not assigned, so a stored 0xC has no named member.
    /// </summary>
    public enum NodeType : byte
    {
        ActivityNode = 0x0,
        AgeNode = 0x1,
        EndLessonNode = 0x2,
        EvaluationNode = 0x3,
        GetActivitySavedDataNode = 0x4,
        LessonNode = 0x5,
        LessonStateNode = 0x6,
        ReviewMenuNode = 0x7,
        SetActivitySavedDataNode = 0x8,
        SkillMasteryNode = 0x9,
        SpokenLanguageNode = 0xA,
        YieldNode = 0xB,
        GetConfigurationValueNode = 0xD,
        TestNode = 0xE,
        MDTPredictionNode = 0xF,
        TestEvaluationNode = 0x10,
        HasTakenTestNode = 0x11,
        MarkLessonsNode = 0x12,
        ExperimentNode = 0x13,
        ClientCanPlayDatasetNode = 0x14,
        HasPlayedDatasetNode = 0x15,
        GradeRangeNode = 0x16,
    }

    /// <summary>
    /// Equal is 0, so a comparison that is never set defaults to Equal.
    /// </summary>
    public enum EvaluationCriteria : byte
    {
        Equal = 0x0,
        LessThan = 0x1,
        LessThanOrEqual = 0x2,
        GreaterThan = 0x3,
        GreaterThanOrEqual = 0x4,
    }
    
    /// <summary>
    /// The XML comments and the Description texts word EndLessonWithoutYield differently. Only the
    /// Description text is available through reflection at run time.
    /// </summary>
    public enum MarkLessonsFlowType : byte
    {
        /// <summary>
        /// Follows the connector to the next node in the current lesson
        /// </summary>
        [System.ComponentModel.Description("Follows the connector to the next node in the current lesson")]
        ContinueLesson = 0x0,
        
        /// <summary>
        /// Normal end of lesson behavior for current lesson
        /// </summary>
        [System.ComponentModel.Description("Normal end of lesson behavior for the current lesson")]
        EndLessonWithYield = 0x1,
        
        /// <summary>
        /// Continues to next child of our parent (next available lesson in that strand)
        /// </summary>
        [System.ComponentModel.Description("Continue to the next available lesson in the current strand without yielding to another strand")]
        EndLessonWithoutYield = 0x2,
    }

    /// <summary>
    /// Zero is the default, so an unset prerequisite reads as PassedOrREOS.
    /// </summary>
    public enum PrerequisiteType : byte
    {
        PassedOrREOS = 0x0,
        Played = 0x1,
    }

    /// <summary>
    /// Zero is the default, so an unset algorithm uses MostRecentSkillScores.
    /// </summary>
    public enum ScoreUseAlgorithm : byte
    {
        MostRecentSkillScores = 0x0,
        MostRecentActivityDatasetSkillScores = 0x1,
    }
    
    /// <summary>
    /// Zero is the default, so an unset stage reads as None.
    /// </summary>
    public enum SetTheStageType : byte
    {
        None = 0x0,
        LibraryWords = 0x1,
        LibraryLetters = 0x2,
        ConcertHall = 0x3,
        StartTheDay = 0x4,
        BookNook = 0x5,
        GameRoom = 0x6,
        ArtGallery = 0x7,
        TakeATest = 0x8,
    }

    /// <summary>
    /// This enum has the same names and numbers as StudentLessonStateSatisfiedReason in
    /// Imagine.Data.Runtime, and both lists must be changed together.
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
        SkippedDueToIneligibleLanguage = 20,
        RemediationExhausted = 21,
        SatisfiedByAlternateLesson = 22,
    }
    
    /// <summary>
    /// User mapping of the various game activity types used.
    /// </summary>
    public enum ActivityScoringClassification : byte
    {
        /// <summary>
        /// The activity does not score
        /// </summary>
        DoesNotScore = 0,

        /// <summary>
        /// The activity scores at the default level and type correspondence
        /// </summary>
        Scores = 1,

        /// <summary>
        /// The activity has a special case mapping of scores to parents or endings
        /// </summary>
        SpecialCase = 2
    }

    /// <summary>
    /// All is 3 and Spanish is 4, so All is a plain value rather than the OR of Level1 and Level2
    /// used as flags.
    /// </summary>
    public enum ContentLevel : byte
    {
        None = 0,
        Level1 = 1,
        Level2 = 2,
        All = 3,
        Spanish = 4
    }

    /// <summary>
    /// These numbers do not match those of StudentLessonStateSatisfiedReason; for example,
    /// SkippedByPretest is 5 here and 9 there. Converting between the two by number changes the
    /// meaning.
    /// </summary>
    public enum LessonStateCriteria : byte
    {
        PassedOnFirstAttempt = 0,
        Satisfied = 1,
        SkippedByTestPlacement = 2,
        SatisfiedByGradeLevel = 3,
        SatisfiedByAlternateLesson = 4,
        SkippedByPretest = 5,
        Played = 6,
        EverFailed = 7
    }
    
    /// <summary>
    /// This enum has the same names and numbers as TestType in Imagine.Data.Runtime, and both lists
    /// must stay in step. Numbering starts at 1, so a zero value does not name any test.
    /// </summary>
    public enum TestType : int
    {
        /// <summary>
        /// A general test that determines placement prior to taking curriculum instruction
        /// </summary>
        [System.ComponentModel.Description("A general test designed to roughly determine placement prior to curriculum instruction")]
        PlacementTest = 1,
        
        /// <summary>
        /// A test designed to predict proficiency with sections within a particular curriculum area
        /// </summary>
        [System.ComponentModel.Description("A test designed to predict proficiency within a particular sub-section of a specific curriculum area")]
        Pretest = 2,
        
        /// <summary>
        /// A test can be assigned to students at any time
        /// </summary>
        [System.ComponentModel.Description("A general test that can be assigned at any time during curriculum instruction")]
        OnDemandTest = 3,
        
        /// <summary>
        /// Post-test as defined for curriculum units and lessons 
        /// </summary>
        [System.ComponentModel.Description("A general test designed to be taken after completing curriculum instruction")]
        PostTest = 4,
        
        /// <summary>
        /// Retention Tests as defined for curriculum units and lessons 
        /// </summary>
        [System.ComponentModel.Description("A test designed to determine retention within a particular sub-section of a specific curriculum area")]
        RetentionTest = 5,
        
        /// <summary>
        /// Lexile Tests.  Used to determine student reading proficiency level.
        /// </summary>
        [System.ComponentModel.Description("A test designed to determine reading proficiency level.")]
        LexileTest = 6
    }
    
    /// <summary>
    /// Numbering starts at 1. Mastery and Percentage do not share numbers with the matching members
    /// of SkillType.
    /// </summary>
    public enum TestScoreType : int
    {
        Mastery = 1,
        Percentage = 2,
    }

    /// <summary>
    /// Difficulty of this test item.
    /// </summary>
    public enum TestDifficulty : int
    {
        [System.ComponentModel.Description("Very few test items are this easy")]
        ExtremelyEasy = 1,

        [System.ComponentModel.Description("Some test items are this easy")]
        VeryEasy = 2,
        
        [System.ComponentModel.Description("Easier than average")]
        Easy = 3,
        
        [System.ComponentModel.Description("Most test items are of average difficulty")]
        Average = 4,  
        
        [System.ComponentModel.Description("More difficult than average")]
        Difficult = 5,
        
        [System.ComponentModel.Description("Some test itmes are this difficult")]
        VeryDifficult = 6,

        [System.ComponentModel.Description("Very few test items are this difficult")]
        ExtremelyDifficult = 7
    }

    /// <summary>
    /// Defines how the test item is formatted when shown to the student.
    /// </summary>
    public enum TestFormatType : int
    {
        [System.ComponentModel.Description("Multiple choice Academic Vocabulary video question")]
        MultipleChoiceAcademicVocabVideo = 1,
        
        [System.ComponentModel.Description("Multiple choice Academic Vocabulary graphic question")]
        MultipleChoiceAcademicVocabGraphic = 2,

        [System.ComponentModel.Description("Multiple choice Academic Vocabulary audio question")]
        MultipleChoiceAcademicVocabAudio = 3,

        [System.ComponentModel.Description("Multiple choice Basic Vocabulary audio question")]
        MultipleChoiceBasicVocabAudio = 4,
        
        [System.ComponentModel.Description("Multiple choice Listening Comprehension graphic question")]
        MultipleChoiceListeningCompGraphic = 5,

        [System.ComponentModel.Description("Multiple choice Listening Comprehension audio question")]
        MultipleChoiceListeningCompAudio = 6,

        [System.ComponentModel.Description("Yes/No Grammar audio question")]
        YesNoGrammarAudio = 7,

        [System.ComponentModel.Description("Yes/No Grammar graphic question")]
        YesNoGrammarGraphic = 8,

        [System.ComponentModel.Description("Multiple choice Grammar audio question")]
        MultipleChoiceGrammarAudio = 9,

        [System.ComponentModel.Description("Multiple choice Grammar text question")]
        MultipleChoiceGrammarText = 10,

        [System.ComponentModel.Description("Multiple choice Letter Recognition question")]
        MultipleChoiceLetterRecognition = 11,

        [System.ComponentModel.Description("Multiple choice Word Recognition question")]
        MultipleChoiceWordRecognition = 12,
        
        [System.ComponentModel.Description("Multiple choice Leveled Book question")]
        MultipleChoiceLeveledBook = 13,

        [System.ComponentModel.Description("Multiple choice Beginning Book audio question")]
        MultipleChoiceBeginningBookAudio = 14,

        [System.ComponentModel.Description("Multiple choice Beginning Book question")]
        MultipleChoiceBeginningBook = 15,

        [System.ComponentModel.Description("Multiple choice Grammar Subject question")]
        MultipleChoiceGrammarSubject = 16,

        [System.ComponentModel.Description("Fill in the blank in the sentence.")]
        MultipleChoiceOSRSentenceCompletion = 17,

        [System.ComponentModel.Description("OSR Word Recognition Item.")]
        MultipleChoiceOSRWordRecognition = 18,

        [System.ComponentModel.Description("Lexile Test Native (Passage) Item")]
        MultipleChoiceLexileNative = 19
    }

    /// <summary>
    /// Defines the format of the media associated with the test item being formatted.
    /// </summary>
    public enum TestMediaType : int
    {
        [System.ComponentModel.Description("Audio/Video file")]
        Clip = 1,
        
        [System.ComponentModel.Description("Animation file")]
        Animation = 2,
        
        [System.ComponentModel.Description("Image or Graphic file")]
        Image = 3,
        
        [System.ComponentModel.Description("Audio-only file")]
        Audio = 4,
        
        [System.ComponentModel.Description("Text-only file")]
        Text = 5,

        AudioName = 6,
        GraphicName = 7,
        VideoName = 8
    }
}
