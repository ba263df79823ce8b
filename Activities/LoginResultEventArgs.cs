/*
 * Carries the outcome of a login attempt to event handlers. The private constructor means
 * instances come only from the static factories, which fill different fields: success sets
 * LoginType and Token, while failure sets MessageId and, for the Format variants, ExInfo and
 * MessageArgs.
 */
using System;
using Agatha.Common;
using Imagine.Interface.Enum;

namespace Imagine.Activities
{
	public class LoginResultEventArgs : EventArgs
	{
		private LoginResultEventArgs()
		{
		}

		public bool Success { get; private set; }

		public ExceptionInfo ExInfo { get; private set; }

		/// <summary>
		/// String identifier used to look up a message in a localization dictionary
		/// </summary>
		public string MessageId { get; private set; }

		/// <summary>
		/// Value  to be formatted into message specified by MessageId
		/// </summary>
		public object[] MessageArgs { get; private set; }

		public LoginType LoginType { get; private set; }

		public byte[] Token { get; private set; }

		/// <summary>
		/// Success result: MessageId, MessageArgs and ExInfo stay null.
		/// </summary>
		public static LoginResultEventArgs CreateSuccess(LoginType loginType, byte[] token)
		{
			return
				new LoginResultEventArgs
				{
					Success = true,
					LoginType = loginType,
					Token = token
				};
		}

		/// <summary>
		/// Failure without exception details or format arguments: ExInfo and MessageArgs stay null.
		/// </summary>
		public static LoginResultEventArgs CreateFailure(string messageId)
		{
			return
				new LoginResultEventArgs
				{
					Success = false,
					MessageId = messageId
				};
		}

		/// <summary>
		/// Wraps the raw exception in an ExceptionInfo and hands off to the overload below.
		/// </summary>
		public static LoginResultEventArgs CreateFailureFormat(Exception ex, string messageId, params object[] args)
		{
			return CreateFailureFormat(new ExceptionInfo(ex), messageId, args);
		}

		public static LoginResultEventArgs CreateFailureFormat(ExceptionInfo exInfo, string messageId, params object[] args)
		{
			return
				new LoginResultEventArgs
				{
					Success = false,
					ExInfo = exInfo,
					MessageId = messageId,
					MessageArgs = args
				};
		}
	}
}
