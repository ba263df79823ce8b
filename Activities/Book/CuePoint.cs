/*
 * Turns a cue-point marker string into a cue word (Text) and an occurrence number (Instance).
 * ResolveCuePoint tries the cases in a fixed order: a whole integer, then a braced digit pattern,
 * then a rejection of punctuation-only markers, and finally the general path. On that path
 * GetInstanceNum pulls out the first digit run and CleanUpText strips it, then expands an
 * asterisk-flagged abbreviation through the fixed table in GetCueWordFromAbbreviation. All methods
 * are static and share no state; only the returned object carries the result.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Imagine.Activities.Book
{
	/// <summary>
	/// Plain result holder with two public fields; ResolveCuePoint is the only code shown that
	/// fills it, and each of its return paths sets both fields.
	/// </summary>
	public class CuePoint
	{
		/// <summary>
		/// The marker verbatim for numeric markers, the brace contents for the braced form, or
		/// cleaned text otherwise; empty when an asterisk abbreviation is not in the table.
		/// </summary>
		public string Text;

		/// <summary>
		/// 1 for numeric markers and for braced markers without a valid trailing count; -1 when the
		/// general path finds no usable digits; 0 for a marker such as "dog0".
		/// </summary>
		public int Instance;

		/// <summary>
		/// Accepts whitespace padding, a sign and invariant-culture thousands separators, so "
		/// -1,000 " counts as a number; the value itself is discarded.
		/// </summary>
		private static bool IsNumber(string text)
		{
			int result = default(int);
			// NumberStyles.Integer already includes the leading-white, trailing-white and
			// leading-sign flags, so in effect only AllowThousands is added here.
			NumberStyles style = NumberStyles.Integer | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands;
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			// Text outside the Int32 range or with a decimal point returns false, so a marker like
			// "99999999999" falls through to the later steps instead.
			return int.TryParse(text, style, invariantCulture, out result);
		}

		public static CuePoint ResolveCuePoint(string marker)
		{
			CuePoint cuePoint = new CuePoint();
			// Braced form: "{12}3" gives group 1 "12" and group 2 "3". A null marker makes this
			// call throw before any of the checks below.
			Match match = Regex.Match(marker, "\\{([0-9]+[\\'s]?[^\\']?)\\}([0-9]*)");
			// A marker that parses as a whole integer is kept verbatim as the cue text, always
			// with instance 1.
			if (IsNumber(marker))
			{
				cuePoint.Instance = 1;
				// Padding and separators are kept, so " 1,000 " stays " 1,000 " with its spaces.
				cuePoint.Text = marker;
				return cuePoint;
			}
			// The pattern is not anchored, so a braced group anywhere qualifies: "x{5}2y" gives
			// Text "5" and Instance 2, and the text outside the braces is dropped. Brace content
			// must start with digits, so "{dog}" fails here and goes on to the general path.
			if (match.Success)
			{
				// Group 1 excludes the braces and may keep an apostrophe or s plus one more
				// character after the digits, so "{1990's}" gives "1990's".
				cuePoint.Text = match.Groups[1].Value;
				// An empty or unparsable trailing digit run yields Instance 1.
				int result = 1;
				if (!int.TryParse(match.Groups[2].Value, out result))
				{
					// The reset is needed because a failed TryParse sets its out value to 0, which
					// would otherwise become the Instance.
					result = 1;
				}
				cuePoint.Instance = result;
				return cuePoint;
			}
			// This is a substring test on the marker, so any contiguous run of these characters is
			// rejected, for example "," or ".-_".
			if (" ,.-_".Contains(marker))
			{
				throw new ArgumentException(string.Format("Cue point marker text: \"{0}\" is invalid.", marker));
			}
			if (marker.Length <= 0)
			{
				throw new ArgumentException(string.Format("Cue point marker of length {0} is invalid.", marker.Length));
			}
			// Instance must be computed first because CleanUpText strips its digits from the text.
			cuePoint.Instance = GetInstanceNum(marker);
			// Trace: "dog2" gives Instance 2 and Text "dog"; "{dog}" gives Instance -1, then the
			// braces are removed, leaving Text "dog".
			cuePoint.Text = CleanUpText(marker, cuePoint.Instance);
			return cuePoint;
		}

		/// <summary>
		/// Returns the first run of digits as the occurrence number, for example "dog2" gives 2.
		/// Markers with braces or containing "2headed" always return -1, so the digit in "2headed"
		/// is kept as part of the word. A digit run too large for Int32 makes Convert throw.
		/// </summary>
		private static int GetInstanceNum(string marker)
		{
			// Any braced marker reaching here has already failed the digit-brace pattern, and its
			// digits stay part of the text.
			if (!marker.Contains("2headed") && !marker.Contains("{") && !marker.Contains("}"))
			{
				// Only the first run counts: for "dog12" the match is "12".
				Match match = Regex.Match(marker, "\\d+");
				if (match.Success)
				{
					// Leading zeros are lost in conversion, so "05" yields 5, and CleanUpText then
					// removes the digits of 5, not "05".
					return Convert.ToInt32(match.Value);
				}
			}
			// -1 tells CleanUpText to leave every digit in the text.
			return -1;
		}

		/// <summary>
		/// Expects the value GetInstanceNum produced for the same marker, because the digits to
		/// remove are rebuilt from that number.
		/// </summary>
		private static string CleanUpText(string marker, int instanceNum)
		{
			// A value of -1 or 0 leaves the digits in place. Every occurrence of the number's
			// digits is removed, not only the trailing one.
			if (instanceNum > 0)
			{
				marker = marker.Replace($"{instanceNum}", "");
			}
			// The asterisk flags an abbreviation. For example, "*camo3" becomes "*camo", then
			// "camo", then "camouflage". The lookup sees the text before braces are stripped.
			if (marker.Contains("*"))
			{
				// All asterisks go, wherever they sit, so the lookup key is the remaining text
				// with any digits already removed.
				marker = marker.Replace("*", "");
				// An abbreviation not in the table turns the whole cue text into an empty string.
				marker = GetCueWordFromAbbreviation(marker);
			}
			// Braces are removed last, so they never reach the abbreviation lookup with the rest
			// of the text changed.
			marker = marker.Replace("{", "");
			// The result can be an empty string, either from an unknown abbreviation or from a
			// marker that held only braces and removed digits.
			marker = marker.Replace("}", "");
			return marker;
		}

		/// <summary>
		/// The match is exact and case-sensitive, with no trimming. Several abbreviations share one
		/// full word, and any unlisted input returns an empty string.
		/// </summary>
		public static string GetCueWordFromAbbreviation(string abbrev)
		{
			// A null argument matches no case label and falls to the default branch, returning an
			// empty string.
			switch (abbrev)
			{
			// Reachable from a marker like "*2headed" only because GetInstanceNum returns -1 for
			// it, so the 2 is not stripped before the lookup.
			case "2headed":
				return "two-headed";
			case "abominab":
				return "abominable";
			case "accdntly":
				return "accidentally";
			case "accompli":
				return "accomplish";
			case "accompld":
				return "accomplished";
			case "adventur":
				return "adventures";
			case "advrtmt":
				return "advertisement";
			case "advrtms":
				return "advertisements";
			case "advrtsrs":
				return "advertisers";
			case "aftwrds":
				return "afterwards";
			case "agricult":
				return "agriculture";
			case "airplnes":
				return "airplane's";
			case "alligato":
				return "alligator";
			case "alligat":
				return "alligators";
			case "ambsdr":
				return "ambassador";
			case "antibds":
				return "antibodies";
			case "antibw":
				return "anti-bandwagon";
			case "aprchd":
				return "approached";
			case "archeolo":
				return "archaeologists";
			case "astrnts":
				return "astronauts";
			case "atmtcly":
				return "automatically";
			case "attckr's":
				return "attacker's";
			case "avalnchs":
				return "avalanches";
			case "bckgrnd":
				return "background";
			case "beginnin":
				return "beginnings";
			case "belongns":
				return "belongings";
			case "billboar":
				return "billboards";
			case "binocula":
				return "binoculars";
			case "brthldi":
				return "bartholdi";
			case "bsktbll":
				return "basketball";
			case "buildin":
				return "buildings";
			case "camo":
				return "camouflage";
			case "can-eati":
				return "can-eating";
			case "challeng":
				return "challenged";
			case "chatteri":
				return "chattering";
			case "chrctr":
				return "character";
			case "chrctrs":
				return "characters";
			case "chrctr's":
				return "character's";
			case "chrctstc":
				return "characteristics";
			case "clbrt":
				return "celebrate";
			case "clbrtd":
				return "celebrated";
			case "clbrts":
				return "celebrates";
			case "clbrtn":
				return "celebration";
			case "clbrits":
				return "celebrities";
			case "clbrtns":
				return "celebrations";
			case "competrs":
				return "competitors'";
			case "comptly":
				return "completely";
			case "cmrmn":
				return "cameraman";
			case "cntnts":
				return "continents";
			case "congratu":
				return "congratulations";
			case "congress":
				return "congressman";
			case "contnt":
				return "continent";
			case "cntrlng":
				return "controlling";
			case "crockett":
				return "crockett's";
			case "crocodil":
				return "crocodiles";
			case "ctgrs":
				return "categories";
			case "decortns":
				return "decorations";
			case "delvrng":
				return "delivering";
			case "departme":
				return "department";
			case "differe":
				return "different";
			case "differen":
				return "difference";
			case "disaprd":
				return "disappeared";
			case "disaprg":
				return "disappearing";
			case "drctns":
				return "directions";
			case "dscvrd":
				return "discovered";
			case "dscvrs":
				return "discoveries";
			case "dtctv":
				return "detective";
			case "devastat":
				return "devestated";
			case "dvlping":
				return "developing";
			case "drastica":
				return "drastically";
			case "drppngs":
				return "droppings";
			case "ear-to-e":
				return "ear-to-ear";
			case "ecosyste":
				return "ecosystems";
			case "elctrcty":
				return "electricity";
			case "enchntng":
				return "enchanting";
			case "endngrd":
				return "endangered";
			case "endrsmts":
				return "endorsements";
			// This key and "environm" both map to the same word, as do other pairs in the table
			// such as "evntly" and "evntuly".
			case "environ":
				return "environment";
			case "environm":
				return "environment";
			case "erthqk":
				return "earthquake";
			case "erthqks":
				return "earthquakes";
			case "espclly":
				return "especially";
			case "estblshd":
				return "established";
			case "evntly":
				return "eventually";
			case "evntuly":
				return "eventually";
			case "evrybdy":
				return "everybody";
			case "evrythng":
				return "everything";
			case "evrywher":
				return "everywhere";
			case "evrywhr":
				return "everywhere";
			case "exaggera":
				return "exaggeration";
			case "exaggers":
				return "exaggerations";
			case "explntn":
				return "explanation";
			case "explntns":
				return "explanations";
			case "explorat":
				return "exploration";
			case "explsns":
				return "explosions";
			case "expern":
				return "experience";
			case "experns":
				return "experiences";
			case "exprmnt":
				return "experiment";
			case "extrdny":
				return "extraordinary";
			case "floodwat":
				return "floodwaters";
			case "fngrnls":
				return "fingernails";
			case "franklin":
				return "franklin's";
			case "frghtnd":
				return "frightened";
			case "frvrmr":
				return "forevermore";
			case "gdess":
				return "goddesses";
			case "grndprnt":
				return "grandparents'";
			case "gvrnmnt":
				return "government";
			case "gvrnmnts":
				return "governments";
			case "hailstns":
				return "hailstones";
			case "hawains":
				return "hawaiians";
			case "helicopt":
				return "helicopter";
			case "histori":
				return "historical";
			case "hitchhkg":
				return "hitchhiking";
			case "hldys":
				return "holidays";
			case "holliday":
				return "holliday's";
			case "hrnsed":
				return "harnessed";
			case "humngbd":
				return "hummingbird";
			case "hyperact":
				return "hyperactive";
			case "hypths":
				return "hypothesis";
			case "hypthsd":
				return "hypothesized";
			case "illustra":
				return "illustration";
			case "imigrnts":
				return "immigrants";
			case "impressi":
				return "impressive";
			case "improvem":
				return "improvements";
			case "imunztn":
				return "immunization";
			case "indpndt":
				return "independent";
			case "inexpens":
				return "inexpensive";
			case "infrmtn":
				return "information";
			case "introduc":
				return "introduced";
			case "intrstd":
				return "interested";
			case "intrstng":
				return "interesting";
			case "intrvws":
				return "interviews";
			case "investig":
				return "investigate";
			case "invntns":
				return "inventions";
			// Some results contain non-ASCII letters, so callers comparing cue text must expect
			// characters such as é and ñ.
			case "jose":
				return "José";
			case "jose's":
				return "José's";
			case "fireplac":
				return "fireplaces";
			case "kdnaper":
				return "kidnapper";
			case "larger-th":
				return "larger-than-life";
			case "leaf-cut":
				return "leaf-cutter";
			case "lghtng":
				return "lightning";
			case "love-str":
				return "love-struck";
			case "magicins":
				return "magician's";
			case "magnifi":
				return "magnificent";
			case "maneqns":
				return "mannequins";
			case "membersh":
				return "memberships";
			case "micrscp":
				return "microscope";
			case "mississi":
				return "mississippi";
			case "mountain":
				return "mountaintop";
			case "newspape":
				return "newspapers";
			case "nrwstrn":
				return "northwestern";
			case "over-cro":
				return "over-crowded";
			case "overpopu":
				return "overpopulating";
			case "ovrhang":
				return "overhanging";
			case "particul":
				return "particular";
			// Keys may contain hyphens and apostrophes; they must match the asterisk-stripped
			// marker character for character.
			case "per-per-":
				return "per-per-per-choo";
			case "permissi":
				return "permission";
			case "philade":
				return "philadelphia";
			case "prfrmrs":
				return "performers";
			case "pinata":
				return "piñata";
			case "pinatas":
				return "piñatas";
			case "playgrou":
				return "playground";
			case "pncln":
				return "penicillin";
			case "populat":
				return "population";
			case "postmast":
				return "postmaster";
			case "prfsrs":
				return "professors";
			case "prcntgs":
				return "percentages";
			case "predicam":
				return "predicament";
			case "prtctn":
				return "protection";
			case "prospero":
				return "prosperous";
			case "ptrglyph":
				return "petroglyphs";
			case "qstns":
				return "questions";
			case "rainfor":
				return "rainforests";
			case "rainfore":
				return "rainforest";
			case "rattlesn":
				return "rattlesnakes";
			case "reasonab":
				return "reasonable";
			case "reintrd":
				return "reintroduce";
			case "reluctan":
				return "reluctantly";
			case "responsi":
				return "responsibility";
			case "rprsnts":
				return "represents";
			case "scientst":
				return "scientists";
			case "scintifc":
				return "scientific";
			case "sclrshps":
				return "scholarships";
			case "scntfc":
				return "scientific";
			case "scntsts":
				return "scientists";
			case "screechi":
				return "screeching";
			case "scrmblng":
				return "scrambling";
			case "seahrss":
				return "seahorses";
			case "shtring":
				return "shattering";
			case "sktbrdg":
				return "skateboarding";
			case "sktbrdrs":
				return "skateboarders";
			case "smthng":
				return "something";
			case "smthngs":
				return "something's";
			case "smtimes":
				return "sometimes";
			case "smtms":
				return "sometimes";
			case "snwbrdg":
				return "snowboarding";
			case "snwbrdrs":
				return "snowboarders";
			case "solid-lo":
				return "solid-looking";
			case "spclsts":
				return "specialists";
			case "srndpty":
				return "serendipity";
			case "stpbstp":
				return "step-by-step";
			case "strategi":
				return "strategies";
			case "strawber":
				return "strawberry";
			case "sprtng":
				return "supporting";
			case "surprisi":
				return "surprising";
			case "suspicio":
				return "suspicious";
			case "televisi":
				return "television";
			case "thmslves":
				return "themselves";
			case "thmslvs":
				return "themselves";
			case "thndrblt":
				return "thunderbolt";
			case "thndrcls":
				return "thunderclese";
			case "thndrstms":
				return "thunderstorms";
			case "throut":
				return "throughout";
			case "tpstries":
				return "tapestries";
			case "trdtns":
				return "traditions";
			case "three-qu":
				return "three-quarters";
			case "trnsfrmd":
				return "transformed";
			case "trntls":
				return "tarantulas";
			case "undergro":
				return "underground";
			case "undrlnd":
				return "underlined";
			case "underst":
				return "understory";
			case "unbrble":
				return "unbearable";
			case "undrstnd":
				return "understand";
			case "unexptd":
				return "unexpected";
			case "unfrtly":
				return "unfortunately";
			case "vitnmes":
				return "vietnamese";
			case "voluntee":
				return "volunteered";
			case "voluntes":
				return "volunteers";
			case "well-kno":
				return "well-known";
			case "wghtls":
				return "weightless";
			case "whirlwin":
				return "whirlwind";
			case "wildrns":
				return "wilderness";
			// Any key not listed, including differing case or surrounding spaces, ends up here and
			// yields an empty cue word.
			default:
				return "";
			}
		}
	}
}
