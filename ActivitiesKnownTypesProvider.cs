/*
 * Supplies a fixed list of the service request and response message types. The list is built on
 * the first call and kept in a static field, so every later call returns that same list instance.
 */
using System;
using System.Collections.Generic;
using Imagine.Services.RequestsAndResponses;

public static class ActivitiesKnownTypesProvider
{
	/// <summary>
	/// Stays null until the first GetKnownTypes call fills it.
	/// </summary>
	private static List<Type> _knownTypes;

	/// <summary>
	/// Returns the cached list, building it first if it has never been built. Any message type left
	/// out of the initializer below is simply absent from the result.
	/// </summary>
	public static IEnumerable<Type> GetKnownTypes()
	{
		// There is no locking around this check, so two threads calling at the same moment could
		// each build a list; the contents are identical either way.
		if (_knownTypes== null)
		{
			// Mostly request and response pairs, but some requests, such as DeleteGroupRequest,
			// SaveActivityProgressRequest and StoreRecordingsRequest, have no matching response
			// listed, and ListMediaServersByTokenRequest is paired with
			// ListInstitutionMediaServersResponse.
			_knownTypes = new List<Type>
			{
				typeof(AssignStudentsRequest),
				typeof(AssignStudentsResponse),
				typeof(AuthenticationRequest),
				typeof(AuthenticationResponse),
				typeof(CreateGroupRequest),
				typeof(CreateGroupResponse),
				typeof(CreateInstitutionRequest),
				typeof(CreateInstitutionResponse),
				typeof(CreateStudentsRequest),
				typeof(CreateStudentsResponse),
				typeof(CreateUsersRequest),
				typeof(CreateUsersResponse),
				typeof(DeleteGroupRequest),
				typeof(DeleteInstitutionRequest),
				typeof(DeleteUsersRequest),
				typeof(FeatureRequest),
				typeof(FeatureResponse),
				typeof(GetActivityMediaRequest),
				typeof(GetActivityMediaResponse),
				typeof(GetActivityPrintoutRequest),
				typeof(GetActivityPrintoutResponse),
				typeof(GetNextActivityRequest),
				typeof(GetNextActivityResponse),
				typeof(ImagineRequest),
				typeof(ImagineResponse),
				typeof(ListActivitiesRequest),
				typeof(ListActivitiesResponse),
				typeof(ListDataSetsRequest),
				typeof(ListDataSetsResponse),
				typeof(ListGroupsExRequest),
				typeof(ListGroupsExResponse),
				typeof(ListInstitutionsExRequest),
				typeof(ListInstitutionsExResponse),
				typeof(ListMediaServersByTokenRequest),
				typeof(ListInstitutionMediaServersResponse),
				typeof(ListPhotosRequest),
				typeof(ListPhotosResponse),
				typeof(ListSequenceLogEntriesRequest),
				typeof(ListSequenceLogEntriesResponse),
				typeof(ListStudentsExRequest),
				typeof(ListStudentsExResponse),
				typeof(ListLicensedStudentGroupsRequest),
				typeof(ListLicensedStudentGroupsResponse),
				typeof(ListStrandPositionRequest),
				typeof(ListStrandPositionResponse),
				typeof(ListStudentGroupsExRequest),
				typeof(ListStudentGroupsExResponse),
				typeof(ListUnassignedStudentsRequest),
				typeof(ListUnassignedStudentsResponse),
				typeof(ListUsersExRequest),
				typeof(ListUsersExResponse),
				typeof(LogRequest),
				typeof(LogResponse),
				typeof(LoadSettingRequest),
				typeof(LoadSettingResponse),
				typeof(MachineAuthorizationTokenRequest),
				typeof(MachineAuthorizationTokenResponse),
				typeof(PingRequest),
				typeof(PingResponse),
				typeof(RemoveStudentFromUnassignedRequest),
				typeof(SaveActivityProgressRequest),
				typeof(SessionTerminatedRequest),
				typeof(SessionTokenRequest),
				typeof(SessionTokenResponse),
				typeof(RequiredSharedCodeVersionRequest),
				typeof(RequiredSharedCodeVersionResponse),
				typeof(StartStudentRequest),
				typeof(StartStudentResponse),
				typeof(StudentAccountAuthenticationRequest),
				typeof(StudentAuthenticationRequest),
				typeof(StudentAuthenticationResponse),
				typeof(StudentImportDefFileRequest),
				typeof(StudentImportDefResponse),
				typeof(StoreRecordingsRequest),
			};
		}
		// The concrete List is returned as IEnumerable, so callers see the same object that is
		// cached.
		return _knownTypes;
	}
}
