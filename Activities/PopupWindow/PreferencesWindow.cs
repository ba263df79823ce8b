/*
 * Builds a settings popup that reads stored preferences and shows them as labelled text fields,
 * selection lists and check boxes arranged in rows. The constructor sizes the window from the
 * screen dimensions, then creates each control in turn. Most rows are positioned from the bottom
 * edge of a control built before them, so the creation order also fixes the vertical layout.
 * Static option builders give each selection list pairs of an enum value and its display text.
 * When the product selection changes, the language list is rebuilt for that product and a default
 * language is selected.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Support;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Primitives.Handlers;
using Uniject;
using Button = Uniject.Button;
using Rect = QuaviTix.Rect;
using CheckBox = Uniject.CheckBox;
using Label = Uniject.Label;
using Object = System.Object;
using System;
using TextField = Uniject.TextField;
using Window = Uniject.Window;
using SelectionList = Uniject.SelectionList;
using SelectionListHandler = Imagine.Interface.Primitives.Handlers.SelectionListHandler;
using LanguageSupportOptions = QuaviTix.Support.LanguageSupportOptions;

namespace Imagine.Activities.PopupWindow
{
	public class PreferencesWindow : Window
	{
		/// <summary>
		/// Source of every initial control value. The constructor only reads from it, through
		/// GetString and GetBoolean.
		/// </summary>
		private readonly Interface.Primitives.IPreferences _preferences;	
		
		public Button ClearLogsToUpload { get; set; }
		public Uniject.Button SaveButton;
		public Label CloudSiteCodeLabel { get; set; }
		public TextField CloudSiteCode { get; set; }
		public Button ClearPreferencesButton { get; set; }
		public Label PersistentDataPath { get; set; }
		public Label PersistentDataLabel { get; set; }

		private Uniject.Label EngineLabel;
		public Uniject.TextField EngineAddress;

		public Uniject.Label CachingModeLabel;
		public Uniject.SelectionList CachingModeList;

		public Uniject.Label MenuLanguageLabel;
		public Uniject.SelectionList MenuLanguageList;

		public Uniject.Label ProductModeLabel;
		public Uniject.SelectionList ProductModeList;

		public Uniject.Label AlternateProductLabel;
		public Uniject.TextField AlternateProduct;

		public Uniject.Label MenuSupportLabel;
		public Uniject.SelectionList MenuSupportList;

		public Uniject.CheckBox EnableHttps;
		public Uniject.CheckBox DebugLogging;
		
		/// <summary>
		/// The window covers the screen minus a 10% margin on every side, offset by screenRect's
		/// left and top. Stored strings that do not parse as their enum fall back to fixed defaults
		/// instead of failing.
		/// </summary>
		public PreferencesWindow(Interface.Primitives.IPreferences preferences, QuaviTix.Rect screenRect, float screenWidth, float screenHeight, IApplication application)
		{
			_preferences = preferences;

			// Example: with screenWidth 1000 and screenHeight 600, left is 100, right 900 and
			// width 800; bottom is 60, top 540 and height 480.
			var left = screenWidth / 10f;
			var right = screenWidth - left;
			var bottom = screenHeight / 10f;
			var top = screenHeight - bottom;
			var width = right - left;
			var height = top - bottom;
			var spacingLength = 4f;
			// Half the bottom margin is used as the first row's Y. With the numbers above, that is
			// 30.
			var heightile = bottom / 2;
			// With width 800, labels get (800 - 8) * 0.2 = 158.4 and fields get (800 - 12) * 0.8 =
			// 630.4. So 4 + 158.4 + 4 + 630.4 = 796.8, and a label, a gap and a field fit across
			// one row.
			var titleLabelWidth = (width - (2 * spacingLength)) * .2f;
			var fieldWidth = (width - (3.0f * spacingLength)) * .8f;
			// A row unit is a tenth of the height left after spacing, here (480 - 8) * 0.1 = 47.2.
			// Most single-line rows use half of it.
			var tileHeight = (height - (2 * spacingLength)) * .1f;

			Rect = new QuaviTix.Rect(left + screenRect.Left, bottom + screenRect.Top, width, height);
			Content = new GuiContent() { Text = "Preferences" };

			EngineLabel = new Label
			{
				Content = new GuiContent {Text = "Engine Address"},
				Rect = new QuaviTix.Rect(spacingLength, heightile, titleLabelWidth, tileHeight / 2),
				Enabled = true
			};
			Children.Add(EngineLabel);

			EngineAddress = new TextField
			{
				Text = _preferences.GetString("EngineAddress"),
				Rect = new QuaviTix.Rect(EngineLabel.Rect.Right + spacingLength, EngineLabel.Rect.Y, fieldWidth, tileHeight / 2),
				Enabled = true
			};
			Children.Add(EngineAddress);

			// This row starts exactly at EngineAddress's bottom with no spacing, unlike the rows
			// after it.
			CloudSiteCodeLabel = new Label
			{
				Content = new GuiContent { Text = "Cloud Site Code" },
				Rect = new QuaviTix.Rect(spacingLength, EngineAddress.Rect.Bottom, titleLabelWidth, tileHeight / 2),
				Enabled = true
			};
			Children.Add(CloudSiteCodeLabel);

			CloudSiteCode = new TextField
			{
				Text = _preferences.GetString("CloudSiteCode"),
				Rect = new QuaviTix.Rect(CloudSiteCodeLabel.Rect.Right + spacingLength, CloudSiteCodeLabel.Rect.Y, fieldWidth, tileHeight / 2),
				Enabled = true
			};
			Children.Add(CloudSiteCode);
			
			CachingModeLabel = new Label
			{
				Content = new GuiContent { Text = "Caching Mode" },
				Rect = new QuaviTix.Rect(spacingLength, CloudSiteCodeLabel.Rect.Bottom + spacingLength, titleLabelWidth, tileHeight / 2),
				Enabled = true
			};
			Children.Add(CachingModeLabel);

			// If the stored text does not parse as a CachingMode, CacheAsYouGo is used.
			CachingMode cachingMode;
			if (!_preferences.GetString("CachingMode").ToEnum(out cachingMode))
				cachingMode = CachingMode.CacheAsYouGo;

			// SelectedIndex takes the enum's numeric value directly. It picks the right entry only
			// while GetCachingOptions lists the modes in the order of their values, and the same
			// rule holds for ProductModeList and MenuSupportList.
			CachingModeList = new SelectionList(GetCachingOptions())
			{
				Rect = new QuaviTix.Rect(CachingModeLabel.Rect.Right + spacingLength, CachingModeLabel.Rect.Y, fieldWidth, tileHeight / 2),
				Enabled = true,
				SelectedIndex = (int)cachingMode,
				Columns = 3
			};
			Children.Add(CachingModeList);

			MenuLanguageLabel = new Label
			{
				Content = new GuiContent {Text = "Menu Language"},
				Rect = new QuaviTix.Rect(spacingLength, CachingModeLabel.Rect.Bottom + spacingLength, titleLabelWidth, tileHeight),
				Enabled = true
			};
			Children.Add(MenuLanguageLabel);

			// The product is read before the language list is built because that list's contents
			// depend on it.
			Product productMode;
			if (!_preferences.GetString("ProductFeature").ToEnum(out productMode))
				productMode = Product.English;

			Language languageMode;
			if (!_preferences.GetString("MenuModeStudentL1").ToEnum(out languageMode))
				languageMode = Language.English;
			// The saved language is matched against the options by its short friendly name, the
			// text in each option's Item2, not by enum value.
			var strSavedStudentL1 = languageMode.ToShortFriendlyName();

			var languageOptions = GetLanguageOptions(productMode);
			// The list shares its label's row and is two row units tall to hold several rows of
			// four columns. The product row below is placed from this list's bottom.
			MenuLanguageList = new SelectionList(languageOptions)
			{
				Rect = new QuaviTix.Rect(MenuLanguageLabel.Rect.Right + spacingLength, CachingModeLabel.Rect.Bottom + spacingLength, fieldWidth,
				                       tileHeight * 2),
				Name = "LanguageSelectionList",
				Enabled = true,
				SelectedIndex = languageOptions.IndexOf(x => x.Item2.Equals(strSavedStudentL1), 0),
				Columns = 4
			};
			Children.Add(MenuLanguageList);

			ProductModeLabel = new Label
			{
				Content = new GuiContent {Text = "Product Mode"},
				Rect = new QuaviTix.Rect(spacingLength, MenuLanguageList.Rect.Bottom + spacingLength, titleLabelWidth, tileHeight * 2),
				Enabled = true
			};
			Children.Add(ProductModeLabel);

			var productOptions = GetProductModes();
			ProductModeList = new SelectionList(productOptions)
			{
				Rect = new QuaviTix.Rect(ProductModeLabel.Rect.Right + spacingLength, ProductModeLabel.Rect.Y, fieldWidth, tileHeight / 2),
				Name = "ProductSelectionList",
				Enabled = true,
				SelectedIndex = (int)productMode,
				Columns = 2
			};
			// The handler is attached after the initializer has set SelectedIndex. So the starting
			// selection does not replace the language list that was just chosen from the saved
			// preference.
			ProductModeList.SelectionChanged += OnProductModeChanged;
			Children.Add(ProductModeList);

			AlternateProductLabel = new Label
			{
				Content = new GuiContent { Text = "Other Product" },
				Rect = new QuaviTix.Rect(spacingLength, ProductModeList.Rect.Bottom + spacingLength, titleLabelWidth, tileHeight),
				Enabled = true
			};
			Children.Add(AlternateProductLabel);

			AlternateProduct = new TextField
			{
				Text = _preferences.GetString("AlternateProduct"),
				Rect = new QuaviTix.Rect(AlternateProductLabel.Rect.Right + spacingLength, AlternateProductLabel.Rect.Y, fieldWidth, tileHeight / 2),
				Enabled = true
			};
			Children.Add(AlternateProduct);

			MenuSupportLabel = new Label
			{
				Content = new GuiContent { Text = "Menu Support" },
				Rect = new QuaviTix.Rect(spacingLength, AlternateProduct.Rect.Bottom + spacingLength, titleLabelWidth, tileHeight),
				Enabled = true
			};
			Children.Add(MenuSupportLabel);

			LanguageSupportOptions menuSupportOption;
			// If the stored text does not parse, L1Fade is used.
			if (!_preferences.GetString("MenuModeStudentLanguageSupportOptions").ToEnum(out menuSupportOption))
				menuSupportOption = LanguageSupportOptions.L1Fade;

			MenuSupportList = new SelectionList(GetLanguageSupportOptions())
			{
				Rect = new QuaviTix.Rect(MenuSupportLabel.Rect.Right + spacingLength, MenuSupportLabel.Rect.Y, fieldWidth, tileHeight / 2),
				Enabled = true,
				SelectedIndex = (int) menuSupportOption,
				Columns = 3
			};
			Children.Add(MenuSupportList);

			// Both check boxes are 40 units wider than the label column and stack below the menu
			// support row.
			EnableHttps = new CheckBox("Enable HTTPS")
			{
				Rect = new QuaviTix.Rect(spacingLength, MenuSupportLabel.Rect.Bottom + spacingLength, titleLabelWidth + 40f, tileHeight / 2),
				Enabled = true,
				Checked = _preferences.GetBoolean("EnableHttps")
			};
			Children.Add(EnableHttps);

			DebugLogging = new CheckBox("Send logs to server")
			{
				Rect = new QuaviTix.Rect(spacingLength, EnableHttps.Rect.Bottom + spacingLength, titleLabelWidth + 40f, tileHeight / 2),
				Enabled = true,
				Checked = _preferences.GetBoolean("DebugLogging")
			};
			Children.Add(DebugLogging);

			PersistentDataLabel = new Label
			{
				Content = new GuiContent { Text = "Persistent Data Path:" },
				Rect = new QuaviTix.Rect(spacingLength, DebugLogging.Rect.Bottom + spacingLength, titleLabelWidth, tileHeight),
				Enabled = true
			};
			Children.Add(PersistentDataLabel);

			// Shows the application's persistent data path as label text beside its caption.
			PersistentDataPath = new Label
			{
				Content = new GuiContent { Text = application.PersistentDataPath },
				Rect = new QuaviTix.Rect(PersistentDataLabel.Rect.Right + spacingLength, PersistentDataLabel.Rect.Top, fieldWidth, tileHeight),
				Enabled = true
			};
			Children.Add(PersistentDataPath);

			// The three buttons copy CloseButton's size and Y. Save sits one button-width to
			// CloseButton's left, ClearPrefs sits at the left edge, and Clear Logs follows it
			// after one spacing gap.
			SaveButton = new Button
						{
							Name = "SaveButton",
							Content = new GuiContent {Text = "Save"},
							Rect = new QuaviTix.Rect(CloseButton.Rect.Left - (CloseButton.Rect.Width), CloseButton.Rect.Y, CloseButton.Rect.Width, CloseButton.Rect.Height),
							Enabled = true
						};
			Children.Add(SaveButton);

			ClearPreferencesButton = new Button()
									{
										Name = "ClearPreferencesButton",
										Content = new GuiContent {Text = "ClearPrefs"},
										Rect = new QuaviTix.Rect(spacingLength, CloseButton.Rect.Y, CloseButton.Rect.Width, CloseButton.Rect.Height),
										Enabled = true
									};
			Children.Add(ClearPreferencesButton);

			ClearLogsToUpload = new Button
								{
									Name = "ClearLogsButton",
									Content = new GuiContent {Text = "Clear Logs"},
									Rect = new QuaviTix.Rect(ClearPreferencesButton.Rect.Right + spacingLength, ClearPreferencesButton.Rect.Y, CloseButton.Rect.Width, CloseButton.Rect.Height),
									Enabled = true
								};
			Children.Add(ClearLogsToUpload);
		}

		/// <summary>
		/// Options come in the order Stream, CacheAsYouGo, PreCacheAll. Each pairs the enum value
		/// in Item1 with its display text in Item2.
		/// </summary>
		public static List<Tuple<object, string>> GetCachingOptions()
		{
			return new List<Tuple<object, string>>
			{
				new Tuple<object, string>(CachingMode.Stream, "Streaming"),
				new Tuple<object, string>(CachingMode.CacheAsYouGo, "Cache as you go"),
				new Tuple<object, string>(CachingMode.PreCacheAll, "Pre-cache all media")
			};
		}

		/// <summary>
		/// English comes first and Spanish second. The constructor and OnProductModeChanged both
		/// rely on this order when indexing the list.
		/// </summary>
		private List<Tuple<object, string>> GetProductModes()
		{
			return new List<Tuple<object, string>>
			{
				new Tuple<object, string>(Product.English, "English"),
				new Tuple<object, string>(Product.Spanish, "Spanish"),
			};
		}

		/// <summary>
		/// Builds the menu languages allowed for a product. English and any product without its own
		/// case get every Language, while Spanish gets only English and Spanish.
		/// </summary>
		public static List<Tuple<object, string>> GetLanguageOptions(Product product)
		{
			List<string> menuLanguageOptions;
			switch (product)
			{
				// The default label shares the English branch, so product values not listed fall
				// back to the full language list.
				default:
				case Product.English:
					menuLanguageOptions = Enum.GetNames(typeof (Language)).ToList();
					break;

				case Product.Spanish:
					menuLanguageOptions = new List<string>
						{
							Language.English.ToString(),
							Language.Spanish.ToString()
						};
					break;
			}

			// The sort works on enum names, so the order is alphabetical by name, not by display
			// text or numeric value.
			menuLanguageOptions.Sort();

			//pull values out of string
			var opts = new List<Tuple<object, string>>();
			// Each name is parsed back to a Language so the option carries the enum value and its
			// short friendly name. For Spanish this yields English then Spanish.
			foreach (var languageOption in menuLanguageOptions)
			{
				Language lang;
				languageOption.ToEnum(out lang);
				opts.Add(new Tuple<object, string>(lang, lang.ToShortFriendlyName()));
			}

			return opts;
		}

		public static List<Tuple<object, string>> GetLanguageSupportOptions()
		{
			return new List<Tuple<object, string>>
			{
				new Tuple<object, string>(LanguageSupportOptions.Immersion, "Immersion"),
				new Tuple<object, string>(LanguageSupportOptions.AutotranslateFade, "Autotranslate Fade"),
				new Tuple<object, string>(LanguageSupportOptions.L1Fade, "L1 Fade")
			};
		}

		/// <summary>
		/// Keeps the language list consistent with the chosen product by replacing its options and
		/// choosing that product's own language.
		/// </summary>
		public void OnProductModeChanged(object sender, PopupWindowSelectionChangedEventArgs args)
		{
			// The product is taken from the chosen option's Item1 rather than from the raw index,
			// and converted through int to Product.
			var productMode = (Product)(int)((List<Tuple<object, string>>)ProductModeList.Options)[args.SelectedIndex].Item1;
			// Replacing Options discards the earlier language choice, so a new SelectedIndex is
			// set right after.
			MenuLanguageList.Options = GetLanguageOptions(productMode);

			// An English product selects English and a Spanish product selects Spanish, comparing
			// Item1 and the Language as ints. For Spanish the list is English then Spanish, so
			// index 1 is chosen.
			switch (productMode)
			{
				default:
				case Product.English:
					MenuLanguageList.SelectedIndex = ((List<Tuple<object, string>>)MenuLanguageList.Options).IndexOf(opt => (int)opt.Item1 == (int)Language.English, 0);
					break;
				case Product.Spanish:
					MenuLanguageList.SelectedIndex = ((List<Tuple<object, string>>)MenuLanguageList.Options).IndexOf(opt => (int)opt.Item1 == (int)Language.Spanish, 0);
					break;
			}
		}

		public void Reset()
		{
		}
	}
}
