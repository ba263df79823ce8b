/*
 * Declares the shared enumerations in the Imagine.Data.Runtime namespace for students, groups,
 * grades, lessons, lesson states, tests and products. The file has no methods or state; each type
 * only maps names to fixed numbers. Every member has an explicit value, so the numbers stay the
 * same when lines are reordered. All types use byte except LessonNode, which is int, and Product,
 * which is short. A byte enum cannot hold a member above 255, so a larger number there fails to
 * compile.
 */
namespace Imagine.Data.Runtime
{
	/// <summary>
	/// None is 0, so default(EvaluationAction) and any zero-initialized field read as None without
	/// being set.
	/// </summary>
	public enum EvaluationAction : byte
	{
		None = 0,
		Evaluate = 1,
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Values start at 1 and no member is 0, so default(FirstLanguage) is an unnamed value.
	/// Enum.IsDefined returns false for it and ToString prints "0". English is 5, so it is not the
	/// fallback for an unset field.
	/// </summary>
	public enum FirstLanguage : byte
	{
		Japanese = 1,
		Spanish = 2,
		Mandarin = 3,
		Korean = 4,
		English = 5,
		PortugueseBrazil = 6,
		French = 7,
		HaitianCreole = 8,
		Arabic = 9,
		Marshallese = 10,
		Vietnamese = 11,
		Russian = 12,
		Tagalog = 13,
		Cantonese = 14,
		Hmong = 15,
		Somali = 16
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Male is 0, so a field that is never assigned reads as Male, not NotSpecified (2). Code that
	/// needs "unknown" as the starting value must assign NotSpecified explicitly.
	/// </summary>
	public enum Gender : byte
	{
		Male = 0,
		Female = 1,
		NotSpecified = 2
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Normal is 0 and so is the default. Spanish here is 2, as is Product.Spanish, but they are
	/// separate types and need an explicit cast to convert.
	/// </summary>
	public enum GroupType : byte
	{
		Normal = 0,
		PlayHome = 1,
		Spanish = 2
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// PreK is 0 and Kindergarten is 1, so First through Twelfth hold their grade number plus one.
	/// For example, Third is 4 and Twelfth is 13, and grade n from 1 to 12 converts as
	/// (GradeLevel)(n + 1). Other is 14, above Twelfth, so a range test such as level &gt;= Ninth
	/// also matches Other.
	/// </summary>
	public enum GradeLevel : byte
	{
		PreK = 0,
		Kindergarten = 1,
		First = 2,
		Second = 3,
		Third = 4,
		Fourth = 5,
		Fifth = 6,
		Sixth = 7,
		Seventh = 8,
		Eighth = 9,
		Ninth = 10,
		Tenth = 11,
		Eleventh = 12,
		Twelfth = 13,
		Other = 14
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Main is 0, so a branch that is never set reads as Main.
	/// </summary>
	public enum LessonBranch : byte
	{
		Main = 0,
		R1 = 1,
		R2 = 2,
		Reos = 3
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// No underlying type is declared, so this enum is int, unlike the byte enums around it. Values
	/// run from 1 to 24134 in separate blocks with large gaps, for example 361 jumps to 5707.
	/// Casting an arbitrary int, such as 400, gives an unnamed value that Enum.IsDefined rejects.
	/// </summary>
	public enum LessonNode
	{
		/// <summary>
		/// Every member has an explicit number. A new member written without one takes the previous
		/// value plus one. One inserted right after Tutorial would become 2 and share that value
		/// with PreKPlayPractice, which C# accepts without a warning.
		/// </summary>
		Tutorial = 1,
		PreKPlayPractice = 2,
		KindergartenPlayPractice = 3,
		PlayAndPractice = 4,
		CapitalAM = 5,
		CapitalDSTP = 6,
		CapitalBONH = 7,
		CapitalCFVI = 8,
		CapitalURG = 9,
		CapitalKE = 10,
		CapitalLJY = 11,
		CapitalWZQX = 12,
		LowercaseAm = 13,
		LowercaseDstp = 14,
		LowercaseBonh = 15,
		LowercaseCfvi = 16,
		LowercaseUrg = 17,
		LowercaseKe = 18,
		LowercaseLjy = 19,
		LowercaseWzqx = 20,
		KeepCounting = 21,
		YouReDancing = 22,
		WhatDoYouMean = 23,
		MakeItPlural = 24,
		BeVerbs = 25,
		ItsMine = 26,
		ReviewKeepCounting = 27,
		ReviewYouReDancing = 28,
		ReviewWhatDoYouMean = 29,
		ReviewMakeItPlural = 30,
		ReviewBeVerbs = 31,
		ReviewItsMine = 32,
		Phoneme211 = 33,
		Phoneme212 = 34,
		Phoneme213 = 35,
		Phoneme214 = 36,
		Phoneme215 = 37,
		Noun201 = 38,
		AdjVerb201 = 39,
		Prep201 = 40,
		Noun202 = 41,
		AdjVerb202 = 42,
		Prep202 = 43,
		Noun203 = 44,
		AdjVerb203 = 45,
		Prep203 = 46,
		AdjVerb204 = 47,
		Prep204 = 48,
		Noun205 = 49,
		AdjVerb205 = 50,
		Prep205 = 51,
		Noun206 = 52,
		AdjVerb206 = 53,
		Prep206 = 54,
		Noun207 = 55,
		AdjVerb207 = 56,
		Prep207 = 57,
		AdjVerb208 = 58,
		Prep208 = 59,
		Noun209 = 60,
		AdjVerb209 = 61,
		Prep209 = 62,
		Noun210 = 63,
		AdjVerb210 = 64,
		Prep210 = 65,
		Noun211 = 66,
		AdjVerb211 = 67,
		Prep211 = 68,
		AdjVerb212 = 69,
		Prep212 = 70,
		Noun213 = 71,
		AdjVerb213 = 72,
		Noun214 = 73,
		AdjVerb214 = 74,
		Noun215 = 75,
		AdjVerb215 = 76,
		AdjVerb216 = 77,
		Noun217 = 78,
		AdjVerb217 = 79,
		Noun218 = 80,
		AdjVerb218 = 81,
		Noun219 = 82,
		AdjVerb219 = 83,
		AdjVerb220 = 84,
		Noun221 = 85,
		AdjVerb221 = 86,
		Noun222 = 87,
		AdjVerb222 = 88,
		Noun223 = 89,
		AdjVerb223 = 90,
		AdjVerb224 = 91,
		Noun225 = 92,
		AdjVerb225 = 93,
		Noun226 = 94,
		AdjVerb226 = 95,
		Noun227 = 96,
		AdjVerb227 = 97,
		AdjVerb228 = 98,
		Noun229 = 99,
		AdjVerb229 = 100,
		Noun230 = 101,
		AdjVerb230 = 102,
		Noun231 = 103,
		AdjVerb231 = 104,
		AdjVerb232 = 105,
		Noun233 = 106,
		AdjVerb233 = 107,
		AdjVerb234 = 108,
		Adv235 = 109,
		Adv236 = 110,
		Adv237 = 111,
		Adv238 = 112,
		Adv239 = 113,
		Adv240 = 114,
		Adv241 = 115,
		Adv242 = 116,
		Adv243 = 117,
		Adv244 = 118,
		Adv245 = 119,
		Adv246 = 120,
		Adv247 = 121,
		Adv248 = 122,
		Adv249 = 123,
		Adv250 = 124,
		Adv251 = 125,
		Adv252 = 126,
		Adv253 = 127,
		Adv254 = 128,
		Adv255 = 129,
		Adv256 = 130,
		Adv257 = 131,
		Adv258 = 132,
		Adv259 = 133,
		Lesson201WhereAmI = 134,
		Lesson202SamAndDad = 135,
		Lesson203DoNotTap = 136,
		Lesson204StopBobStop = 137,
		Lesson205TooHot = 138,
		Lesson206RVWhatIsThat = 139,
		Lesson207PamsHat = 140,
		Lesson208TheBand = 141,
		Lesson209TheMap = 142,
		Lesson210TheNewRug = 143,
		Lesson211CanYouCome = 144,
		Lesson212RVLetsCamp = 145,
		Lesson213FrogsEggs = 146,
		Lesson214BobAndTheBug = 147,
		Lesson215SamIsTheBest = 148,
		Lesson216TheFrog = 149,
		Lesson217WaxQuiz = 150,
		Lesson218RVThePrize = 151,
		Lesson219LetsPlayTag = 152,
		Lesson220StopThat = 153,
		Lesson221Crash = 154,
		Lesson222WhataBike = 155,
		/// <summary>
		/// The Story members take consecutive values 246 to 271 in declaration order.
		/// </summary>
		Lesson223Vote = 156,
		Lesson224RVIHateThisBike = 157,
		Lesson225NotMice = 158,
		Lesson226ThePlaneRace = 159,
		Lesson227OhThePain = 160,
		Lesson228GoodLuck = 161,
		Lesson229TheOldDog = 162,
		Lesson230RVStuck = 163,
		Lesson231Bees = 164,
		Lesson232WhereAreTheKeys = 165,
		Lesson233TheTrunkOfMoney = 166,
		Lesson234TheToyRobot = 167,
		Lesson235WhoDidIt = 168,
		Lesson236RVTheCoolBall = 169,
		Lesson237TheClown = 170,
		Lesson238TheScarecrow = 171,
		Lesson239AWalkInTheDark = 172,
		/// <summary>
		/// Values follow declaration order, not the numbers inside the names. Story20AprilFools is
		/// 263, ahead of Story19FightingKites at 264 and Story18IsItAlive at 265. Sorting these by
		/// value and sorting them by name give different orders.
		/// </summary>
		Lesson240LookAtThatGirlGo = 173,
		Lesson241TheCarWreck = 174,
		Lesson242RVLetsDraw = 175,
		Lesson243IWantToRest = 176,
		Lesson244Run = 177,
		Lesson245FirstPlace = 178,
		Lesson246Faster = 179,
		Lesson247SickAndBored = 180,
		Lesson248RVAction = 181,
		TwoAPSS = 182,
		TwoWOCS = 183,
		TwoHASS = 184,
		TwoPS = 185,
		TwoIDUS = 186,
		TwoDFMIS = 187,
		TwoMS = 188,
		TwoSASS = 189,
		TwoCUS = 190,
		TwoMMS = 191,
		TwoFROIS = 192,
		TwoLS = 193,
		TwoWISS = 194,
		TwoSINS = 195,
		TwoRES = 196,
		TwoSPS = 197,
		TwoHASA = 198,
		TwoPA = 199,
		TwoDEMS = 200,
		TwoTDS = 201,
		TwoAPSA = 202,
		TwoWOCA = 203,
		TwoTRBS = 204,
		TwoPTS = 205,
		TwoMA = 206,
		TwoSASA = 207,
		TwoTCDS = 208,
		TwoBBIS = 209,
		TwoDCLTLS = 210,
		TwoSATAWS = 211,
		TwoBSS = 212,
		TwoIS = 213,
		TwoYOSAS = 214,
		TwoSTKS = 215,
		TwoFROIA = 216,
		TwoLA = 217,
		TwoIIAMS = 218,
		TwoPRS = 219,
		TwoTEMS = 220,
		TwoCATS = 221,
		TwoCUA = 222,
		TwoMMA = 223,
		TwoDEMA = 224,
		TwoTDA = 225,
		TwoTCDA = 226,
		TwoBBIA = 227,
		TwoBSA = 228,
		TwoIA = 229,
		TwoREA = 230,
		TwoSPA = 231,
		TwoWISA = 232,
		TwoSINA = 233,
		TwoIIAMA = 234,
		TwoPRA = 235,
		TwoTRBA = 236,
		TwoPTA = 237,
		TwoIDUA = 238,
		TwoDFMIA = 239,
		TwoDCLTLA = 240,
		TwoSATAWA = 241,
		TwoYOSAA = 242,
		TwoSTKA = 243,
		TwoTEMA = 244,
		TwoCATA = 245,
		Story1Moving = 246,
		Story2BabySue = 247,
		Story3GrandmasHouse = 248,
		Story4Mosquito = 249,
		Story5CanYou = 250,
		Story6Fruit = 251,
		Story7ZooDay = 252,
		Story8WhatDoILike = 253,
		Story9NewBaby = 254,
		Story10WhatIf = 255,
		Story11Dragon = 256,
		Story12Maggie = 257,
		Story13Tiny = 258,
		Story14Monster = 259,
		Story15MakeBook = 260,
		Story16FireEscape = 261,
		Story17StopTheFire = 262,
		Story20AprilFools = 263,
		Story19FightingKites = 264,
		Story18IsItAlive = 265,
		Story21TheSunflowerCycle = 266,
		Story22YASOHearing = 267,
		Story23YASOTouch = 268,
		Story24YASOSmell = 269,
		Story25YASOSight = 270,
		Story26YASOTaste = 271,
		/// <summary>
		/// Lesson1Rhyming1 (272) and Lesson1HelloGoodbye (287) share the Lesson1 prefix but are
		/// distinct members. Only the full name selects a value, so matching on the prefix alone is
		/// ambiguous.
		/// </summary>
		Lesson1Rhyming1 = 272,
		Lesson2Rhyming2 = 273,
		Lesson3Rhyming3 = 274,
		Lesson4Rhyming4 = 275,
		Lesson5Rhyming5 = 276,
		Lesson6Sounds1 = 277,
		Lesson7Sounds2 = 278,
		Lesson8Sounds3 = 279,
		Lesson9Sounds4 = 280,
		Lesson10Sounds5 = 281,
		Lesson11Blend1 = 282,
		Lesson12Blend2 = 283,
		Lesson13Blend3 = 284,
		Lesson14Blend4 = 285,
		Lesson15Blend5 = 286,
		Lesson1HelloGoodbye = 287,
		Lesson2ComeHere = 288,
		Lesson3WhatIsThis = 289,
		Lesson4PleaseThankYouYouReWelcome = 290,
		Lesson5WhatIsYourName = 291,
		Lesson6WhereIsItHereItIs = 292,
		Lesson7ILikeItIDontLikeIt = 293,
		Lesson8IDontUnderstand = 294,
		Lesson9ItsYourTurn = 295,
		Lesson10ExcuseMeImSorry = 296,
		Lesson11WhatDoYouWantToDo = 297,
		Lesson12HowsTheWeather = 298,
		Lesson13WhereAreYouGoing = 299,
		Lesson14HowAreYou = 300,
		Lesson15WhatHappensNext = 301,
		Song1IfYouReHappy = 302,
		Song2Fuzzy = 303,
		Song3RowYourBoat = 304,
		Song4GoodMorning = 305,
		Song5DaysOfTheWeek = 306,
		Song6Colors = 307,
		Song7Buckle = 308,
		Song8Hickory = 309,
		Song9ThisIsTheWay = 310,
		Song10Turtle = 311,
		NounLesson1Animals1 = 312,
		NounLesson2Food1 = 313,
		NounLesson3People1 = 314,
		NounLesson4House1 = 315,
		NounLesson5Clothing1 = 316,
		NounLesson6Body1 = 317,
		NounLesson7ThingsGo1 = 318,
		NounLesson8Classroom1 = 319,
		NounLesson9Playground1 = 320,
		NounLesson10WildAnimals1 = 321,
		NounLesson11Animals2 = 322,
		NounLesson12Food2 = 323,
		NounLesson13People2 = 324,
		NounLesson14House2 = 325,
		NounLesson15Clothing2 = 326,
		NounLesson16Body2 = 327,
		NounLesson17ThingsGo2 = 328,
		NounLesson18Classroom2 = 329,
		NounLesson19Playground2 = 330,
		NounLesson20WildAnimals2 = 331,
		AdjVerbLesson1Animals1 = 332,
		AdjVerbLesson2Food1 = 333,
		AdjVerbLesson3People1 = 334,
		AdjVerbLesson4House1 = 335,
		AdjVerbLesson5Clothing1 = 336,
		AdjVerbLesson6Body1 = 337,
		AdjVerbLesson7ThingsGo1 = 338,
		AdjVerbLesson8Classroom1 = 339,
		AdjVerbLesson9Playground1 = 340,
		AdjVerbLesson10WildAnimals1 = 341,
		AdjVerbLesson11Animals2 = 342,
		AdjVerbLesson12Food2 = 343,
		AdjVerbLesson13People2 = 344,
		AdjVerbLesson14House2 = 345,
		AdjVerbLesson15Clothing2 = 346,
		AdjVerbLesson16Body2 = 347,
		AdjVerbLesson17ThingsGo2 = 348,
		AdjVerbLesson18Classroom2 = 349,
		AdjVerbLesson19Playground2 = 350,
		AdjVerbLesson20WildAnimals2 = 351,
		NounLesson21Land = 352,
		AdjVerbLesson21Land = 353,
		NounLesson22Weather = 354,
		AdjVerbLesson22Weather = 355,
		NounLesson23Places = 356,
		AdjVerbLesson23Places = 357,
		NounLesson24Body3 = 358,
		AdjVerbLesson24Body3 = 359,
		NounLesson25Books = 360,
		AdjVerbLesson25Books = 361,
		/// <summary>
		/// This run starts far above the previous block, which ends at 361. Lesson16Congratulations
		/// (5713) sits here, away from the other Lesson16 names at 8222.
		/// </summary>
		TwoVFTTA = 5707,
		TwoTMTA = 5708,
		TwoSSCA = 5709,
		TwoMOGA = 5710,
		TwoDSYSA = 5711,
		TwoCOTSA = 5712,
		Lesson16Congratulations = 5713,
		/// <summary>
		/// Nouns through SingularAndPlural occupy 7840 to 7844. The next run starts at 7917, so the
		/// values between them are unnamed.
		/// </summary>
		Nouns = 7840,
		Verbs = 7841,
		QuestionWords = 7842,
		Prepositions = 7843,
		SingularAndPlural = 7844,
		TwoWBA = 7917,
		TwoHASRACA = 7918,
		TwoMLOMA = 7919,
		TwoTTOTRA = 7920,
		TwoSYATSSA = 7921,
		TwoLPBPA = 7922,
		/// <summary>
		/// From PlacementTest at 8151 the values run without gaps through Lesson20Segmentation5 at
		/// 8226.
		/// </summary>
		PlacementTest = 8151,
		Grade1PlayPractice = 8152,
		Grade2PlayPractice = 8153,
		Grade3PlayPractice = 8154,
		Grade4PlayPractice = 8155,
		Grade5PlayPractice = 8156,
		Posttest = 8157,
		Grade1Literal = 8158,
		Grade1Inferential = 8159,
		Grade1StoryMap = 8160,
		Grade1InfoTextInd1 = 8161,
		Grade1MainIdea = 8162,
		Grade1InfoTextInd2 = 8163,
		Grade2Literal = 8164,
		Grade2Inferential = 8165,
		Grade2MainIdea = 8166,
		Grade2InfoTextInd1 = 8167,
		Grade2StoryMap = 8168,
		Grade2CCFictionInd1 = 8169,
		Grade2CCFictionInd2 = 8170,
		Grade2InfoTextInd2 = 8171,
		Grade2CCNonFInd1 = 8172,
		Grade2CCNonFInd2 = 8173,
		Grade3MainIdea = 8174,
		Grade3InfoTextInd1 = 8175,
		Grade3InfoTextInd2 = 8176,
		Grade3StoryMap = 8177,
		Grade3CCFictionInd1 = 8178,
		Grade3CCFictionInd2 = 8179,
		Grade3CCNonFInd1 = 8180,
		Grade3CCNonFInd2 = 8181,
		Grade4MainIdea = 8182,
		Grade4InfoTextInd1 = 8183,
		Grade4InfoTextInd2 = 8184,
		Grade4StoryMap = 8185,
		Grade4CCFictionInd1 = 8186,
		Grade4CCFictionInd2 = 8187,
		Grade4CCNonFInd1 = 8188,
		Grade4CCNonFInd2 = 8189,
		Grade5MainIdea = 8190,
		Grade5InfoTextInd1 = 8191,
		Grade5InfoTextInd2 = 8192,
		Grade5StoryMap = 8193,
		Grade5CCFictionInd1 = 8194,
		Grade5CCFictionInd2 = 8195,
		Grade5CCNonFInd1 = 8196,
		Grade5CCNonFInd2 = 8197,
		Grade6MainIdea = 8198,
		Grade6InfoTextInd1 = 8199,
		Grade6InfoTextInd2 = 8200,
		Grade6StoryMap = 8201,
		Grade6CCFictionInd1 = 8202,
		Grade6CCFictionInd2 = 8203,
		Grade6CCNonFInd1 = 8204,
		Grade6CCNonFInd2 = 8205,
		GradeLevelPlacement = 8206,
		ProperNouns = 8207,
		Adjectives = 8208,
		PersonalPronouns = 8209,
		Sentences = 8210,
		Subject = 8211,
		SimplePresent1 = 8212,
		SimplePresent2 = 8213,
		ToBeVerb1 = 8214,
		ToBeVerb2 = 8215,
		ToBeVerb3 = 8216,
		Lesson1ELNouns = 8217,
		Lesson2ELNounsVerbs = 8218,
		Lesson3ELNounsVerbsAdjectives = 8219,
		Lesson4ELPassagePractice = 8220,
		OnDemandTest = 8221,
		Lesson16Segmentation1 = 8222,
		Lesson17Segmentation2 = 8223,
		Lesson18Segmentation3 = 8224,
		Lesson19Segmentation4 = 8225,
		Lesson20Segmentation5 = 8226,
		/// <summary>
		/// Member names are case-sensitive, so O (11943) and o (11944) are separate members with
		/// adjacent values. Through y at 11986, each pair declares the upper-case form first, one
		/// below the lower-case form. A case-insensitive Enum.Parse has two matching members for
		/// such a pair, so parse these names with case preserved.
		/// </summary>
		O = 11943,
		o = 11944,
		A = 11945,
		a = 11946,
		E = 11947,
		e = 11948,
		I = 11949,
		i = 11950,
		U = 11951,
		u = 11952,
		S = 11953,
		s = 11954,
		M = 11955,
		m = 11956,
		L = 11957,
		l = 11958,
		P = 11959,
		p = 11960,
		T = 11961,
		t = 11962,
		N = 11963,
		n = 11964,
		F = 11965,
		f = 11966,
		D = 11967,
		d = 11968,
		R = 11969,
		r = 11970,
		G = 11971,
		g = 11972,
		C = 11973,
		c = 11974,
		B = 11975,
		b = 11976,
		/// <summary>
		/// Ñ and ñ are valid C# identifiers because they are Unicode letters. ToString returns
		/// those characters, so any text that carries member names back and forth must keep
		/// non-ASCII letters intact for Enum.Parse to find them again.
		/// </summary>
		Ñ = 11977,
		ñ = 11978,
		J = 11979,
		j = 11980,
		V = 11981,
		v = 11982,
		Z = 11983,
		z = 11984,
		Y = 11985,
		y = 11986,
		/// <summary>
		/// The Lesson249 to Lesson254 names continue the earlier Lesson201 to Lesson248 series by
		/// name only. Their values start at 15988, not after 181.
		/// </summary>
		Lesson249WhatHappenedToPluto = 15988,
		Lesson250FirstFlight = 15989,
		Lesson251ATugboatRaceOnTheHudson = 15990,
		Lesson252Tornadoes = 15991,
		Lesson253MakingSushi = 15992,
		Lesson254Gold = 15993,
		/// <summary>
		/// A second run of letter names, 16118 to 16128, sits apart from the first run that ends at
		/// 11986. Within it, upper case again sits one below lower case (K 16118, k 16119). x at
		/// 16122 has no upper-case partner, and Ll at 16257 stands alone.
		/// </summary>
		K = 16118,
		k = 16119,
		W = 16120,
		w = 16121,
		x = 16122,
		Ch = 16123,
		Rr = 16124,
		H = 16125,
		h = 16126,
		Q = 16127,
		q = 16128,
		Ll = 16257,
		Vowels = 17321,
		Smlp = 17322,
		Tnfd = 17323,
		Rgcb = 17324,
		Ñjvzy = 17325,
		KWXChrrll = 17326,
		/// <summary>
		/// PluralSVsES1 through QuestionsWithQuestionWords fill 17523 to 17548 without gaps.
		/// </summary>
		PluralSVsES1 = 17523,
		PluralSVsES2 = 17524,
		ArticlesAAndAn = 17525,
		PluralSVsIES = 17526,
		IrregularPlurals1 = 17527,
		IrregularPlurals2 = 17528,
		IrregularPlurals3 = 17529,
		SubjectVerbOrder = 17530,
		SimplePast = 17531,
		IrregularPast1 = 17532,
		IrregularPast2 = 17533,
		IrregularPast3 = 17534,
		IrregularPast4 = 17535,
		Adverbs = 17536,
		PronounsAndNouns = 17537,
		SimplePresentConjugation1 = 17538,
		SimplePresentConjugation2 = 17539,
		FutureWill = 17540,
		ComparativeAdjectives1 = 17541,
		ComparativeAdjectives2 = 17542,
		SuperlativeAdjectives1 = 17543,
		SuperlativeAdjectives2 = 17544,
		QuestionsWithAuxiliaries1 = 17545,
		QuestionsWithAuxiliaries2 = 17546,
		QuestionsWithToBe = 17547,
		QuestionsWithQuestionWords = 17548,
		/// <summary>
		/// TestLesson1 (17806), TestLesson2 (19910), TestLesson3 (21758) and TestLesson25 (21757)
		/// are not in numeric order by their names. TestLesson25 is one below TestLesson3.
		/// </summary>
		TestLesson1 = 17806,
		/// <summary>
		/// The Teach and Assess pairs alternate, each Assess one above its Teach, for example
		/// TeachAF 17820 and AssessAF 17821.
		/// </summary>
		TeachAF = 17820,
		AssessAF = 17821,
		TeachGL = 17822,
		AssessGL = 17823,
		TeachMR = 17824,
		AssessMR = 17825,
		TeachSX = 17826,
		AssessSX = 17827,
		TeachYZ = 17828,
		AssessYZ = 17829,
		RetentionTestSZ = 17830,
		TestLesson2 = 19910,
		CommunicationTestLesson1 = 20224,
		Introductions = 20669,
		DoingThings1 = 20670,
		Pleasantries = 20671,
		DoingThings2 = 20672,
		GettingAcquainted = 20673,
		ColorsAndLikes = 20674,
		GettingDirections = 20675,
		Family = 20676,
		Food = 20677,
		Counting = 20678,
		Time = 20679,
		Eating = 20680,
		DaysOfTheWeek = 20681,
		LocationsAndWeather = 20682,
		BuyingThings = 20683,
		Miscellaneous = 20684,
		HhQq = 21456,
		Syllables1 = 21591,
		Syllables2 = 21592,
		Syllables3 = 21593,
		Syllables4 = 21594,
		Grade1PointsAndReasons = 21623,
		Grade2PointsAndReasons = 21624,
		Grade3PointsAndReasons = 21625,
		Grade4PointsAndReasons = 21626,
		Grade5PointsAndReasons = 21627,
		Contractions = 21697,
		TestLesson25 = 21757,
		TestLesson3 = 21758,
		TestEndOfProductLesson = 21759,
		/// <summary>
		/// TheSea1 through HowToReview are consecutive, 22455 to 22474. Other members of the same
		/// name groups, such as ThingsILike1 at 22580 and ThingsILike3 at 23531, sit in later runs.
		/// </summary>
		TheSea1 = 22455,
		TheSea2 = 22456,
		TheSea3 = 22457,
		TheSea4 = 22458,
		TheSeaReview = 22459,
		ThingsILikeReview = 22460,
		Animals1 = 22461,
		Animals2 = 22462,
		Animals3 = 22463,
		Animals4 = 22464,
		AnimalsReview = 22465,
		MathInMyWorldReview = 22466,
		OurBody1 = 22467,
		OurBody2 = 22468,
		OurBody3 = 22469,
		OurBody4 = 22470,
		OurBodyReview = 22471,
		WeatherReview = 22472,
		FablesAndLegendsReview = 22473,
		HowToReview = 22474,
		SpanishEndOfProduct = 22548,
		ThingsILike1 = 22580,
		ThingsILike2 = 22581,
		MathInMyWorld1 = 22582,
		Weather2 = 22583,
		FablesAndLegends2 = 22584,
		HowTo4 = 22585,
		Grade4Evidence = 22765,
		Grade5Evidence = 22766,
		IceChunksInCapeCod = 22792,
		VolcanoEruptsInChile = 22793,
		CatSoldInaMattress = 22794,
		StudentsInventGeckoGloves = 22795,
		YetiSightingsInBoston = 22796,
		InternationalSpaceStationReceivesSupplies = 22797,
		MenBreakBalloonFlightRecord = 22798,
		ATwinInSpaceForScience = 22799,
		Review1 = 23175,
		Review2 = 23176,
		IcePlaygroundInAlaska = 23195,
		ThreeCenturyOldPretzel = 23196,
		MeteorLightsUpSky = 23197,
		NewIslandInTonga = 23198,
		PresidentHostsFilmFestival = 23199,
		VermontCollegeMissingItsSnake = 23200,
		InjuredMonkeySavedByFriend = 23201,
		MitchellsBasketballJourney = 23202,
		MichiganCoupleVisitsEveryCounty = 23203,
		SurpriseMillionaireDonatedMillions = 23204,
		AmericanAttemptsWorldMarathonChallenge = 23205,
		NissanIsMakingaSelfDrivingCar = 23206,
		PortraitOfMrsCrockettToBeAuctioned = 23207,
		GoldenMusselThreatensAmazon = 23208,
		MonarchButterfliesAreDecliningInNumber = 23209,
		PlanetsSimilarToEarthDiscovered = 23210,
		FlagstaffPlutoExhibit = 23211,
		JupitersMoonHasAnOcean = 23212,
		MinnesotasGiantPaperWad = 23213,
		RecoveringManThanksBloodDonors = 23214,
		BrainSurgeryThroughTheEye = 23215,
		MenSaveaTrappedMoose = 23216,
		ThingsILike3 = 23531,
		ThingsILike4 = 23532,
		Weather3 = 23786,
		Weather4 = 23787,
		/// <summary>
		/// Even within this group the values are not evenly spaced. BeginningOfYear for grades 2
		/// and 3 is 23952, while MiddleOfYear is 23968, so no fixed offset leads from one member to
		/// the next.
		/// </summary>
		LexileGrades23BeginningOfYear = 23952,
		LexileGrades23MiddleOfYear = 23968,
		LexileGrades23EndOfYear = 23969,
		LexileGrades46BeginningOfYear = 23970,
		LexileGrades46MiddleOfYear = 23971,
		LexileGrades46EndOfYear = 23972,
		Grade4Similes = 24131,
		Grade4Metaphors = 24132,
		Grade5SimilesMetaphors1 = 24133,
		Grade5SimilesMetaphors2 = 24134
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Values start at 101, so default(LessonState) and any zeroed field hold 0, which matches none
	/// of Inactive through Satisfied and prints as "0". The four named states take consecutive
	/// values 101 to 104.
	/// </summary>
	public enum LessonState : byte
	{
		Inactive = 101,
		Active = 102,
		Yielded = 103,
		Satisfied = 104
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Values run from 1 to 15 with no zero member, so an unset reason reads as the unnamed value
	/// 0. OnDemandTest here is a byte value of 10 and is unrelated to LessonNode.OnDemandTest,
	/// which is 8221.
	/// </summary>
	public enum LessonStateTransitionReason : byte
	{
		LessonSelection = 1,
		BranchFailed = 2,
		BranchPassedOrNotEvaluated = 3,
		YieldNode = 4,
		RemediationExhausted = 5,
		GradeChanged = 6,
		LanguageChanged = 7,
		SkippingBasedOnGrade = 8,
		SkippingBasedOnIneligibleLanguage = 9,
		OnDemandTest = 10,
		EvaluationNode = 11,
		NewLessonProcessing = 12,
		MarkLessonsNode = 13,
		Bookmarking = 14,
		LexileTest = 15
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Each Description text equals its member's own name. For every member, reading the attribute
	/// through reflection gives the same string as ToString.
	/// </summary>
	public enum LexileTestAdministrationChangeReason : byte
	{
		[System.ComponentModel.Description("InstitutionAssignment")]
		InstitutionAssignment = 1,

		[System.ComponentModel.Description("InstitutionUnassignment")]
		InstitutionUnassignment = 2,

		[System.ComponentModel.Description("StudentAssignment")]
		StudentAssignment = 3,

		[System.ComponentModel.Description("StudentUnassignment")]
		StudentUnassignment = 4,

		[System.ComponentModel.Description("AutomaticAnnualAssignment")]
		AutomaticAnnualAssignment = 5
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// The Description attributes carry readable sentences that can be read through reflection or
	/// TypeDescriptor. The names alone do not spell out the forced-validation meaning.
	/// </summary>
	public enum MDTPredictionResultType : byte
	{
		[System.ComponentModel.Description("Student is predicted to be proficient")]
		Proficient = 1,

		[System.ComponentModel.Description("Student proficiency prediction is uncertain")]
		Uncertain = 2,

		[System.ComponentModel.Description("Student is predicted to be non-proficient")]
		NonProficient = 3,

		/// <summary>
		/// Each ForcedValidation member is exactly 3 above its base prediction: Proficient 1
		/// becomes 4, Uncertain 2 becomes 5, and NonProficient 3 becomes 6. Values 1 to 3 and 4 to
		/// 6 list the outcomes in the same order.
		/// </summary>
		[System.ComponentModel.Description("Student prediction was proficient but was forced down validation branch by prediction validator")]
		ProficientForcedValidation = 4,

		[System.ComponentModel.Description("Student prediction was uncertain but was forced down validation branch by prediction validator")]
		UncertainForcedValidation = 5,

		[System.ComponentModel.Description("Student prediction was non-proficient but was forced down validation branch by prediction validator")]
		NonProficientForcedValidation = 6
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// LeastComplete is 0, so a zero-initialized setting selects it unless LongestSinceTurn (1) is
	/// assigned.
	/// </summary>
	public enum NextStrandChoiceMethod : byte
	{
		LeastComplete = 0,
		LongestSinceTurn = 1
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Custom is 0 and so is the default. Stock, Admin and Trial follow as 1 to 3.
	/// </summary>
	public enum PhotoType : byte
	{
		Custom = 0,
		Stock = 1,
		Admin = 2,
		Trial = 3
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// The values rise None 0, Partial 1, Full 2. A test such as option &gt;= Partial is true for
	/// both Partial and Full, and the default is None.
	/// </summary>
	public enum PrintOption : byte
	{
		None = 0,
		Partial = 1,
		Full = 2
	}
}

namespace Imagine.Data.Runtime
{
	/// <summary>
	/// Stored as short, with values 1 to 4 and no zero member, so default(Product) is unnamed. A
	/// member up to 32767 fits, but anything above that fails to compile.
	/// </summary>
	public enum Product : short
	{
		Ile = 1,
		Spanish = 2,
		Test = 3,
		CommunicationTest = 4
	}
}
