namespace Imagine.Activities.Test_DecodableBooks__ReadOnYourOwn
{
	/// <summary>
	/// The DecodableBooks state numbers the read-on-your-own test visits, named after the
	/// activity's state methods (values from the activity's [State] numbers and state constants).
	/// </summary>
	public enum WordLookupState
	{
		InitializationState = 1,
		GlossaryWordTutorialReadable = 906,
		GlossaryBoxTutorialReadable = 907,
		ReadGlossaryBoxReadables = 908,
		IntroDecodableRAS = 1301,
		DisplayCoverDecodableRAS = 1302,
		ModelThoughtsDecodableRAS = 1303,
		ReadPageDecodableRAS = 1304,
		LetsGoDecodableRAS = 1305,
		SegmentedSetupDecodableRAS = 1309,
		ClickedWordDecodableRAS = 1310,
		IntroReadableRAS = 2201,
		DisplayCoverReadableRAS = 2202,
		ModelThoughtsReadableRAS = 2203,
		ReadPageReadableRAS = 2204,
		LetsGoReadableRAS = 2205,
		SegmentedSetupReadableRAS = 2209,
	}
}
