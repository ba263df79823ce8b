/*
 * Defines the numeric codes the runtime uses for activities, machine roles, skip kinds, content
 * levels and branch results, each as an enum with a narrow underlying type. Activity is by far the
 * largest: every member sets an explicit short value and carries a DescriptionAttribute, so each
 * value has both a code and a label text that can be read by reflection on the enum field.
 * ContentLevel is laid out so its members combine with bitwise operators, while
 * ActivitySkippedType, ComputerType and BranchOutcome are plain distinct codes. No logic runs
 * here; the SuppressMessage attributes only address code-analysis tools and change no runtime
 * behavior.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Imagine.Data.Runtime
{
    /// <summary>
    /// Members are declared out of numeric order, but Enum.GetValues and Enum.GetNames return them
    /// sorted by value, so AdaptiveAssessment = 1 comes first and FigurativelySpeaking = 261 comes
    /// last, not MediaSetGlobal. No member uses 0, so default(Activity) and any zeroed field are
    /// unnamed: ToString returns "0" and Enum.IsDefined returns false, which means a zeroed field
    /// never reads as a real activity. Any code or data that holds these as numbers depends on each
    /// value staying fixed, so renumbering a member changes what existing numbers mean.
    /// </summary>
    public enum Activity : short
    {
        /// <summary>
        /// The media-set members (81, 83, 85 and 158) are grouped here only by position. Their
        /// values interleave with other members such as Sandbox = 82 and SpellingPractice = 84, so
        /// no numeric range separates media sets from activities.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Media for Stub, NavBar, and TimeOut screen")]
        MediaSetGlobal = 81,
        /// <summary>
        /// Value 158 sits between WordMaze = 157 and ResponseToText = 159 much further down, so a
        /// new member must be checked against the whole enum before its number is chosen. The
        /// compiler accepts two members with the same value without complaint, and ToString would
        /// then return only one of the two names.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish Media for Stub, NavBar, and TimeOut screen")]
        MediaSetGlobalEspanol = 158,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Media for Booster")]
        MediaSetBooster = 83,
        /// <summary>
        /// The English media-set values 81, 83 and 85 have Sandbox = 82 and SpellingPractice = 84
        /// between them, so a range test such as 81 to 85 would also match two members that are not
        /// media sets.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Media for Decodable and Readable Books")]
        MediaSetLevel2Books = 85,

        /// <summary>
        /// Every member here sets its number explicitly, and that matters: a member without an
        /// initializer takes the previous member's value plus one. If this line lost "= 1" it would
        /// become 86, the same value as SpellingReview, and the compiler would not object.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Adaptive Assessment")]
        AdaptiveAssessment = 1,
        /// <summary>
        /// Carries exactly the same Description text as WordChop = 72, so a reverse lookup from
        /// label text to value finds two members; code that maps a description back to an Activity
        /// must pick one or match on the member name instead.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("To teach students how to read and understand big, unfamiliar words by breaking them into smaller, more familiar sections.")]
        AffixAction = 2,
        /// <summary>
        /// Value 20 falls between ExploreEverydayWords = 19 and FixItUp = 21, which are declared in
        /// the second block starting at ComputerTutorial. The two blocks interleave number by
        /// number in the low range, so sorting by value mixes their members together.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Find the Phoneme")]
        YakkityYak = 20,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("To review advanced academic vocabulary in a fun way.")]
        GalacticGoal = 22,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Intro to Inferential Questions")]
        IntroToInferentialQuestions = 25,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Look in the Book: Introduction to Literal Questions")]
        IntroToLiteralQuestions = 26,
        /// <summary>
        /// Value 28 sits next to IntroductionToRhyme = 27 from the second block; the label text and
        /// the member name are separate strings, so ToString returns "IntroductionToVocabulary"
        /// while the attribute returns different text.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Word Videos: Introduction to Vocabulary")]
        IntroductionToVocabulary = 28,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Jazz Chants")]
        JazzChants = 29,
        /// <summary>
        /// The Description text does not echo the member name here, so UI text taken from the
        /// attribute and text taken from ToString differ for value 42; ToString returns
        /// "MeetThePhoneme".
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("MakingMusic")]
        MeetThePhoneme = 42,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students will review the progress they have made in each strand of the product.")]
        MonitorYourProgress = 43,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student will review learned words by exploring the word book on their own.")]
        MyWordBook = 44,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student will match a picture and its English name.")]
        MyWordBookReview = 45,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Blaster: Practice Sight Words")]
        PracticeSightWords = 46,
        /// <summary>
        /// Value 51 comes right after RecognizeWords = 50 from the second block and before
        /// ReviewMenuLevel1 = 52, so the two blocks meet here with no gap in between.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Recording Studio")]
        RecordingStudio = 51,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Review Menu - Level 1")]
        ReviewMenuLevel1 = 52,
        /// <summary>
        /// Value 53 follows ReviewMenuLevel1 = 52, and its label text names a review menu while its
        /// name says activity menu. Parsing and ToString use the name ActivityMenuLevel2; the
        /// related ActivityMenuLevel1 = 35 is declared far below.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Review Menu - Level 2")]
        ActivityMenuLevel2 = 53,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Through songs and chants, students will become familiar with English pronunciation, syntax, and cadence.")]
        SingAndChant = 56,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Songs")]
        Songs = 58,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Word Identification")]
        SpaceAce = 59,
        /// <summary>
        /// Value 64 fills the slot between TestWrapAround = 63 and UnderstandWhatIRead = 65 from
        /// the second block; the first block skips 60 to 63 because those belong to the test
        /// members below.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students will learn about the characters on Imagine Island.")]
        ThemeSong = 64,
        /// <summary>
        /// From here through SayWhat = 80 the values run without a gap. Together with the second
        /// block, every number from 1 through 87 is taken, so the lowest unused positive value is
        /// 88.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Vocab Game 1")]
        CoolCars = 66,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Vocabulary Game 2 (Go for the Gold)")]
        GoForTheGold = 67,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Practice recognition of learned prepositions.")]
        PutItThere = 68,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Name That Word")]
        VocabularyReview = 69,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objecitve: Students will demonstrate oral comprehension and appropriate usage of directly instructed conversational phrases is assessed.")]
        WhatShouldYouSay = 70,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Word Alert - Introduction to Vocabulary")]
        WordAlert = 71,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("To teach students how to read and understand big, unfamiliar words by breaking them into smaller, more familiar sections.")]
        WordChop = 72,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Word Families")]
        WordFamilies = 73,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Students will hear target conversational phrases modeled, listen to production of those phrases, and then produce them.")]
        YourTurnToTalk = 74,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("What's the Point - Introduction to Main Idea Questions; Introduce main idea questions and practive answering a simple one.")]
        IntroToMainIdea = 75,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students are introduced to story map and practice creating one.")]
        MapItOut = 76,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Introduce students to English in social settings.")]
        RockNTalk = 77,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students practice conversational phrases")]
        ComicTalk = 78,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Practice and record phrases")]
        RockNRecord = 79,
        /// <summary>
        /// Value 80 ends the unbroken run that started at CoolCars = 66; MediaSetGlobal = 81 and
        /// Sandbox = 82 continue the numbering from other positions in the enum.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Test knowledge of new conversational phrases")]
        SayWhat = 80,
        /// <summary>
        /// Value 84 sits between two media-set members, MediaSetBooster = 83 and
        /// MediaSetLevel2Books = 85, so a value-based test for spelling members cannot use a simple
        /// range that stops short of the media sets.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spelling Practice")]
        SpellingPractice = 84,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spelling Review")]
        SpellingReview = 86,
        /// <summary>
        /// Value 87 is the top of the fully used range 1 to 87; the next member, CreateAComic,
        /// skips to 89.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Ready To Spell - Word Family Spelling")]
        WordFamilySpelling = 87,
        /// <summary>
        /// Value 88 has no member. Enum.Parse also accepts numeric strings, so parsing "88"
        /// succeeds and yields an unnamed Activity that Enum.IsDefined rejects; callers that need a
        /// real member have to check IsDefined after parsing.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Create A Comic: Practice Conversations")]
        CreateAComic = 89,
        /// <summary>
        /// From CreateAComic = 89 the values climb by one per member without a gap up to
        /// MyKindOfArt = 112, so in this stretch declaration order and numeric order agree.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Intro to Phonemic Segmentation")]
        SoundCheck = 90,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Phonics Commercials")]
        PhonicsCommercials = 91,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Time Seekers - Exploring Grammar Part 1")]
        TimeSeekers = 92,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Phonemic Segmentation Practice")]
        SoundPlay = 93,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Time Seekers 2")]
        TimeSeekers2 = 94,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Grammar Practice")]
        StopTheTimeBugs = 95,
        /// <summary>
        /// Value 96 is one of the few members whose label text speaks of two uses at once; as an
        /// enum it is still a single code, so any split between those uses cannot be made from the
        /// value alone.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("The placement test taken at the beginning and the pre tests run before certain datasets.")]
        PreAndPlacementTest = 96,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Text Types- Intro to Informational Text")]
        TextTypes = 97,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Match It Up - Vocabulary Practice")]
        MatchItUp = 98,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Put It Together - Intro to Listening Comprehension")]
        PutItTogether = 99,
        /// <summary>
        /// Value 100 is the first three-digit member; string forms of the value, such as those from
        /// ToString("D"), grow by a character from here, which matters only to code that pads or
        /// measures them.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Word Warehouse: Vocabulary 1")]
        WordWarehouse = 100,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Intro into compare and contrast")]
        SortItOut = 101,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Phonemic Segmentation Assesment")]
        SoundChase = 102,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Phonemic Segmentation Remediation")]
        SoundStretch = 103,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("ListenUp")]
        ListenUp = 104,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Compare and Contrast Activity 1")]
        StoryCircles = 105,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Intro activity for Context clues suite- use context clues to understand text.")]
        UnderstandingContext = 106,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students read stories on their own.")]
        TimeToRead = 107,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Text Explorer - Informational Text Guided Practice")]
        TextExplorer = 108,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Text Expert - Information Text Guided Practice")]
        TextExpert = 109,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Whats the Story - Compare and Contrast.")]
        WhatsTheStory = 110,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Answer On Your Own: Passage Comprehension Questions")]
        AnswerOnYourOwn = 111,
        /// <summary>
        /// Value 112 ends the unbroken run from 89; 113 has no member, and the numbering resumes at
        /// CuéntameUnCuento = 114.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("My Kind of Art: Introduction to Compare and Contrast Non-Fiction")]
        MyKindOfArt = 112,
        /// <summary>
        /// The identifier contains an accented letter, which C# allows. ToString returns the name
        /// with the accent, and Enum.Parse compares names ordinally even when ignoreCase is set, so
        /// "CuentameUnCuento" without the accent fails to parse.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish version of ListenToAStory")]
        CuéntameUnCuento = 114,
        /// <summary>
        /// The label text pairs this member with BuildAMonster = 31, but the enum holds no link
        /// between the two values beyond that text.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish version of BuildAMonster")]
        SúperLaboratorioDeLetras = 115,
        /// <summary>
        /// Shares its exact Description text with LasLetrasYSusSonidosII = 146, so a
        /// description-to-value lookup returns two members; the names differ only by the "II"
        /// suffix.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish version of LetterShapesAndSounds")]
        LasLetrasYSusSonidos = 116,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish intro to vocab")]
        VocabularioCómico = 117,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish version of FreeTheAliens")]
        RescatandoLetrasYMarcianos = 118,
        /// <summary>
        /// Value 119 sits inside the Spanish run from 114 to 129; a separate Spanish menu member,
        /// SpanishUnityReviewMenu = 177, appears much further down, so the Spanish members do not
        /// share one value range.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish Activity Menu")]
        SpanishActivityMenu = 119,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish version of UnderwaterAdventure")]
        TesoroDeLetrasSubmarinas = 120,
        /// <summary>
        /// FireBall = 121 and WordCup = 122 carry the same Description text, so the label alone
        /// cannot tell them apart; only the name or the value does.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Words by Analogy")]
        FireBall = 121,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Words by Analogy")]
        WordCup = 122,
        /// <summary>
        /// Value 123 falls in the middle of the Spanish run, between the English-named FireBall and
        /// WordCup and the syllable members that follow, so this run mixes English and Spanish
        /// names.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish version of Songs")]
        Canciones = 123,
        /// <summary>
        /// The accent sits inside the name rather than at its start; a case-insensitive parse still
        /// requires the "í", so text that has been stripped to plain ASCII no longer matches this
        /// member.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish intro to syllables")]
        ReboteDeSílabas = 124,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish syllable practice")]
        SílabasPicaPica = 125,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish syllable assessment")]
        Grabasílabas = 126,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish books that teach about letters")]
        MisPrimerosLibritos = 127,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish syllable review using videos of puppet")]
        SílabasMusicales = 128,
        /// <summary>
        /// Value 129 ends the run from 114; 130 continues at OlderABCs after the second block, and
        /// from there the numbers rise steadily to the end of the enum.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Spanish vocab practice")]
        JuegoDePalabras = 129,
        /// <summary>
        /// Starts the second block of low values. Members from here to UnderstandWhatIRead = 65
        /// fill the numbers the first block skipped, such as 3 to 19, 21, 23, 24 and 27, so both
        /// blocks have to be checked together before reusing any number below 88.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student will learn the basics of computer interaction and navigating through the online program.")]
        ComputerTutorial = 9,
        /// <summary>
        /// Value 82 lies between MediaSetGlobal = 81 and MediaSetBooster = 83, which is why the
        /// media-set values cannot be treated as one contiguous range.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Test Activity For Testing!")]
        Sandbox = 82,
        /// <summary>
        /// Value 3 begins a sequence that runs by one per member up to 19 apart from the slots
        /// taken by Compatibility = 8 and ComputerTutorial = 9, which are declared elsewhere.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Students will learn the names of common adjectives and verbs.")]
        AnimateEverydayWords = 3,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Art With a Purpose")]
        ArtWithAPurpose = 4,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students will practice speaking English by copying the mode.")]
        BeARecordingArtist = 5,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student will put initial phonemes and onset rimes together to form words.")]
        BlendWordParts = 6,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Test activity for development of common Booster stuff")]
        BuddyStaging = 7,
        /// <summary>
        /// DescriptionAttribute returns the literal text "[Blank]" for this member, not an empty
        /// string. The same text is used by several other members, including WordATron, the
        /// TestType members, ActivityMenu and TestEmpty, so that label alone does not identify one
        /// member.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("[Blank]")]
        CongratulationsScreen = 10,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Something important")]
        CrosswordCountdown = 11,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Students will encounter learned phrases in a new context and practice saying the words / phrases.")]
        DailyConversation = 12,
        /// <summary>
        /// The label text mentions missing data sets, but as an enum this is just value 13; nothing
        /// in the type ties it to any error condition.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Used to display errors such as missing data sets, etc.")]
        DebugError = 13,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Decodable Books")]
        DecodableBooks = 14,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student will recognize that some sounds are alike in English and in their primary language.")]
        DiscoverSimilarSounds = 15,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("[Blank]")]
        WordATron = 16,
        /// <summary>
        /// Value 17 follows WordATron = 16 and precedes EverydayWordsInScenes = 18 in both
        /// declaration and numeric order within this block.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Prints End of Product Certificate")]
        EndOfProduct = 17,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Students color to reinforce letter and word knowledge")]
        EverydayWordsInScenes = 18,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Students will reinforce their knowledge of previously learned word names.")]
        ExploreEverydayWords = 19,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Fix It Up")]
        FixItUp = 21,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("How to Read a Story")]
        HowToReadAStory = 23,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objecitve: Students will identify words that rhyme.")]
        IdentifyRhymingWords = 24,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: The student will become familiar with the concept of rhyme.")]
        IntroductionToRhyme = 27,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Let's Talk")]
        LetsTalk = 30,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student practices letter recognition in an exploratory game.")]
        BuildAMonster = 31,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Letter Game 2")]
        FreeTheAliens = 32,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student practices letter recognition in an automaticity game.")]
        UnderwaterAdventure = 33,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Letter Shapes and Sounds")]
        LetterShapesAndSounds = 34,
        /// <summary>
        /// Value 35 is the level 1 counterpart named in the pair with ActivityMenuLevel2 = 53; the
        /// two values are not adjacent, so the level cannot be derived from the number.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Activity Menu for Level 1")]
        ActivityMenuLevel1 = 35,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Listen to a Story")]
        ListenToAStory = 36,
        /// <summary>
        /// Login = 37 and Logout = 38 are adjacent values, but the enum places no ordering meaning
        /// on them; they are two separate codes.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Student login page")]
        Login = 37,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Splash screen shown when session is over.")]
        Logout = 38,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Silly Animals")]
        MatchingGame = 39,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Students will recognize sounds in English that are not in their primary language.")]
        MeetNewSounds = 40,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Using Alex's mystic notebook, students will learn the meaning of selected sight words.")]
        MeetSightWords = 41,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student demonstrates knowledge of the meaning of vocabulary words previously learned.")]
        RecognizeEverydayWords = 47,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Video mouths on characters help students become familiar with letter sounds.")]
        RecognizeLetterSounds = 48,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Recognize Letters")]
        RecognizeLetters = 49,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Students are assessed on their sight word knowledge through a map adventure.")]
        RecognizeWords = 50,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Objective: Student will see the character nd be able to cue in to the kind of activity that will come next.")]
        SetTheStageScenes = 54,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Show What You Know: Vocabulary Test")]
        ShowWhatYouKnow = 55,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("Slide show of activities found in the product.")]
        SlideShow = 57,
        /// <summary>
        /// TestType1 through TestType3 and TestWrapAround take 60 to 63 in a row; later test
        /// members such as TestEmpty use 226 to 229, so test members are split over two distant
        /// ranges.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("[Blank]")]
        TestType1 = 60,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("[Blank]")]
        TestType2 = 61,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("[Blank]")]
        TestType3 = 62,
        /// <summary>
        /// Value 63 ends the run of test members in the low range; ThemeSong = 64 from the first
        /// block follows it numerically.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("[Blank]")]
        TestWrapAround = 63,
        /// <summary>
        /// Value 65 is the highest number in the second block, and CoolCars = 66 in the first block
        /// continues the numbering from there.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        [Description("UnderstandWhatIRead")]
        UnderstandWhatIRead = 65,
        /// <summary>
        /// From here to the end the Justification text of the SuppressMessage attribute changes,
        /// with no effect at runtime. Value 8 fills the slot between BuddyStaging = 7 and
        /// ComputerTutorial = 9.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Activity that tests all media types and most functionality.")]
        Compatibility = 8,
        /// <summary>
        /// From this member to the end of the enum the values strictly ascend in declaration order,
        /// so a new member can go at the end with the number after the highest one in use, 261.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Older ABCs - ABC activity for older children.")]
        OlderABCs = 130,
        /// <summary>
        /// Value 131 is followed by AnotandoPalabrasFrecuentes = 133; 132 has no member, so parsing
        /// "132" yields an unnamed value.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("A collection of diagnostic tests useful in finding and resolving issues.")]
        SystemTest = 131,
        /// <summary>
        /// Value 133 resumes the ascending run after the unused 132.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish utility activity to introduce new words")]
        AnotandoPalabrasFrecuentes = 133,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Students will be able to decorate an habitat")]
        Reward = 134,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish cultural activity")]
        SemillasCulturales = 135,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish Intro Vocab")]
        PalabrasYSorpresas = 136,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description(" Spanish Vocab assessment advanced")]
        PruebaDePalabras = 137,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("AlphabetSearch - Alphabet intro activity")]
        AlphabetSearch = 138,
        /// <summary>
        /// Value 139 is followed by LluviaDePalabras = 141; 140 has no member.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("LetrasYColores")]
        LetrasYColores = 139,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Lluvia de palabras")]
        LluviaDePalabras = 141,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Students tell the sequence of story events")]
        StoryRetelling = 142,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Syllable counting")]
        CuentaSílabas = 143,
        /// <summary>
        /// The name carries two accented letters, and Enum.Parse has to receive both exactly; the
        /// label text here repeats the name with spaces, so it is not a valid input for parsing.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Evaluación Opción Múltiple")]
        EvaluaciónOpciónMúltiple = 144,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Velosílabas - syllable automaticity")]
        Velosílabas = 145,
        /// <summary>
        /// Value 146 is followed by SílabasYAplausos = 148, with 147 unused. It shares its label
        /// text with LasLetrasYSusSonidos = 116.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish version of LetterShapesAndSounds")]
        LasLetrasYSusSonidosII = 146,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Syllable Counting Intro")]
        SílabasYAplausos = 148,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Educational Notes")]
        NotitasEducativas = 149,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Tests comprehension of Read Alongs (Listen to a story)")]
        ReadAlongComprehension = 150,
        /// <summary>
        /// Carries the same Description text as BlendWordParts = 6, another case where the label
        /// cannot pick out a single member.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Objective: Student will put initial phonemes and onset rimes together to form words.")]
        MonsterBlend = 151,
        /// <summary>
        /// AlphabetAction = 152, AlphabetBlackout = 153 and AlphabetQuiz = 154 are consecutive,
        /// while AlphabetSearch = 138 lies outside that run, so a range test on 152 to 154 would
        /// not include all the alphabet-named members.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Alphabet for grades 3 and up")]
        AlphabetAction = 152,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Older ABCs Practice")]
        AlphabetBlackout = 153,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Older ABCs Assessment")]
        AlphabetQuiz = 154,
        /// <summary>
        /// DailyConversation = 12 and DailyConversation2 = 155 have unrelated values; the suffix in
        /// the name does not correspond to any numeric relation.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Objective: Students will encounter learneds / phrases in a new context and practice saying the words / phrases.")]
        DailyConversation2 = 155,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Context clues - use context clues to understand text.")]
        ContextClues = 156,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Word Maze: Word Identification 2")]
        WordMaze = 157,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Editable PDF's Worksheets")]
        ResponseToText = 159,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("UnityReviewMenu")]
        UnityReviewMenu = 160,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Vowel Explorer")]
        VowelExplorer = 161,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Use context to determine the missing word")]
        ClozePassage = 162,
        /// <summary>
        /// The Component members use 163 to 166, 183, 190 and 194, so no single value range covers
        /// them; code that groups them must list the values or test the name prefix.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Progress Timer component")]
        ComponentProgressTimer = 163,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Resizable Box component")]
        ComponentResizableBox = 164,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish Reward Screen Component")]
        ComponentSpanishRewardScreen = 165,
        /// <summary>
        /// Value 166 is followed by VowelDrop = 170; 167, 168 and 169 have no members.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Test area for component test scripts")]
        ComponentTester = 166,
        /// <summary>
        /// Value 170 resumes the numbering after the three unused values 167 to 169.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("An activity to help students learn vowels by clicking images as they fall.")]
        VowelDrop = 170,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Presenting Vowels")]
        PresentingVowels = 171,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Comprehending the book")]
        ComprendiendoLaLectura = 172,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Supporting Points with Reason")]
        PointsAndReasons = 173,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Counting syllables in words")]
        SyllableCount = 174,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Light It Up Supporting Points Suite")]
        LightItUp = 175,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Listen And Find")]
        ListenAndFind = 176,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish Unity Review Menu")]
        SpanishUnityReviewMenu = 177,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Syllable Drop")]
        SyllableDrop = 178,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Intro video that teaches how to split words into syllables")]
        SyllableFun = 179,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Building contractions")]
        ContractionCreation = 180,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Identify Main Point & Reasons in a Claim")]
        ProveThePoint = 181,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("An activity for international students to learn vocabulary.")]
        VocabDrop = 182,
        /// <summary>
        /// Value 183 is followed by SyllableStory = 185, with 184 unused.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Component for a table/grid where the row label is the question and the column labels are answers and checking the middle cells selects your answer throughout the table")]
        ComponentSelectableTable = 183,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Students will be able to decode multisyllabic words in context and independent of context by applying common letter-sound correspondences including? single letters, consonant blends, consonant digraphs, and vowel digraphs and diphthongs.")]
        SyllableStory = 185,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Activity where students learn, type, and pick words out of a sentence")]
        BrilliantBugs = 186,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish syllable blending activity")]
        CombinacionDeSilabasIntroduccion = 187,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("A Spanish Congregation Activity")]
        AConjugarPractica = 188,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish Syllable Blending Assessment")]
        CombinacionDeSilabasPractica = 189,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Component for Text boxes that can be dragged to a correct order")]
        ComponentDragToOrder = 190,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Contractions Introduction")]
        ContractionAction = 191,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Teaches students how to identify compound words")]
        CompoundWorld = 192,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Phoneme Activity")]
        CombinacionDeSonidosPractica = 193,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("MultipleChoice component")]
        ComponentMultipleChoice = 194,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Introduction to combining phonemes")]
        CombinacionDeSonidosIntroduccion = 195,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Fiction/Non-Fiction Assessment")]
        FantasiaYRealidadPractica = 196,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Fiction and Nonfiction Practice - Dragging Labels to Fiction and Nonfiction carts")]
        FantasiaYRelidadAssessment = 197,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Mapping Stories")]
        MapaParaCuentos = 198,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Student Engagement 3D")]
        Mercury = 199,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("A video that introduces compound words")]
        CompoundBreakDown = 200,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Learn the definition of evidence and how to gather evidence to support your claim")]
        Evidence = 201,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Story Map practice")]
        MapaDelCuentoPractica = 202,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Practice Dividing Multisyllabic Words")]
        SyllableSplit = 203,
        /// <summary>
        /// Value 204 is followed by the unbroken run 205 to 219.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("ActivityFrameworkTester - Activity used to sanity check framework functionality")]
        ActivityFrameworkTester = 204,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("[Blank]")]
        ActivityMenu = 205,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("[Blank]")]
        AutomationClientMenu = 206,
        /// <summary>
        /// The Books members take 207 to 215 with no gap and no other member in between, so at
        /// present a range test on those two bounds matches exactly the nine Books members; a
        /// member inserted at 216 or renumbered in the run would change that.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for the FindAWord Mode of Decodable Books.")]
        BooksFindAWord = 207,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for the front pages of Decodable Books.")]
        BooksFrontPage = 208,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for the all modes of Decodable Books.")]
        BooksGlobal = 209,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("All glossary media for books.")]
        BooksGlossary = 210,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for the ListenToAStory Mode of Decodable Books.")]
        BooksListenToAStory = 211,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for listening to the passages in Decodable Books")]
        BooksPassageAudio = 212,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for printouts in Decodable Books")]
        BooksPrintouts = 213,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for the ReadOnYourOwn Mode of Decodable Books.")]
        BooksReadOnYourOwn = 214,
        /// <summary>
        /// Value 215 closes the Books run; FrasesDeLugarIntroduccion = 216 follows.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Media needed for the Record Mode of Decodable Books.")]
        BooksRecord = 215,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Prepositional phrase introduction activity")]
        FrasesDeLugarIntroduccion = 216,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Students spend tokens on rewards")]
        ImagineRewards = 217,
        /// <summary>
        /// Value 218 is a plain code like the others; the enum itself does not mark it as a
        /// starting point or give it any order of use.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Handles an initial login and caching of media")]
        Initial = 218,
        /// <summary>
        /// Value 219 is followed by MultiDecoder = 221; 220 has no member.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Intro To Fables And Folktales")]
        IntroToFablesAndFolktales = 219,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Assessment")]
        MultiDecoder = 221,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Mimic standardized tests")]
        ReadingAce = 222,
        /// <summary>
        /// The label text differs entirely from the member name, so text from ToString and text
        /// from the attribute cannot be used interchangeably for value 223.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("ImagineIT")]
        SpeechRecognition = 223,
        /// <summary>
        /// Enum.Parse is case-sensitive by default, so "SpellBall2" or "spellball2" fail unless
        /// ignoreCase is passed; the name must be matched as declared.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spelling Practice New Datasets")]
        Spellball2 = 224,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("[Blank]")]
        SpellMaze = 225,
        /// <summary>
        /// TestEmpty through TestStateManager take 226 to 229 in a row, apart from the low-range
        /// test members at 60 to 63.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("[Blank]")]
        TestEmpty = 226,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Used for sequence automation")]
        TestSequence = 227,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Automation Test")]
        TestSequenceCloud = 228,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("[Blank]")]
        TestStateManager = 229,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("A short tutorial for our scroll pane and multiple correct answer components")]
        TutorialScrollAndMultipleCorrect = 230,
        /// <summary>
        /// Value 231 is only a code; the enum carries nothing that limits where it can be used, so
        /// any such limit rests on code that reads the value.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("A testing utility to remove all downloadable media")]
        UtilityNukeMedia = 231,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("AP Articles: Vocabulary B")]
        VocabDash = 232,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("XYZ")]
        Xyz = 233,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Prepositional phrase practice activity")]
        FrasesDeLugarPractica = 234,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Prepositional phrase assessment activity")]
        FrasesDeLugarPrueba = 235,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Introduction to Cognates")]
        CognadosIntroduccion = 236,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish cognates practice")]
        CognadosPractica = 237,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Evidence Needed")]
        EvidenceNeeded = 238,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Teaches about different kinds of evidence: facts, quotes from experts, and statistics.")]
        TypesOfEvidence = 239,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("A simple tutorial designed to teach users how to work with the SelectableTable component")]
        TutorialSelectableTable = 240,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Editing")]
        ExcellentEditor = 241,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Intro video for Fiction/Nonfiction")]
        FiccionYNoFiccionIntroduccion = 242,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("AP Articles: Reading the text")]
        Newsbreak = 243,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish Vocrab Island")]
        VocabularioDeLecturaIntroduccion = 244,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Spanish Equivalent of Vocab Dash")]
        VocabularioDeLecturaPractica = 245,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Instructional activity")]
        VocrabIsland = 246,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Single syllable practice")]
        SilabasPractica = 247,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Multiple syllable practice")]
        SilabasPracticaAvanzada = 248,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Rhyming Intro")]
        RimasIntroduccion = 249,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Multiple Choice Rhyming Practice")]
        RimasPractica = 250,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Syllable Commercials")]
        SilabasIntroduccion = 251,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Solve It")]
        SolveIt = 252,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("What's the Problem")]
        WhatsTheProblem = 253,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("AP Articles: Comprehension")]
        NewsbreakComprehension = 254,
        /// <summary>
        /// Value 255 is the largest number a byte holds. Activity's underlying type is short, so
        /// the values above it are fine here.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Determines each student's Lexile score")]
        LexileTests = 255,
        /// <summary>
        /// Code that narrows an Activity to byte in an unchecked context would wrap values above
        /// 255: this member's 256 becomes 0 and FigurativelySpeaking's 261 becomes 5, which is
        /// DecodableBooks' 14 neither but an unrelated low value.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Vowel sounds practice")]
        VocalesPractica = 256,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Video introducing the concepts of points and reasons, and explaining how reasons support a point.")]
        IntroductionToPointsAndReasons = 257,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Identify key words and main ideas in recordings")]
        ListeningWithAPurpose = 258,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Listening Comprehension")]
        TuneIn = 259,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Identifying figurative language in context")]
        FigurativeFinds = 260,
        /// <summary>
        /// Highest value in the enum, and the last element of Enum.GetValues. Converting a
        /// non-constant int to Activity in an unchecked context keeps only the low 16 bits, so
        /// 65797 becomes 261 and maps to this member; in a checked context the same conversion
        /// throws OverflowException.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        [Description("Instructional activity")]
        FigurativelySpeaking = 261,
    }

    /// <summary>
    /// Engine has value 0, so it is also default(ComputerType): a field never assigned reads as
    /// Engine, and the enum has no separate unset state.
    /// </summary>
    public enum ComputerType : byte
    {
        /// <summary>
        /// Because Engine is the zero value, a zeroed byte read back as ComputerType always names
        /// Engine; only 1 names Client, and every other byte is unnamed.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        Engine = 0x00,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        Client = 0x01
    }

    /// <summary>
    /// No member uses 0, so default(ActivitySkippedType) is unnamed and Enum.IsDefined rejects it.
    /// The values 1 to 5 are sequential codes, not bit flags: Skipped | ShiftSkipped gives 3, which
    /// is SimulatedSkipped, so combining members with | produces a different member.
    /// </summary>
    public enum ActivitySkippedType : byte
    {
        /// <summary>
        /// Value 1 is the lowest named code; a zero byte cast to this type is not Skipped.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        Skipped = 0x01,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        ShiftSkipped = 0x02,
        /// <summary>
        /// The simulated codes sit two above their plain counterparts here, SimulatedSkipped = 3
        /// for Skipped = 1 and SimulatedShiftSkipped = 4 for ShiftSkipped = 2, but the enum defines
        /// no operation that relies on that offset.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        SimulatedSkipped = 0x03,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        SimulatedShiftSkipped = 0x04,
        /// <summary>
        /// SimulatedNormal = 5 has no plain counterpart member in this enum, so there is no value
        /// that SimulatedNormal minus two would name; 3 is SimulatedSkipped.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Cloud DB Value")]
        SimulatedNormal = 0x05,
    }

    /// <summary>
    /// The values are laid out as bits even though the enum has no FlagsAttribute. Combined values
    /// other than All are therefore unnamed: Level1 | Spanish is 5, ToString returns "5" and
    /// Enum.IsDefined returns false, while HasFlag and bitwise tests still work on them.
    /// </summary>
    public enum ContentLevel : byte
    {
        /// <summary>
        /// None is 0 and so the default value. x.HasFlag(ContentLevel.None) returns true for every
        /// x, so checking for None has to compare with == rather than HasFlag.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        None = 0x0,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        Level1 = 0x1,
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        Level2 = 0x2,
        /// <summary>
        /// All is Level1 | Level2, which is 3. It does not include Spanish = 4, so
        /// All.HasFlag(Spanish) is false and All &amp; Spanish is None.
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        All = Level1 | Level2,
        /// <summary>
        /// Spanish uses its own bit, 4, so it can be combined with either level; Level2 | Spanish
        /// is 6, an unnamed value whose ToString is "6".
        /// </summary>
        [SuppressMessage("CSharpWarnings::CS1591", "CS1591:MissingXmlComment", Justification = "Minor code - removed XML Documentation")]
        Spanish = 0x4
    }

    /// <summary>
    /// No member uses 0, so default(BranchOutcome) is unnamed and Enum.IsDefined rejects it. Passed
    /// and Failed use separate bits, but the enum defines no combined member, so Passed | Failed is
    /// the unnamed value 3.
    /// </summary>
    public enum BranchOutcome : byte
    {
        /// <summary>
        /// Value 1 names a passed branch; nothing in the enum orders it against Failed beyond their
        /// numbers.
        /// </summary>
        Passed = 0x1,
        /// <summary>
        /// Value 2 names a failed branch; any byte other than 1 or 2 cast to this type has no name.
        /// </summary>
        Failed = 0x2
    }
}
