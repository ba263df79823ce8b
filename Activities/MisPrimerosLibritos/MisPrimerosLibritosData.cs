/*
 * Supplies fixed text and layout for a numbered series of early-reader books, 1 to 39, as plain
 * lookup tables keyed by book number and page number. The main table returns, for one page, a
 * ready-made XML fragment with a single text box: its position, alignment, font size, font family,
 * colours, width and the text itself. The companion lookups return how many pages a book has,
 * which bounds the page numbers a caller should request, and per-book metadata: a display name, a
 * BookMode value and a title position. The class declares no fields, so every call depends only on
 * its arguments and calls may come in any order. A number missing from a table falls back to an
 * empty string, 5, BookMode.Both or a parameterless Point.
 */
namespace Imagine.Activities.MisPrimerosLibritos
{
	using Imagine.Activities.Book;
	using QuaviTix;
	using Imagine.Interface.Framework;

	/// <summary>
	/// Data class that supplies the page text properties of the books.
	/// </summary>
	public class MisPrimerosLibritosData
	{
		/// <summary>
		/// Construction stores nothing. The class has no fields, so each value returned later comes
		/// from the literal tables in the methods below. Two instances built with different
		/// arguments answer every lookup identically.
		/// </summary>
		public MisPrimerosLibritosData(IDynamicDataProvider dynamicDataProvider)
		{
		}

		/// <summary>
		/// Chains to the provider-only constructor through this(dynamicDataProvider). Any setup
		/// later added to that constructor therefore also runs on this path. As written, both
		/// overloads produce interchangeable instances.
		/// </summary>
		public MisPrimerosLibritosData(string json, IDynamicDataProvider dynamicDataProvider): this(dynamicDataProvider)
		{
		}

		/// <summary>
		/// Returns the XML fragment for page page of book bookNum. The lookup is a two-level
		/// switch: the outer case picks the book and the inner case returns a string literal for
		/// the page. Valid pairs are books 1 to 39 with pages 1 to 5, plus page 6 for book 6. Every
		/// other pair leaves the inner switch, hits that book's break and ends at the empty-string
		/// return at the bottom. A caller that parses the result therefore has to handle an empty
		/// string as well as real XML.
		/// </summary>
		public string GetPageTextPropertiesXML(int bookNum, int page)
		{
			// Each literal follows one shape. A page element carries a number attribute equal to
			// the requested page and holds a boxes list with one box numbered 1. The box has a
			// location written as two comma-separated numbers and a textAlignment of Center. It
			// then has a lines list with one line whose text element holds the story text,
			// followed by fontSize, fontFamily, a textColor triple and a width. Book 4 alone adds
			// a highlightColor element between fontFamily and textColor.
			switch (bookNum)
			{
				// Books 1 to 5 share a five-page template, one book per vowel. Page 1 introduces
				// the letter and repeats it three times, and page 5 closes with an exclamation.
				// Books 1 to 3 also share layout values: location 0, 0, font size 48 and width 800
				// on every page.
				case 1:
					// This inner switch has no default. A page number other than 1 to 5 falls out
					// of it to the break below rather than returning here.
					switch (page)
					{
						// Page 1 is the only page of this book whose text spans two lines and
						// wraps the vowel in the size tag more than once. It holds four tagged
						// occurrences in all.
						case 1:
							// The @ prefix makes this a verbatim string. The line break inside the
							// text element is kept as a real newline in the returned text, and
							// each doubled quote such as number=""1"" becomes a single quote
							// character. Inside the text, the vowel is wrapped in a size=130 tag
							// that the consumer of this XML reads as inline markup, separate from
							// the fontSize element that sets the size for the whole box.
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Esta es mi amiga <size=130>a</size>.
Su sonido es <size=130>a</size>, <size=130>a</size>, <size=130>a</size>.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						// Pages 2 to 4 of this book contain no size tags. The tag wraps the vowel
						// only where it stands alone as a word; words that merely contain it are
						// left plain.
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Es chiquita y redondita,
y no olvides su patita.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						// Page 3 ends with a comma and page 4 with three dots, so the sentence
						// runs across page turns. The text is split by page here rather than by
						// sentence.
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La encuentras en agua y abeja,
en araña y almeja,</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>en astronauta y avión...</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						// Page 5 is the last case for this book. It matches GetPageCount and
						// GetEndPageIndex, which both return 5 for book 1.
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡la letra <size=130>a</size> causa sensación!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					// Reached only when the inner switch matched no page, for example book 1 with
					// page 0 or page 6. The break leaves the outer switch, and control continues
					// to the empty-string return at the end of the method.
					break;
				// Book 2 repeats book 1's template and layout with e as the vowel.
				case 2:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Esta es mi amiga <size=130>e</size>.
Su sonido es <size=130>e</size>, <size=130>e</size>, <size=130>e</size>.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							// Unlike page 2 of book 1, this page mentions the vowel as a
							// standalone word on its second line. That word carries the size tag
							// even though it is not page 1 or page 5.
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Es bajita y como ves,
mi amiga <size=130>e</size> no tiene pies.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Está en estrella y esfera,
en espejo y enfermera,</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>en escoba y elefante...</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡La letra <size=130>e</size> es fascinante!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 3 uses the same template with i and the same layout values as books 1 and
				// 2. The box settings are written out in full inside each literal, so a change to
				// the shared layout has to be repeated in every string that uses it.
				case 3:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Esta es mi amiga <size=130>i</size>.
Su sonido es <size=130>i</size>, <size=130>i</size>, <size=130>i</size>.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Es flaquita y derechita,
con su punto es muy bonita.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La encuentras en isla y en ibis,
y está dos veces en arcoíris,</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>en iglú e inteligente...</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡La letra <size=130>i</size> es sorprendente!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 4 changes the layout while keeping the template. Font size drops to 36,
				// each page gets its own location, and every page inserts a highlightColor triple
				// of 255, 255, 0. This book is the only one whose literals carry highlightColor,
				// so code reading these fragments meets that element here and nowhere else.
				case 4:
					switch (page)
					{
						case 1:
							// The location differs from page to page in this book: -170, 0 here,
							// -150, 30 on page 2, -170, 0 on page 3, -120, 0 on page 4 and -160,
							// 30 on page 5. Box width stays at 800.
							return @"<page number=""1""><boxes><box number=""1""><location>-170, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Esta es mi amiga <size=130>o</size>.
Su sonido es <size=130>o</size>, <size=130>o</size>, <size=130>o</size>.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><highlightColor>255, 255, 0</highlightColor><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>-150, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Es redonda y cerradita,
parece una pelotita.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><highlightColor>255, 255, 0</highlightColor><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>-170, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Está en oso y oveja,
en otoño y oreja,</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><highlightColor>255, 255, 0</highlightColor><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>-120, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>en oruga y en olla...</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><highlightColor>255, 255, 0</highlightColor><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>-160, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡La letra <size=130>o</size> es una joya!</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><highlightColor>255, 255, 0</highlightColor><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 5 keeps book 4's font size of 36 and its negative x locations but drops the
				// highlightColor element. Across its five pages, x runs from -170 to -130 and y
				// from -20 to 30.
				case 5:
					switch (page)
					{
						case 1:
							// The only negative y value in the table appears here, at -20. Every
							// other location has a second number of zero or more.
							return @"<page number=""1""><boxes><box number=""1""><location>-160, -20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Esta es mi amiga <size=130>u</size>.
Su sonido es <size=130>u</size>, <size=130>u</size>, <size=130>u</size>.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>-140, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Siempre muestra orgullosa,
su sonrisa tan hermosa.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>-130, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Está en urraca, uva y uno,
y en medio de Neptuno,</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>-170, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>en unicornio y unir...</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>-160, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡La letra <size=130>u</size> me hace reír!</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 6 is the only book with six page literals. That matches the value 6 that
				// both GetPageCount and GetEndPageIndex return for it. Page 1 is an introductory
				// verse, and pages 2 to 6 take one vowel each in the order a, e, i, o, u.
				case 6:
					switch (page)
					{
						// Three embedded newlines give this text four lines, more than any other
						// page in the table. It is also the only page of this book with a 500-wide
						// box instead of 800.
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Si escuchamos muy atentos
a estos lindos animales,
estaremos repasando
los sonidos de las vocales.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
						case 2:
							// The doubled quotes inside the text become literal quote marks in the
							// returned string, enclosing the spoken vowels. Here the size tag
							// wraps a whole group of three letters separated by spaces, not a
							// single letter as in books 1 to 5.
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La araña se asustó
y muy fuerte ella gritó: ""¡<size=130>a a a</size>!""</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El elefante, despistado,
preguntó muy apenado: ""¿<size=130>e e e</size>?""</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Muy contenta y chiquitita,
se reía la ratita: ""¡<size=130>i i i</size>!""</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El gran oso, sorprendido,
exclamó muy complacido: ""¡<size=130>o o o</size>!""</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						// Page 6 has a case only in this book. Requesting page 6 of any other book
						// falls through to the empty string.
						case 6:
							return @"<page number=""6""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Y el búho, cansadito,
dijo muy, muy suavecito: ""¡<size=130>u u u</size>!""</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// From book 7 on, no literal contains a size tag. Books 7 to 14 use font size 48
				// and width 800 on every page, so within a book only the location and text change.
				// In book 7, pages 1, 2 and 4 sit at 0, 30 and pages 3 and 5 at 0, 0.
				case 7:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Susi tiene un sapo saltarín.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El sapo de Susi salta al sofá.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El sapo de Susi salta a la silla.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El sapo de Susi salta a la sopa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							// This page holds the longest single-line text in book 7. Like the
							// others here, it has no embedded newline and relies only on the 800
							// width of the box.
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Ay no! Susi y su sapo están sucios de sopa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 8 changes only the vertical location, which steps down over pages 1 to 5 as
				// 30, 20, 20, 10, 0. The x value stays 0.
				case 8:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi mami es muy amorosa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi mami mima a Memo.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi mami mima a Mari.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi mami me mima a mí.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Mi mamá es la más amorosa de todas!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// All five pages of book 9 share location 0, 20, so its literals differ only in
				// the page number attribute and the text.
				case 9:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Lalo come muchas limas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Las limas de Lalo son lisas y verdes.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Lalo le da limas a Lulú.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Lulú le da limas a Lola.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Lalo, Lulú y Lola comen limas verdes.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 10 uses location 0, 30 on every page, the same fixed-position approach as
				// book 9 with a different y.
				case 10:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pepe tiene un mapa del tesoro.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pepe mira el mapa con su lupa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pepe hace un pozo con su pico.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pepe hace un pozo con su pala.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Mira! Pepe tiene un tesoro.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 11 places pages 1 and 3 at 0, 10 and pages 2, 4 and 5 at 0, 0. GetBookMode
				// returns BookMode.Book for this book, the lowest-numbered book it does so for.
				case 11:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pili tiene su mula.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La mula de Pili es Mila.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La mula Mila tiene su pelo liso.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							// The newline in this verbatim string falls between the last two
							// words, so the returned text ends with a line holding one word.
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La mula Mila come pasas y
limas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pili mima a su mula, Mila.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 12 uses small, uneven vertical offsets across pages 1 to 5: 25, 25, 13, 23
				// and 30, all with x at 0.
				case 12:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tito tose y tose.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tito hace té para su tos.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 13</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tito pone agua en una taza.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 23</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tito pone té de tila en el agua.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tito toma té de tila para su tos.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 13 pairs two-line texts with negative x locations: pages 1 and 3 sit at
				// -180, 25 and page 4 at -160, 0. Page 2 is one line at 0, 0. Page 5 is one line
				// at -130, 100, the only page in this book with a y above 25.
				case 13:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>-180, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Nati es una nutria
muy linda.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Nati tiene mucho pelo y nariz negra.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>-180, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Nati nada en el
lago todo el día.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>-160, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Nati nada en el
lago toda la noche.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>-130, 100</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Nati ama el agua!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 14 puts every page at 0, 0. Page 2 carries an embedded newline before its
				// last word, the same kind of split seen on page 4 of book 11.
				case 14:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Fifí es una foca fina y famosa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Fifí canta en la feria con su
falda.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Todos hacen fila para ver a Fifí.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Todos quieren fotos de Fifí.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Fifí es una foca muy feliz.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 15 is the first book whose font size varies within it. Pages 1, 2 and 5 use
				// 48, page 3 uses 36, and page 4 uses 42. Page 4 also narrows to width 685 and
				// moves to 65, 0, while the other pages use width 800.
				case 15:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Dino quiere donas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Dino le pide dinero a su mamá.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La mamá de Dino le dice que no.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							// Page 4 ends with a colon and page 5 opens with a quoted sentence, so
							// the quotation begins on the following page.
							return @"<page number=""4""><boxes><box number=""1""><location>65, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La mamá de Dino le da un
durazno y le dice:</text></line></lines><fontSize>42</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>685</width></box></boxes></page>";
						case 5:
							// The whole text of page 5 is enclosed in doubled quotes. In this
							// verbatim string they become the opening and closing quote characters
							// of the returned text.
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>""Dino, el durazno es más sano que las donas.""</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 16 is the only book whose textColor is 255, 255, 255 on all five pages;
				// everywhere else in this book's layout the values are location 0, 0, size 48 and
				// width 800. GetBookMode returns BookMode.Book for it.
				case 16:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tina, la mona, hace una falda fina.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>255, 255, 255</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tina pone la tela en la mesa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>255, 255, 255</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tina mide la tela.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>255, 255, 255</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tina hace una falda de seda.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>255, 255, 255</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Tina ama su falda fina.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>255, 255, 255</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 17 mixes font sizes 48 and 42. Page 2 drops to 42 and shifts to -25, 10.
				// Page 4, also at 42, moves to 250, 375 with a 300-wide box. Pages 1, 3 and 5 keep
				// 48 at 0, 0 with width 800.
				case 17:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Rita, la ranita, está triste.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>-25, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Rufo, el ratón, le da un regalo.</text></line></lines><fontSize>42</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¿Es un rábano? ¡No!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>250, 375</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¿Es un rubí? ¡No!</text></line></lines><fontSize>42</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Es un ramo de rosas rojas muy grande!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 18 puts pages 1 and 5 at 0, 490 and pages 2 to 4 at 0, 0. The font and
				// width stay the same while the box sits at two very different heights.
				case 18:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 490</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Gusi es un mago galante.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Galapatán! Gusi saca muchas pelotas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Galapatín! Gusi saca ricas golosinas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Galapatún! Gusi saca un gorila.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 490</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Gusi, ese gorila es muy grande!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 19 splits pages 1 to 3 over two lines each. Page 1 also shifts to -120, 20,
				// while pages 2 to 5 stay at 0, 0.
				case 19:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>-120, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Coco, el conejo, hace
sopa de calabaza.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Camila, la culebra, tiene
mucha hambre.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Coco le da una cuchara
a Camila.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Camila toma un poco de sopa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							// Page 5 packs two exclamations and a sentence into one line with no
							// embedded newline. It is the longest text in this book.
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Caracoles!, dice Camila. ¡Qué rica es la sopa de calabaza!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 20 narrows most boxes and moves them right. Pages 1 to 5 have widths 425,
				// 450, 350, 800 and 350 at locations 360, 50; 20, 20; 425, 100; 0, 0; and 40, 40.
				// Only page 4 uses the full 800 at the default position.
				case 20:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>360, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Ay no! La camisa de Beto no tiene un botón.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>425</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>20, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Beto busca el botón en el baño.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>450</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>425, 100</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Beto busca el botón en la basura.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¿Dónde está el botón de la camisa?</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>40, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Mira! El botón está en la bota de Beto.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
					}
					break;
				// Book 21 uses font size 36 on every page, at small offsets between 0 and 10 on x
				// and 20 to 40 on y. Page 2 narrows to width 500 while its text has no newline.
				// Page 3 keeps width 800 but adds a newline. GetBookMode returns BookMode.Book for
				// this book.
				case 21:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El gato Bigotes tiene muchos cocos.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>10, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El gato Bigotes le da cocos a Gabelo el gusano.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>5, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El gato Bigotes le da cocos
a Beca la ranita.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Gabelo y Beca hacen agua de coco con canela.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Qué rica es el agua de coco!</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 22 uses narrow boxes on pages 1, 4 and 5 (350, 500, 500) and full-width
				// boxes at 0, 30 on pages 2 and 3. The narrow boxes are offset to x 70 or 30.
				case 22:
					switch (page)
					{
						case 1:
							// This text starts with a non-ASCII letter. The verbatim string
							// returns it unchanged, and the XML carries no encoding declaration,
							// so whatever reads it must keep the string's characters intact.
							return @"<page number=""1""><boxes><box number=""1""><location>70, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ñoña es una muñeca muy bonita.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ñoña tiene pestañas largas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ñoña tiene un moño en su pelo.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>70, 60</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ñoña tiene un paño rosa.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>30, 60</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Qué bonita muñeca es Ñoña!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
					}
					break;
				// Book 23 splits pages 1, 2, 4 and 5 over two lines and places them at negative x
				// locations between -160 and -120. Page 3 is a single line at 0, 0.
				case 23:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>-160, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Jimena es una
jirafa muy sana.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>-120, 35</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Jimena hace ejercicio
todos los días.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Jimena come jícamas.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>-160, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Jimena se baña
con agua y  jabón.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>-160, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Qué jirafa tan
sana es Jimena!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 24 spreads its boxes around the page. Page 1 is at 0, 10 full width, page 2
				// at 100, 445 width 350, page 3 at 20, 30 width 350, page 4 at 10, 445 full width
				// with a two-line text, and page 5 at 400, 50 width 350.
				case 24:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Rápido! ¡La vaca Valentina pide ayuda!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>100, 445</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Una víbora le va a picar.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>20, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El venado valiente viene volando.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>10, 445</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El venado valiente salva
a Valentina.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>400, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Viva el venado valiente! ¡Viva!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
					}
					break;
				// Book 25 uses narrow boxes on the first three pages: width 250 at x 525 on pages
				// 1 and 3, and width 400 at x 350 on page 2. Pages 4 and 5 return to width 800
				// near the bottom at y 450 and 505.
				case 25:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>525, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El zorrillo tiene zapatos nuevos.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>250</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>350, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El zancudo zapatero se los dio.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>525, 200</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Los zapatos del zorrillo son azules.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>250</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 450</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Los zapatos del zorrillo tienen tacones para zapatear.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							// Page 5 alone in this book uses font size 36. It is also the lowest
							// placement in the book, at y 505.
							return @"<page number=""5""><boxes><box number=""1""><location>0, 505</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El zorrillo está feliz con sus zapatos azules.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 26 uses font size 36 on all pages. Pages 1 and 5 are full width at 0, 0.
				// Pages 2 to 4 use boxes 400, 400 and 350 wide at x locations 300, 400 and 360.
				case 26:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Yayo, el payaso, fue a Fiyi.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>300, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Yayo fue a la playa, en Fiyi.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>400, 480</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pero mira, Yayo está triste.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>360, 10</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Yayo tiene un yeso en el brazo.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Yayo no puede nadar en la playa en Fiyi.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// In book 27 only page 1 sets textColor to 255, 255, 255, and it places the box at
				// 0, 450; pages 2 to 5 use 0, 0, 0. It is the last book before 28 that GetBookMode
				// maps to BookMode.Book.
				case 27:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 450</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La comida, en casa de la vaca, está muy rica.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>255, 255, 255</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 0</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El zopilote come yuca.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>450, 200</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El venado come caña.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>400, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El coyote come jícama.</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 5:
							// Page 5 keeps the 400 width of page 4 but moves to x 0. Narrow boxes
							// are therefore not always paired with a large x offset.
							return @"<page number=""5""><boxes><box number=""1""><location>0, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Qué rica comida hace la vaca!</text></line></lines><fontSize>48</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
					}
					break;
				// Books 28 to 33 are the ones GetBookName labels with the Repaso prefix and
				// GetBookMode maps to BookMode.Book. Book 28 sets font size 30 on every page, with
				// widths 500, 375, 300, 450 and 800 across pages 1 to 5.
				case 28:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>50, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Domitila, la gatita, pide y pide muchas cosas.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>65, 35</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Domitila le pide pelotas a su mamá.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>375</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>440, 100</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Domitila le pide patines a su papá.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>40, 45</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Domitila le pide paletas a su tatita Simona.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>450</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Domitila lo quiere todo!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 29 keeps font size 30. All five widths fall between 250 and 340, with x
				// locations of 390, 400, 425, 75 and 115. Page 3 is also placed low, at y 475.
				case 29:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>390, 45</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Paco, el puma, tiene una moto muy grande.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>340</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>400, 60</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Paco le pone gasolina a su moto.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>250</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>425, 475</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Rapidito, Paco sube la colina con su moto.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>320</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>75, 35</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Rapidito, Paco pasa por el lago con su moto.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>275</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>115, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>La moto de Paco es grande y muy rápida.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
					}
					break;
				// Book 30 starts full width near the top, at 0, 80 and 0, 85 on pages 1 and 2. It
				// then narrows to 600 on page 3 and 300 on pages 4 and 5, moving right to x 95,
				// 250 and 100.
				case 30:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 80</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¿Sabes cómo hacer una ensalada?</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 85</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Paso uno, pelamos jícamas y pepinos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>95, 70</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Paso dos, picamos tomates y rábanos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>600</width></box></boxes></page>";
						case 4:
							// This page ends with a single ellipsis character rather than three
							// periods. The string is returned as written, so any consumer
							// comparing or measuring text sees one character there.
							return @"<page number=""4""><boxes><box number=""1""><location>250, 75</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ponemos jugo de lima y un poco de sal…</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>100, 115</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Y listo! ¡Tenemos una rica ensalada!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
					}
					break;
				// Book 31 is uniform: location 0, 20, font size 36 and width 800 on every page.
				case 31:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ven a ver mi papalote.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi papalote es de papel y tiene palitos.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi papalote tiene una cola de moños rojos.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mi papalote sube y sube a las nubes.</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Qué bonito está mi papalote!</text></line></lines><fontSize>36</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 32 uses font size 30. Pages 1 and 5 are full width near the top. Page 2
				// drops to 0, 490. Pages 3 and 4 use 550 and 600-wide boxes at 140, 60 and 110,
				// 460.
				case 32:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 70</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Vamos a hacer un teléfono!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 490</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pídele a tu mamá dos latas.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>140, 60</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pídele a tu mamá un pedazo fino de lino.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>550</width></box></boxes></page>";
						case 4:
							// Page 4 holds two full sentences in one line element with no newline.
							// The text is one of the longer ones given a box narrower than 800.
							return @"<page number=""4""><boxes><box number=""1""><location>110, 460</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Pasa el lino por las latas. Sujeta el lino con nudos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>600</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 35</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Súper! Este teléfono está fenomenal.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 33 alternates full-width pages at x 0 with 300-wide boxes at x 450 on pages
				// 2 and 4. Page 5 at 0, 520 has the largest y value among all locations in the
				// table.
				case 33:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 60</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Mayo tiene muchos días festivos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>450, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En mayo, le damos regalitos a mamá.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En mayo, tenemos piñatas y comemos tacos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>450, 470</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En mayo, vamos al desfile con papá.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 520</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Mayo es un mes fabuloso!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 34, labelled Letra K by GetBookName, gives pages 1 to 4 a 300-wide box at a
				// different spot each time: 40, 300; 375, 110; 50, 200; and 505, 390. Page 5
				// returns to full width at 0, 500.
				case 34:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>40, 300</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>A Kiko, el koala, le gusta el karate.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>375, 110</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Kiko toma clases de karate todos los días.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>50, 200</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Antes de su clase, Kiko desayuna un kilo de kiwis.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>505, 390</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Después, Kiko se pone su kimono color kaki.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>300</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 500</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Kiko es un gran karateca!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 35 keeps y at 20 on every page. Only x and width change, to 750 wide at x 0
				// on page 1 and 650 wide at x 50 on page 4; the others are 800 at x 0.
				case 35:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Winona tiene muchas fotos en su casa. ¡Vamos a verlas!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>750</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Mira! En esta foto, Winona juega waterpolo.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En esta foto, Winona come wafles.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>50, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Y en esta foto, Winona está en Malawi, un lugar fabuloso.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>650</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Las fotos de Winona son muy bonitas. ¿Cuál es tu favorita?</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 36 has no embedded newlines even though its sentences are among the longest
				// in the table. Its boxes are 500 to 700 wide, at x 60 or 75 and y 40 or 50.
				case 36:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>60, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Ellos son Chucho y Chito. Estos chimpancés son muy buenos amigos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>675</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>75, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En la mañana, Chucho y Chito toman un taxi y van a la escuela con sus mochilas.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>650</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>60, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En la tarde, Chucho y Chito practican el saxofón.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>75, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>En la merienda, Chucho y Chito comen churros con chocolate caliente.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>650</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>60, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Chucho y Chito son lo máximo!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>700</width></box></boxes></page>";
					}
					break;
				// Book 37 places pages 2 and 4 low, at y 500, in 700-wide boxes. Page 3 moves to
				// 250, 40 with width 400, and pages 1 and 5 stay full width near the top.
				case 37:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>0, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El pollito tiene un carro nuevo.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>50, 500</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El carro del pollito es verde y tiene llantas muy grandes.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>700</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>250, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Todos los amigos del pollito quieren dar un paseo en el carro.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>20, 500</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>El perro, el camello, el gallo y el burro corren al carro contentos.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>700</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>0, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Mira! El pobre carro lleva al pollito y a todos sus amigos por la calle.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>800</width></box></boxes></page>";
					}
					break;
				// Book 38 embeds a newline in pages 1, 2, 4 and 5. Page 3 stays one line in a
				// 500-wide box at 150, 40. All pages use font size 30 and widths from 500 to 700.
				case 38:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>30, 25</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Hugo, el hipopótamo, tiene mucho 
calor! Mira como suda y suda.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>675</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>80, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Hugo saca su hamaca favorita. 
Hugo se echa aire con una hoja.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>650</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>150, 40</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Hugo toma agua con hielo. ¡Nada le quita el calor!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>500</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>80, 30</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Su amiga, la hormiga, le da un 
helado y lo llama a nadar.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>650</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>50, 20</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Fabuloso! Hugo y la hormiga 
ya no tienen calor.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>700</width></box></boxes></page>";
					}
					break;
				// Book 39 is the last outer case, so any bookNum above 39 matches nothing in the
				// outer switch. Its page 1 sits at -15, 130 with width 400; the other pages use
				// widths of 350 or 400.
				case 39:
					switch (page)
					{
						case 1:
							return @"<page number=""1""><boxes><box number=""1""><location>-15, 130</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Quique el ratón hace quince quesadillas.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 2:
							return @"<page number=""2""><boxes><box number=""1""><location>40, 60</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Primero, Quique saca las tortillas de harina.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 3:
							return @"<page number=""3""><boxes><box number=""1""><location>50, 70</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Después, Quique las pone en el comal con mantequilla.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>350</width></box></boxes></page>";
						case 4:
							return @"<page number=""4""><boxes><box number=""1""><location>380, 100</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>Al final, Quique les pone mucho queso.</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
						case 5:
							return @"<page number=""5""><boxes><box number=""1""><location>25, 50</location><textAlignment>Center</textAlignment><lines><line number=""1""><text>¡Quique, tus quesadillas están riquísimas!</text></line></lines><fontSize>30</fontSize><fontFamily>Century Gothic Bold *</fontFamily><textColor>0, 0, 0</textColor><width>400</width></box></boxes></page>";
					}
					break;
			}

			// A single fallback covers every request the two switches do not answer: an unknown
			// book, a page outside 1 to 5 (1 to 6 for book 6), or a zero or negative argument. For
			// example, a call with book 40 and page 1 skips every outer case and lands here. A
			// call with book 1 and page 6 enters book 1, matches no page, breaks out and also
			// lands here.
			return "";
		}


		/// <summary>
		/// This method returns the end page index for a given book.
		/// </summary>
		/// <param name="bookNumber">
		/// Number of the book.
		/// </param>
		/// <returns>
		/// Returns the end page index.
		/// </returns>
		public int GetEndPageIndex(int bookNumber)
		{
			// Page numbers in GetPageTextPropertiesXML start at 1, so the last valid page number
			// equals the page count. That is why this switch returns the same values as
			// GetPageCount. For example, book 6 gives 6 and its page 6 is the final literal, while
			// book 12 gives 5.
			switch(bookNumber)
			{
				case 6:
					return 6;
				// The default also covers numbers with no book at all. Book 0 or book 100 reports
				// 5 here, even though every page lookup for those numbers returns the empty
				// string.
				default:
					return 5;
			}
		}

		/// <summary>
		/// This method returns the page count for a given book.
		/// </summary>
		/// <param name="bookNumber">
		/// Number of the book.
		/// </param>
		/// <returns>
		/// Returns page count.
		/// </returns>
		public int GetPageCount(int bookNumber)
		{
			// This count has to stay in step with the inner switches of GetPageTextPropertiesXML.
			// If a book gains a page literal there without a matching case here, a caller stepping
			// from page 1 up to this count never reaches the new page. For book 6 the two agree at
			// 6; every other book has exactly 5 page literals.
			switch(bookNumber)
			{
				case 6:
					return 6;
				default:
					return 5;
			}
		}

		/// <summary>
		/// Returns the name of the book
		/// </summary>
		public string GetBookName(int bookNum)
		{
			// Only books 28 to 37 have a name. Every other number, including 1 to 27, 38, 39 and
			// anything outside the series, falls to the default and gets an empty string. A caller
			// that displays a name therefore needs its own handling for that result.
			switch (bookNum)
			{
				// The names for books 28 to 33 follow one pattern: the Repaso prefix followed by
				// two letters joined by a hyphen, with S as the first letter each time. Books 34
				// to 37 use the Letra prefix with one letter or two letter groups.
				case 28:
					return "Repaso S-C";
				case 29:
					return "Repaso S-B";
				case 30:
					return "Repaso S-J";
				case 31:
					return "Repaso S-V";
				case 32:
					return "Repaso S-Z";
				case 33:
					return "Repaso S-Y";
				case 34:
					return "Letra K";
				case 35:
					return "Letra W";
				case 36:
					return "Letra CH y X";
				case 37:
					return "Letra RR y LL";
				default:
					return "";
			}
		}

		/// <summary>
		/// returns book mode based on book number
		/// </summary>
		public BookMode GetBookMode(int bookNum)
		{
			// The listed book numbers return BookMode.Book; every other number, including those
			// outside 1 to 39, returns BookMode.Both. The stacked case labels share one return
			// statement, so moving a book into the Book group means adding one label. For example,
			// 27 and 28 give Book, while 26 and 34 give Both.
			switch (bookNum)
			{
				case 11:
				case 16:
				case 21:
				// Book 27 joins books 28 to 33 in the Book group. Books 11, 16 and 21 are the only
				// earlier members.
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
					return BookMode.Book;
				default:
					return BookMode.Both;
			}
		}

		/// <summary>
		/// Returns the title position for each book from 1 to 39 as a Point built from two integer
		/// literals, one case per book in ascending order. Across these cases the first coordinate
		/// ranges from 0 to 446 and the second from 0 to 375. Book 24 has the largest first value
		/// and book 3 the largest second value.
		/// </summary>
		public Point GetTitleLocation(int bookNum)
		{
			switch (bookNum)
			{
				case 1:
					return new Point(101, 67);
				case 2:
					return new Point(137, 38);
				case 3:
					return new Point(269, 375);
				case 4:
					return new Point(141, 109);
				case 5:
					return new Point(364, 54);
				case 6:
					return new Point(100, 0);
				case 7:
					return new Point(118, 11);
				case 8:
					return new Point(100, 20);
				case 9:
					return new Point(205, 67);
				case 10:
					return new Point(102, 49);
				case 11:
					return new Point(72, 0);
				case 12:
					return new Point(103, 23);
				case 13:
					return new Point(98, 29);
				case 14:
					return new Point(137, 26);
				case 15:
					return new Point(143, 108);
				case 16:
					return new Point(254, 0);
				case 17:
					return new Point(10, 147);
				case 18:
					return new Point(12, 8);
				case 19:
					return new Point(128, 52);
				case 20:
					return new Point(60, 78);
				case 21:
					return new Point(159, 53);
				case 22:
					return new Point(39, 69);
				case 23:
					return new Point(105, 11);
				case 24:
					return new Point(446, 67);
				case 25:
					return new Point(100, 32);
				case 26:
					return new Point(47, 364);
				case 27:
					return new Point(73, 98);
				// Book 28 has its own case with both coordinates set to zero. It does not rely on
				// the default branch, which uses the parameterless Point constructor instead.
				case 28:
					return new Point(0, 0);
				case 29:
					return new Point(403, 38);
				case 30:
					return new Point(237, 6);
				case 31:
					return new Point(315, 0);
				case 32:
					return new Point(164, 28);
				case 33:
					return new Point(154, 27);
				case 34:
					return new Point(37, 244);
				case 35:
					return new Point(182, 32);
				case 36:
					return new Point(178, 43);
				case 37:
					return new Point(7, 10);
				case 38:
					return new Point(152, 241);
				case 39:
					return new Point(3, 4);
				// Any number outside 1 to 39, such as 0 or 40, gets a Point from the parameterless
				// constructor. This matches how the other lookups fall back for unknown books.
				default:
					return new Point();
			}
		}
	}
}
