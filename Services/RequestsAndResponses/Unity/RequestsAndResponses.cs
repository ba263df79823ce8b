using System;
using System.Security.Cryptography;
using System.Text;
using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses.Unity
{
	/// <summary>
	/// Client-side handling of the engine's authentication responses. The authentication requests
	/// carry only the account name or student number; the engine answers with the account record
	/// and a token, and the password typed by the user is checked here. When the check fails the
	/// account and token are both returned as null, which the login code reports as a wrong name or
	/// password.
	/// </summary>
	public static class RequestsAndResponses
	{
		/// <summary>
		/// Checks a teacher password against the user's PasswordHash from the engine. Gives the user
		/// and token only when the response has a user, a token and a password hash, and the hash
		/// of the given password equals it. A user without a password hash (for example a Windows
		/// authenticated account) cannot log in here.
		/// </summary>
		public static void HandleAuthenticationResponse(AuthenticationResponse response, string password, out UserEx user, out byte[] authenticationToken)
		{
			user = null;
			authenticationToken = null;

			if(response == null || response.User == null || response.Token == null)
			{
				return;
			}

			if(!PasswordMatchesHash(password, response.User.PasswordHash))
			{
				return;
			}

			user = response.User;
			authenticationToken = response.Token;
		}

		/// <summary>
		/// Checks a student password against the student record from the engine. Gives the student
		/// and token only when the response has a student and a token and the password matches:
		/// exactly (case-sensitive) for a student with a password, and only an empty password for a
		/// student without one. A student marked HasPassword whose password did not come with the
		/// record cannot log in.
		/// </summary>
		public static void HandleStudentAuthenticationResponse(StudentAuthenticationResponse response, string password, out StudentEx student, out byte[] authenticationToken)
		{
			student = null;
			authenticationToken = null;

			if(response == null || response.Student == null || response.Token == null)
			{
				return;
			}

			if(!StudentPasswordMatches(response.Student, password))
			{
				return;
			}

			student = response.Student;
			authenticationToken = response.Token;
		}

		private static bool StudentPasswordMatches(StudentEx student, string password)
		{
			var entered = password ?? string.Empty;
			var stored = student.Password ?? string.Empty;

			if(student.HasPassword && stored.Length == 0)
			{
				return false;
			}

			return string.Equals(stored, entered, StringComparison.Ordinal);
		}

		/// <summary>
		/// The stored hash is taken to be SHA-256 of the UTF-8 bytes of the password. No code in
		/// this tree states the engine's hash, so this is the one place to change if it differs.
		/// </summary>
		private static bool PasswordMatchesHash(string password, byte[] passwordHash)
		{
			if(passwordHash == null || passwordHash.Length == 0)
			{
				return false;
			}

			byte[] hash;
			using(var sha = SHA256.Create())
			{
				hash = sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
			}

			if(hash.Length != passwordHash.Length)
			{
				return false;
			}

			for(int i = 0; i < hash.Length; i++)
			{
				if(hash[i] != passwordHash[i])
				{
					return false;
				}
			}

			return true;
		}
	}
}
