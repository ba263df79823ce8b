namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks whether the engine has single sign-on set up; answered by SingleSignOnDetailsResponse.
	/// </summary>
	public class SingleSignOnDetailsRequest : ImagineRequest
	{
	}
}
