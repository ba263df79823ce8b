namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// The version and date of the shared code (the request/response and business-model types) that
	/// this client was built with. Login sends the version in RequiredSharedCodeVersionRequest and
	/// compares it with the version the engine requires. The values are those of the newest
	/// shared-code revision named in the code's DeprecatedSharedCode attributes.
	/// </summary>
	public static class SharedCodeVersion
	{
		public const string CurrentSharedCodeVersion = "13.5.34.17";

		/// <summary>
		/// Date of that revision, written so that DateTime.Parse reads it the same in every culture.
		/// </summary>
		public const string CurrentSharedCodeDate = "2014-05-19";
	}
}
