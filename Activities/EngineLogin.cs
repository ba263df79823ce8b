/*
 * Logs teachers and students in to an engine through one shared proxy and reports each outcome as
 * a LoginResultEventArgs on the LoginComplete or LoginFailed event. Each public login method calls
 * a private task method. That method points the proxy at the given address, fails early when the
 * device has no network, sends one request and completes a TaskCompletionSource from the proxy's
 * success or error callback. Student logins then chain more requests through CompleteStudentLogin
 * and ProcessStudentLoginResult: list the groups, check the product feature, start the student and
 * compare shared code versions, and only then does SaveLoggedInStudent write session state.
 * Exceptions and error callbacks become message ids through TranslateConnectionFailureMessage, and
 * IsConnectionError decides which failures end a fallback (account name to student number, student
 * to teacher). Each entry point overwrites _engineProxy.ServerName, so every login and ping shares
 * that one proxy setting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Uniject;
using Agatha.Common;
using QuaviTix.Util;
using Imagine.Interface.Enum;
using Imagine.Interface.Static;
using Imagine.Framework;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Services.RequestsAndResponses;
using Imagine.Services.RequestsAndResponses.Unity;
using Imagine.Business.Model;
using QuaviTix.Tasks;
using QuaviTix.Extensions;
namespace Imagine.Activities
{
	/// <summary>
	/// Keeps no per-login state in fields; results reach callers through the two events, the task
	/// returned by Ping, or the bool returned by the two direct student methods.
	/// </summary>
	public class EngineLogin
	{
		#region Constructor

		/// <summary>
		/// Stores the injected services as given. They are used later from proxy callbacks, so they
		/// must stay usable for as long as a request may still answer.
		/// </summary>
		public EngineLogin(
			IEngineProxy engineProxy,
			ILogger logger,
			IPreferences preferences,
			IApplication application,
			ISessionData sessionData,
			ISessionTimes sessionTimes)
		{
			_engineProxy = engineProxy;
			_logger = logger;
			_preferences = preferences;
			_application = application;
			_sessionData = sessionData;
			_sessionTimes = sessionTimes;
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Every request in this class goes through this proxy. Its ServerName is set by each entry
		/// point and read back to build message arguments, so overlapping logins to different
		/// addresses share one value.
		/// </summary>
		private readonly IEngineProxy _engineProxy;
		private readonly ILogger _logger;
		/// <summary>
		/// Read for the ProductFeature setting; written with the student number and cleared of the
		/// log upload retry keys after a student login succeeds.
		/// </summary>
		private readonly IPreferences _preferences;
		private readonly IApplication _application;
		/// <summary>
		/// Written only by SaveLoggedInStudent, and so only after a student login passes the
		/// version check.
		/// </summary>
		private readonly ISessionData _sessionData;
		private readonly ISessionTimes _sessionTimes;

		#endregion

		#region Events

		/// <summary>
		/// For each call to a public login method, one of these two events reports the result once
		/// its task has a result. Handlers get the same args object the task produced, or a fresh
		/// failure in the cases LoginStudentOrTeacher rewrites.
		/// </summary>
		public event EventHandler<LoginResultEventArgs> LoginComplete;
		public event EventHandler<LoginResultEventArgs> LoginFailed;

		/// <summary>
		/// Protected helpers that raise the events; the public methods in this class raise the
		/// events directly instead of calling these.
		/// </summary>
		protected void RaiseLoginComplete(LoginResultEventArgs args)
		{
			LoginComplete.RaiseEvent(this, args);
		}

		protected void RaiseLoginFailed(LoginResultEventArgs args)
		{
			LoginFailed.RaiseEvent(this, args);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Starts LoginTeacherTask and returns at once. When the result is known, Success picks
		/// LoginComplete or LoginFailed, and the event gets the task's args unchanged.
		/// </summary>
		public void 
		LoginTeacher(string teacherUserName, string password, string engineAddress)
		{
			LoginTeacherTask(teacherUserName, password, engineAddress)
			.ContinueWith(x =>
			{
				if (x.Result.Success)
				{
					LoginComplete.RaiseEvent(this, x.Result);
				}
				else
				{
					LoginFailed.RaiseEvent(this, x.Result);
				}
			}, 
			QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>
		/// Reports failures as a result with Success false, not as a faulted task. Both the catch
		/// block and the proxy's error callback call SetResult, so continuations read x.Result
		/// directly.
		/// </summary>
		private Task<LoginResultEventArgs> 
		LoginTeacherTask(string teacherUserName, string password, string engineAddress)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResultEventArgs>();

			try
			{
				// The address is assigned before the reachability check so that even a
				// NoNetworkConnection failure can carry the server name as its message argument.
				_engineProxy.ServerName = engineAddress;
				
				// No network is reported by throwing, so the catch block below produces the
				// result, which translates to WiFiUnavailable.
				if (_application.InternetReachability == NetworkReachability.None)
					throw new NoNetworkConnection();

				_logger.InfoFormat("Requesting engine authentication for user name '{0}'", teacherUserName);
				_engineProxy.ProcessRequest(
				new Request[]
				{
					new AuthenticationRequest
					{
						Account = teacherUserName
					}
				},
				authResponses =>
				{
					UserEx teacher;
					byte[] authenticationToken;
					// The typed password goes with the engine's response into
					// HandleAuthenticationResponse, which hands back the teacher and the token
					// through out parameters. A null teacher is the only failure signal this
					// method checks.
					var authResponse = authResponses.Get<AuthenticationResponse>();
					Imagine.Services.RequestsAndResponses.Unity.RequestsAndResponses.HandleAuthenticationResponse(authResponse, password, out teacher, out authenticationToken);

					if (teacher != null)
					{
						_logger.InfoFormat("Authentication successful for user '{0} {1}' and account '{2}'", teacher.FirstName, teacher.LastName, teacher.Account);
						// The token returned here goes into the success args so the caller can
						// authenticate later requests.
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateSuccess(LoginType.Teacher, authenticationToken));
					}
					else
					{
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("TeacherNameIncorrect"));
					}

				},
				ex =>
				{
					object[] messageArgs;
					// Example: an ExceptionInfo whose Type is the full name of
					// CantResolveHostException gives UnknownServer, with the current server name
					// as the only argument.
					string messageId = TranslateConnectionFailureMessage(ex.ExceptionInfo, out messageArgs);
					taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, messageId, messageArgs));
					_logger.ErrorFormat("TeacherAuthenticationRequest exception: type: {0}, message: {1}, stack: {2}",
										 ex.ExceptionInfo.Type, ex.ExceptionInfo.Message, ex.ExceptionInfo.StackTrace);
				});
			}
			catch (Exception ex)
			{
				object[] messageArgs;
				string messageId = TranslateConnectionFailureMessage(ex, out messageArgs);
				taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new ExceptionInfo(ex), messageId, messageArgs));
				_logger.Error("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
			}

			return taskCompletionSource.Task;
		}


		/// <summary>
		/// The token argument becomes the ResponseDetails of the single sign-on request. Apart from
		/// the warning log, this method works the same way as LoginTeacher.
		/// </summary>
		public void 
		LoginTeacherWithToken(string token, string signature, string engineAddress)
		{
			_logger.Warning("Login with Token");
			LoginTeacherWithTokenTask(token, signature, engineAddress)
			.ContinueWith(x =>
			{
				if (x.Result.Success)
				{
					LoginComplete.RaiseEvent(this, x.Result);
				}
				else
				{
					LoginFailed.RaiseEvent(this, x.Result);
				}
			}, 
			QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}
		
		private Task<LoginResultEventArgs> 
		LoginTeacherWithTokenTask(string responseDetails, string signature, string engineAddress)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResultEventArgs>();
			
			try
			{
				_engineProxy.ServerName = engineAddress;
				
				if (_application.InternetReachability == NetworkReachability.None)
				{
					throw new NoNetworkConnection();
				}
				
				_logger.InfoFormat("Requesting single sign on engine authentication");
				_engineProxy.ProcessRequest(
					new Request[]
					{
						new SingleSignOnLoginUserRequest
						{
							ResponseDetails = responseDetails,
							Signature = signature
						}
					},
					authResponses =>
					{
						// User and token both come from the same SingleSignOnLoginUserResponse. A
						// null user becomes InvalidTokenProvided, and the token is not examined on
						// that path.
						var user = authResponses.Get<SingleSignOnLoginUserResponse>().User;
						byte[] authenticationToken = authResponses.Get<SingleSignOnLoginUserResponse>().Token;
						
						if (user != null)
						{
							_logger.InfoFormat("Authentication successful for user '{0} {1}' and account '{2}'", user.FirstName, user.LastName, user.Account);
							taskCompletionSource.SetResult(LoginResultEventArgs.CreateSuccess(LoginType.Teacher, authenticationToken));
						}
						else
						{
							taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("InvalidTokenProvided"));
						}
						
					},
					ex =>
					{
						object[] messageArgs;
						string messageId = TranslateConnectionFailureMessage(ex.ExceptionInfo, out messageArgs);
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, messageId, messageArgs));
						_logger.ErrorFormat("TeacherAuthenticationRequest exception: type: {0}, message: {1}, stack: {2}",
						                    ex.ExceptionInfo.Type, ex.ExceptionInfo.Message, ex.ExceptionInfo.StackTrace);
					});
			}
			catch (Exception ex)
			{
				object[] messageArgs;
				string messageId = TranslateConnectionFailureMessage(ex, out messageArgs);
				taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new ExceptionInfo(ex), messageId, messageArgs));
				_logger.Error("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
			}
			
			return taskCompletionSource.Task;
		}

		/// <summary>
		/// Shaped like LoginTeacherWithToken. A valid token is not enough here, because success
		/// also depends on the group, feature, start and version steps in CompleteStudentLogin.
		/// </summary>
		public void
		LoginStudentWithToken(string token, string signature, string engineAddress)
		{		
			LoginStudentWithTokenTask(token, signature, engineAddress)
			.ContinueWith(x =>
			{
				if (x.Result.Success)
				{
					LoginComplete.RaiseEvent(this, x.Result);
				}
				else
				{
					LoginFailed.RaiseEvent(this, x.Result);
				}
			}, 
			QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}

		private Task<LoginResultEventArgs> 
		LoginStudentWithTokenTask(string responseDetails, string signature, string engineAddress)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResultEventArgs>();
			
			try
			{
				_engineProxy.ServerName = engineAddress;
				
				if (_application.InternetReachability == NetworkReachability.None)
				{
					throw new NoNetworkConnection();
				}
				
				_logger.InfoFormat("Requesting engine authentication for student with token request.");
				_engineProxy.ProcessRequest(
					new Request[]
					{
						new SingleSignOnLoginStudentRequest
						{
							ResponseDetails = responseDetails,
							Signature = signature
						}
					},
				responses =>
				{
					var student = responses.Get<SingleSignOnLoginStudentResponse>().Student;
					byte[] authenticationToken = responses.Get<SingleSignOnLoginStudentResponse>().Token;

					// A student in the response only shows that the token was accepted. This
					// task's result waits for the CompleteStudentLogin chain and takes its args
					// unchanged.
					if (student != null)
					{
						CompleteStudentLogin(student, authenticationToken).ContinueWith( x =>
						{
							taskCompletionSource.SetResult(x.Result);
						}, TaskContinuationOptions.ExecuteSynchronously);
					}
					else
					{
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("StudentInvalidToken"));
					}

				},
				ex =>
				{
					// Connection errors are translated and logged. Any other error also completes
					// the task with its translated message, so LoginFailed is raised.
					if(IsConnectionError(ex.ExceptionInfo))
					{
						object[] messageArgs;
						string messageId = TranslateConnectionFailureMessage(ex.ExceptionInfo, out messageArgs);
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, messageId, messageArgs));
						_logger.ErrorFormat("Student Token login exception: type: {0}, message: {1}, stack: {2}", ex.ExceptionInfo.Type, ex.ExceptionInfo.Message, ex.ExceptionInfo.StackTrace);
					}
					else
					{
						object[] messageArgs;
						string messageId = TranslateConnectionFailureMessage(ex.ExceptionInfo, out messageArgs);
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, messageId, messageArgs));
					}
				});
			}
			catch (Exception ex)
			{
				object[] messageArgs;
				string messageId = TranslateConnectionFailureMessage(ex, out messageArgs);
				taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new ExceptionInfo(ex), messageId, messageArgs));
				_logger.Error("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
			}
			
			return taskCompletionSource.Task;
		}

		/// <summary>
		/// The returned bool is only the out value set while the request is being set up. It is
		/// false when that setup threw, and true even if the login later fails, so the events
		/// report the real outcome.
		/// </summary>
		public bool LoginStudentAccountName(string studentAccountName, string password, string engineAddress)
		{
			bool loginSuccess;

			LoginStudentAccountNameTask(studentAccountName, password, engineAddress, out loginSuccess)
				.ContinueWith(x =>
				{
					if (x.Result.Success)
					{
						LoginComplete.RaiseEvent(this, x.Result);
					}
					else
					{
						LoginFailed.RaiseEvent(this, x.Result);
					}
				}, 
				QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);

			return loginSuccess;
		}

		private Task<LoginResultEventArgs>
		LoginStudentAccountNameTask(string studentAccountName, string password, string engineAddress, out bool loginSuccess)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResultEventArgs>();
			// Starts true and is cleared only in the catch block; the asynchronous callbacks
			// cannot change it, because the out value is fixed when the method returns.
			loginSuccess = true;

			try
			{
				_engineProxy.ServerName = engineAddress;
				
				if (_application.InternetReachability == NetworkReachability.None)
					throw new NoNetworkConnection();

				_logger.InfoFormat("Requesting engine authentication for student account '{0}'", studentAccountName);
				_engineProxy.ProcessRequest(
					new Request[]
					{
						new StudentAccountAuthenticationRequest
						{
							StudentAccount = studentAccountName
						}
					},
				responses =>
				{
                    StudentEx student;
					byte[] authenticationToken;
					var studentAuthResponse = responses.Get<StudentAuthenticationResponse>();
					// The same password handling as the teacher route, but it yields a StudentEx;
					// a null student becomes StudentNameIncorrect.
					Imagine.Services.RequestsAndResponses.Unity.RequestsAndResponses.HandleStudentAuthenticationResponse(studentAuthResponse, password, out student, out authenticationToken);

                    if (student != null)
                    {
                        CompleteStudentLogin(student, authenticationToken).ContinueWith(x =>
                        {
                            taskCompletionSource.SetResult(x.Result);
                        }, QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
                    }
                    else
                    {
                        taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("StudentNameIncorrect"));
                    }

				},
				ex =>
				{
					// A connection error ends the attempt here. Any other error, including
					// ServiceNotListeningException and UnsupportedFeatureException
					// (IsConnectionError does not list them), leads to the student-number retry
					// with the same name and password.
					if(IsConnectionError(ex.ExceptionInfo))
					{
						object[] messageArgs;
						string messageId = TranslateConnectionFailureMessage(ex.ExceptionInfo, out messageArgs);
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, messageId, messageArgs));
						_logger.ErrorFormat("StudentAccountAuthenticationRequest exception: type: {0}, message: {1}, stack: {2}", 
											 ex.ExceptionInfo.Type, ex.ExceptionInfo.Message, ex.ExceptionInfo.StackTrace);
					}
					else
					{
						_logger.Warning("Student account name login failed, likely not supported.  Attempting to log in with student number.");

						// if there was not a connection error, we'll try again with the StudentNumber rather than the account name
						bool success;
						// The retry's own out flag is not used. Its task result, success or
						// failure, becomes this task's result, so after a failed retry the caller
						// sees student-number messages such as StudentNumberIncorrect.
						LoginStudentNumberTask(studentAccountName, password, engineAddress, out success)
							.ContinueWith(x =>
											{
												taskCompletionSource.SetResult(x.Result);
											}, QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
					}
				});
			}
			catch (Exception ex)
			{
				object[] messageArgs;
				string messageId = TranslateConnectionFailureMessage(ex, out messageArgs);
				taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new ExceptionInfo(ex), messageId, messageArgs));
				_logger.Error("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
				loginSuccess = false;
			}

			return taskCompletionSource.Task;
		}

		/// <summary>
		/// Same contract as LoginStudentAccountName: the bool shows only whether setting up the
		/// request threw, and the events report whether the student got in.
		/// </summary>
		public bool LoginStudentNumber(string studentNumber, string password, string engineAddress)
		{
			bool loginSuccess;
			LoginStudentNumberTask(studentNumber, password, engineAddress, out loginSuccess)
				.ContinueWith(x =>
				{
					if (x.Result.Success)
					{
						LoginComplete.RaiseEvent(this, x.Result);
					}
					else
					{
						LoginFailed.RaiseEvent(this, x.Result);
					}
				}, 
				QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);

			return loginSuccess;
		}

		/// <summary>
		/// Called directly by LoginStudentNumber and as the fallback of
		/// LoginStudentAccountNameTask. It is the last student attempt, so its error callback
		/// translates every error and does not retry.
		/// </summary>
		private Task<LoginResultEventArgs>
		LoginStudentNumberTask(string studentNumber, string password, string engineAddress, out bool loginSuccess)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResultEventArgs>();
			loginSuccess = true;

			try
			{
				_engineProxy.ServerName = engineAddress;
				
				if (_application.InternetReachability == NetworkReachability.None)
					throw new NoNetworkConnection();

				_logger.InfoFormat("Requesting engine authentication for student number '{0}'", studentNumber);
				_engineProxy.ProcessRequest(
					new Request[]
					{
						new StudentAuthenticationRequest
						{
							StudentNumber = studentNumber
						}
					},
				responses =>
				{
					StudentEx student;
					byte[] authenticationToken;
					var studentAuthResponse = responses.Get<StudentAuthenticationResponse>();
					Imagine.Services.RequestsAndResponses.Unity.RequestsAndResponses.HandleStudentAuthenticationResponse(studentAuthResponse, password, out student, out authenticationToken);

					if (student != null)
					{
						CompleteStudentLogin(student, authenticationToken).ContinueWith(x =>
						{
							taskCompletionSource.SetResult(x.Result);
						}, QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
					}
					else
					{
						taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("StudentNumberIncorrect"));
					}

				},
				ex =>
				{
					// Connection and non-connection errors alike are translated and logged here;
					// nothing further is tried.
					object[] messageArgs;
					string messageId = TranslateConnectionFailureMessage(ex.ExceptionInfo, out messageArgs);
					taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, messageId, messageArgs));
					_logger.ErrorFormat("StudentAuthenticationRequest exception: type: {0}, message: {1}, stack: {2}", 
										 ex.ExceptionInfo.Type, ex.ExceptionInfo.Message, ex.ExceptionInfo.StackTrace);
				});
			}
			catch (Exception ex)
			{
				object[] messageArgs;
				string messageId = TranslateConnectionFailureMessage(ex, out messageArgs);
				taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex, messageId, messageArgs));
				_logger.Error("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
				loginSuccess = false;
			}

			return taskCompletionSource.Task;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Finishes a login once the student is authenticated. First it lists the student's groups
		/// with the licensed-groups request. On any error other than ConnectToHostException it
		/// calls itself once with compatibilityMode true, which uses the plain group list instead.
		/// That second call does not recurse again, because in compatibility mode such an error
		/// becomes LoginError. A successful listing is followed by the feature check and then by
		/// ProcessStudentLoginResult, which sets the final result.
		/// </summary>
		private Task<LoginResultEventArgs>
		CompleteStudentLogin(StudentEx student, byte[] studentAuthenticationToken, bool compatibilityMode=false)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResultEventArgs>();

			try
			{
				Request[] requests;
				// The flag chooses the request here and the response type that
				// ProcessStudentLoginResult reads later. It is passed along so the two always
				// match.
				if(compatibilityMode)
				{
					requests = new Request[1]
                    {
                            new ListStudentGroupsRequest {AuthenticationToken = studentAuthenticationToken}
                    };
				}
				else
				{
					requests = new Request[1]
					{
						new ListLicensedStudentGroupsRequest {AuthenticationToken = studentAuthenticationToken }
					};
				}

                _engineProxy.ProcessRequest(
						requests,
						listGroupResponses =>
						{
							_logger.InfoFormat("Authentication successful for student name '{0} {1}' and ID '{2}'", student.FirstName, student.LastName, student.ID);
							// The feature request is sent only after the groups have been listed.
							// listGroupResponses is captured, so the same group data is used
							// whichever feature callback runs.
							FeatureRequest featureRequest = CreateFeatureRequest();
							_engineProxy.ProcessRequest(
								new Request[] { featureRequest },
								featureResponses =>
								{
									// If the engine answers but does not support the feature, the
									// login ends with UnsupportedFeature and the server name as
									// argument. LoginStudentOrTeacher recognises that id and does
									// not try the teacher route.
									if (!FeatureIsSupported(featureResponses))
									{
										LogFailedFeatureRequest();
										taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(CreateFailedRequestExceptionInfo(), "UnsupportedFeature", _engineProxy.ServerName));
									}
									else
									{
										ProcessStudentLoginResult(listGroupResponses, 
										                          taskCompletionSource, 
										                          student, 
										                          studentAuthenticationToken, 
										                          compatibilityMode);
									}
								},
								featureError =>
								{
									if (FeatureRequestIsConfigured(featureError.ExceptionInfo))
									{
										taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(CreateFailedRequestExceptionInfo(), "UnsupportedFeature", _engineProxy.ServerName));
									}
									else
									{
										ProcessStudentLoginResult(listGroupResponses, 
										                          taskCompletionSource, 
										                          student, 
										                          studentAuthenticationToken, 
										                          compatibilityMode);
									}
								});
						},
						ex =>
						{

							// Only ConnectToHostException ends the chain at this point. The type
							// is matched by comparing its full name with ExceptionInfo.Type.
							if (ex.ExceptionInfo.Type == typeof (ConnectToHostException).ToString())
							{
								taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, "CantConnectToServer", _engineProxy.ServerName));
							}
							else
							{
								if (compatibilityMode)
								{
									taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, "LoginError", ex.ExceptionInfo.Message));
								}
								else
								{
									CompleteStudentLogin(student, studentAuthenticationToken, true).ContinueWith(x =>
		                                                                                             {
		                                                                                             	taskCompletionSource.SetResult(x.Result);
		                                                                                             },
		                                                                                             QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
									// Returning here skips the log line below. If the
									// compatibility attempt fails too, its own error callback
									// reaches that log line.
									return;
								}
							}

							_logger.Error("ListStudentGroupsRequest exception: " + ex.ExceptionInfo.Message + ", stack: " + ex.ExceptionInfo.StackTrace);

						});
			}
			catch (Exception ex)
			{
				// Catches exceptions thrown while the first request is being set up, which
				// otherwise would leave the task without a result.
				object[] messageArgs;
				string messageId = TranslateConnectionFailureMessage(ex, out messageArgs);
				taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex, messageId, messageArgs));
				_logger.ErrorFormat("ProcessRequest exception: type: {0}, message: {1}, stack: {2}", ex.GetType(), ex.Message, ex.StackTrace);
			}

			return taskCompletionSource.Task;
		}

        /// <summary>
        /// Chooses the group to start the student in and finishes the chain with two requests:
        /// start the student, then check the shared code version. In compatibility mode the first
        /// listed group is used. Otherwise it is the first group whose CanRunStudent is true: for
        /// groups [A false, B true, C true] B is chosen, and for [A false] the result is
        /// LicenseLimitExceeded rather than StudentNotInAnyGroup.
        /// </summary>
        private void ProcessStudentLoginResult(ReceivedResponses listGroupResponses, TaskCompletionSource<LoginResultEventArgs> taskCompletionSource, 
                                                StudentEx student, byte[] studentAuthenticationToken, bool compatibilityMode)
        {
            long studentGroupId;
            if(compatibilityMode)
            {
                var listGroup = listGroupResponses.Get<ListStudentGroupsResponse>();
                // An empty group list fails before any start request is sent, in either mode.
                if (!listGroup.StudentGroups.Any())
                {
                    taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("StudentNotInAnyGroup"));
                    return;
                }

                studentGroupId = listGroup.StudentGroups.First().GroupID;
            }
            else
            {
                var listGroup = listGroupResponses.Get<ListLicensedStudentGroupsResponse>();
                if (!listGroup.StudentGroups.Any())
                {
                    taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("StudentNotInAnyGroup"));
                    return;
                }

                if (!listGroup.StudentGroups.Any(sg => sg.CanRunStudent))
                {
                    taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("LicenseLimitExceeded"));
                    return;
                }

                // The first group
                var groupLicense = listGroup.StudentGroups.First(sg => sg.CanRunStudent);
                studentGroupId = groupLicense.GroupID;
            }

            // The token from the authentication step is sent again here, and the start request
            // names both the student and the chosen group.
            var startStudentRequest = new StartStudentRequest
				                      {
				                      	AuthenticationToken = studentAuthenticationToken,
				                      	StudentId = student.ID,
				                      	GroupId = studentGroupId,
                                        LegacyAuthentication = true,
				                      };

            _engineProxy.ProcessRequest(
					new Request[] { startStudentRequest },
                    startStudentResponses =>
                    {
                        var startStudentResponse = startStudentResponses.Get<StartStudentResponse>();

                        // A null start token is reported as LoginError with an InvalidStartToken
                        // exception info, and the version request is not sent.
                        if (startStudentResponse.Token != null)
                        {
                            _logger.InfoFormat("Student start token acquired for student name '{0} {1}' and ID '{2}'", student.FirstName, student.LastName, student.ID);
                            
                            // Built with System.Version, so CurrentSharedCodeVersion has to be a
                            // dotted numeric string such as 2.5.1.
                            Version clientRequiredVersion = new Version(SharedCodeVersion.CurrentSharedCodeVersion);
                            _engineProxy.ProcessRequest(
                                    new Request[]
                                    {
                                        new RequiredSharedCodeVersionRequest
                                        {
                                                AuthenticationToken = studentAuthenticationToken,
                                                ClientSharedCodeVersion = SharedCodeVersion.CurrentSharedCodeVersion
                                        }
                                    },
                                    requiredVersionResponses =>
                                    {
                                        var requiredVersionResponse = requiredVersionResponses.Get<RequiredSharedCodeVersionResponse>();
                                        DateTime clientCurrentSessionDate = DateTime.Parse(SharedCodeVersion.CurrentSharedCodeDate);
                                        // When the engine sends no date, the client's own date is
                                        // used instead. The difference is then zero, so a newer
                                        // client passes the date test.
                                        DateTime engineCurrentSessionDate = requiredVersionResponse.CurrentSharedCodeDate != null ? DateTime.Parse(requiredVersionResponse.CurrentSharedCodeDate) : clientCurrentSessionDate;
                                        Version engineRequiredVersion = new Version(requiredVersionResponse.RequiredVersion);
                                        TimeSpan maxAllowedDaysDifference = TimeSpan.FromDays(182);
                                        
                                        // Accepted when the versions are equal, or when the client
                                        // is newer and its shared code date is at most 182 days
                                        // after the engine's. Examples: client 3.2 against engine
                                        // 3.1 with dates 59 days apart succeeds; the same versions
                                        // 200 days apart give ServerOutOfDate; client 3.1 against
                                        // engine 3.2 gives ClientOutOfDate whatever the dates. An
                                        // engine date later than the client's gives a negative
                                        // difference, which also passes.
                                        if (clientRequiredVersion.CompareTo(engineRequiredVersion) == 0 || (clientRequiredVersion.CompareTo(engineRequiredVersion) > 0 && (clientCurrentSessionDate - engineCurrentSessionDate <= maxAllowedDaysDifference)))
                                        {
                                            // Session state is written before SetResult, so it is
                                            // already in place when the continuation raises
                                            // LoginComplete.
                                            SaveLoggedInStudent(student, startStudentResponse);
                                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateSuccess(LoginType.Student, studentAuthenticationToken));
                                        }
                                        else if (clientRequiredVersion.CompareTo(engineRequiredVersion) < 0)
                                        {
                                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("ClientOutOfDate"));
                                            _logger.InfoFormat("Engine requires shared code version '{0}'. This client requires shared code version '{1}'. Update the client.", engineRequiredVersion, clientRequiredVersion);
                                        }
                                        else
                                        {
                                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new ServerOutOfDate(), "ServerOutOfDate", clientRequiredVersion));
                                            _logger.InfoFormat("Engine requires shared code version '{0}'. This client requires shared code version '{1}'. Server is {2} days older than client. Update the server.", engineRequiredVersion, clientRequiredVersion, (clientCurrentSessionDate - engineCurrentSessionDate).TotalDays);
                                        }
                                    },
                                    requiredVersionError =>
                                    {
                                        // An engine that rejects this request with 400 Bad Request
                                        // in the message is reported as ServerOutOfDate, with the
                                        // client version as argument.
                                        if (requiredVersionError.ExceptionInfo.Message.IndexOf("400 Bad Request", StringComparison.InvariantCultureIgnoreCase) >= 0)
                                        {
                                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new ServerOutOfDate(), "ServerOutOfDate", clientRequiredVersion));
                                            _logger.InfoFormat("Old engine does not report shared code version. This client requires shared code version '{0}'. Update the server.", clientRequiredVersion);
                                        }
                                        else if (requiredVersionError.ExceptionInfo.Message.ToLower().Contains("licenselimit"))
                                        {
                                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("LicenseLimitExceeded"));
                                        }
                                        else
                                        {
                                            _logger.Error("RequiredSharedCodeVersionRequest exception: " + requiredVersionError.ExceptionInfo.Message + ", stack: " + requiredVersionError.ExceptionInfo.StackTrace);
                                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(requiredVersionError.ExceptionInfo, "LoginError", requiredVersionError.ExceptionInfo.Message));
                                        }
                                    });
                        }
                        else
                        {
                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(new InvalidStartToken(), "LoginError", "Invalid start token."));
                        }
                    },
                    ex =>
                    {
                        // Start errors map as follows: ConnectToHostException gives
                        // CantConnectToServer with the server name, a message containing
                        // licenselimit gives LicenseLimitExceeded, and anything else gives
                        // LoginError with the raw message. Every case is logged below.
                        if (ex.ExceptionInfo.Type == typeof(ConnectToHostException).ToString())
                        {
                            taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, "CantConnectToServer", _engineProxy.ServerName));
                        }
                        else if (ex.ExceptionInfo.Message.ToLower().Contains("licenselimit"))
                        {
                        	taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailure("LicenseLimitExceeded"));
                        }
                        else
                        {
                        	taskCompletionSource.SetResult(LoginResultEventArgs.CreateFailureFormat(ex.ExceptionInfo, "LoginError", ex.ExceptionInfo.Message));
                        }
                        
                        _logger.Error("SendStartStudentRequest exception: " + ex.ExceptionInfo.Message + ", stack: " + ex.ExceptionInfo.StackTrace);
                    });
        }

		/// <summary>
		/// Student and Other both take the student token route; every other LoginType, Teacher
		/// included, takes the teacher token route.
		/// </summary>
		public void LoginWithToken(string token, string tokenSignature, LoginType loginType, string engineAddress)
        {
            if (loginType == LoginType.Student || loginType == LoginType.Other)
            {
                LoginStudentWithToken(token, tokenSignature, engineAddress);
            }
            else
            {
                LoginTeacherWithToken(token, tokenSignature, engineAddress);
            }
        }

		/// <summary>
		/// Tries the credentials as a student first, by account name and then by student number
		/// through the fallback in LoginStudentAccountNameTask, and only after that as a teacher.
		/// The teacher attempt is skipped when the student failure is a connection error, a license
		/// limit or an unsupported feature; those failures are raised as they stand. The out flag
		/// is not used here.
		/// </summary>
		public void LoginStudentOrTeacher(string login, string password, string engine)
		{
            bool loginSuccess;

            LoginStudentAccountNameTask(login, password, engine, out loginSuccess) 
                    .ContinueWith(studentResult =>
                    {
                        if (studentResult.Result.Success)
                        {
                            LoginComplete.RaiseEvent(this, studentResult.Result);
                        }
                        else if (IsConnectionError(studentResult.Result.ExInfo))
                        {
                            LoginFailed.RaiseEvent(this, studentResult.Result);
                        }
                        else if (IsLicenseLimitExceededError(studentResult.Result))
                        {
                        	// A fresh LicenseLimitExceeded failure replaces the student result, so
                        	// the event args carry that message id with none of the original
                        	// exception info.
                        	LoginFailed.RaiseEvent(this, LoginResultEventArgs.CreateFailure("LicenseLimitExceeded"));
                        }
						else if (IsUnsupportedFeatureError(studentResult.Result))
						{
							LoginFailed.RaiseEvent(this, studentResult.Result);
						}
                        else
                        {
                            // Any other student failure, such as StudentNameIncorrect or
                            // StudentNumberIncorrect, leads to a teacher login with the same name
                            // and password.
                            LoginTeacherTask(login, password, engine)
                                    .ContinueWith(teacherResult =>
                                    {
                                        if (teacherResult.Result.ExInfo != null)
                                            _logger.ErrorFormat("LoginTeacherOrStudent: Result exception info type: {0}", teacherResult.Result.ExInfo.Type);
                                        if (teacherResult.Result.Success)
                                        {
                                            LoginComplete.RaiseEvent(this, teacherResult.Result);
                                        }
                                        else
                                        {
                                            // Every teacher failure is reported as
                                            // AccountNameIncorrect, so the caller gets one message
                                            // for a name that neither route accepted; the
                                            // teacher's ExInfo type is only logged above.
                                            LoginFailed.RaiseEvent(this, LoginResultEventArgs.CreateFailure("AccountNameIncorrect"));
                                        }
                                    }, 
                                    QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
                        }
                    }, 
                        QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>
		/// Checks that an engine answers at the given address, for the server-name field of the login
		/// screen. No one is logged in: a reply means success, and a failure carries the same message
		/// id as a failed login would.
		/// </summary>
		public Task<LoginResult> Ping(string engineAddress)
		{
			var taskCompletionSource = new TaskCompletionSource<LoginResult>();

			try
			{
				_engineProxy.ServerName = engineAddress;

				if (_application.InternetReachability == NetworkReachability.None)
					throw new NoNetworkConnection();

				_logger.InfoFormat("Pinging engine '{0}'", engineAddress);
				// Any reply counts as success; the content of the response is not examined.
				_engineProxy.ProcessRequest(
					new Request[] { new PingRequest() },
					pingResponses => SetLoginResultSuccess(taskCompletionSource),
					ex =>
					{
						// A failed ping uses the same message ids as a failed login, wrapped in a
						// LoginResult of type Other with no token.
						taskCompletionSource.SetResult(TranslateConnectionFailureMessageToLoginResult(ex.ExceptionInfo));
						_logger.ErrorFormat("PingRequest exception: type: {0}, message: {1}, stack: {2}",
											 ex.ExceptionInfo.Type, ex.ExceptionInfo.Message, ex.ExceptionInfo.StackTrace);
					});
			}
			catch (Exception ex)
			{
				taskCompletionSource.SetResult(TranslateConnectionFailureMessageToLoginResult(new ExceptionInfo(ex)));
				_logger.Error("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
			}

			return taskCompletionSource.Task;
		}

		/// <summary>
		/// Compares the ProductFeature preference exactly and case-sensitively: English sets
		/// NeedEnglish, Spanish sets NeedSpanish, and any other value, or null, leaves both false.
		/// </summary>
		private FeatureRequest CreateFeatureRequest() {
			string requestedFeature = _preferences.GetString("ProductFeature");
			FeatureRequest request = new FeatureRequest() {
				NeedEnglish = "English".Equals(requestedFeature),
				NeedSpanish = "Spanish".Equals(requestedFeature) };
			return request;
		}

		/// <summary>
		/// Null responses count as supported; otherwise the engine's FeaturesAreSupported flag
		/// decides.
		/// </summary>
		private bool FeatureIsSupported(ReceivedResponses featureResponses) {
			if (featureResponses == null) {
				return true;
			}
			var featureResponse = featureResponses.Get<FeatureResponse>();
			return featureResponse.FeaturesAreSupported;
		}
		
		private bool FeatureRequestIsConfigured(ExceptionInfo featureExceptionInfo) {
			return false;
		}

		private void LogFailedFeatureRequest() {
			_logger.ErrorFormat("Unsupported Feature error. The engine doesn't support " + 
				_preferences.GetString("ProductFeature"));
		}

		private ExceptionInfo CreateFailedRequestExceptionInfo() {
			return new ExceptionInfo(new UnsupportedFeatureException());
		}

		/// <summary>
		/// Completes a ping task with a bare success result that has no login type, message or
		/// token.
		/// </summary>
		private void SetLoginResultSuccess(TaskCompletionSource<LoginResult> tcs) {
			tcs.SetResult(new LoginResult(){Success = true});
		}

		/// <summary>
		/// Adapts the message translation to the LoginResult type that Ping returns: Success is
		/// false, the type is Other, and the token is null.
		/// </summary>
		private LoginResult TranslateConnectionFailureMessageToLoginResult(ExceptionInfo exceptionInfo) {
			object[] messageArgs;
			string messageId = TranslateConnectionFailureMessage(exceptionInfo, out messageArgs);
			LoginResult result = new LoginResult(false, LoginType.Other, messageId, messageArgs, (byte[])null);
			return result;
		}
			

		/// <summary>
		/// Wraps the exception in an ExceptionInfo so that both overloads share one mapping.
		/// </summary>
		private string TranslateConnectionFailureMessage(Exception ex, out object[] messageArgs)
		{
			return TranslateConnectionFailureMessage(new ExceptionInfo(ex), out messageArgs);
		}

		/// <summary>
		/// Maps an exception type, compared by full name with ExceptionInfo.Type, to a message id.
		/// Known connection types get the current server name as their only argument:
		/// ConnectToHostException gives CantConnectToServer with that address. Any other type gives
		/// LoginError with the exception's own message as the argument. ServerName is read when
		/// this runs, so it reflects the most recent entry point.
		/// </summary>
		private string TranslateConnectionFailureMessage(ExceptionInfo exInfo, out object[] messageArgs)
		{
			messageArgs = new object[] { _engineProxy.ServerName };

			if (exInfo.Type == typeof (NoNetworkConnection).ToString())
			{
				return "WiFiUnavailable";
			} 
			if (exInfo.Type == typeof (ServiceNameInvalidException).ToString())
			{
				return "ServerNameInvalidFormat";
			} 
			if (exInfo.Type == typeof (ConnectToHostException).ToString())
			{
				return "CantConnectToServer";
			} 
			if (exInfo.Type == typeof (CantResolveHostException).ToString())
			{
				return "UnknownServer";
			} 
			// Three different types all give the same EngineNotResponding id.
			if (exInfo.Type == typeof (ServiceBusyException).ToString() 
				|| exInfo.Type == typeof (ServiceNotListeningException).ToString() 
				|| exInfo.Type == typeof (NetworkTimeout).ToString())
			{
				return "EngineNotResponding";
			} 
			if (exInfo.Type == typeof (System.Security.SecurityException).ToString())
			{
				return "SSOSessionExpired";
			}
			if (exInfo.Type == typeof (UnsupportedFeatureException).ToString())
			{
				return "UnsupportedFeature";
			}
			
			// If we have nothing to translate to, return the ExceptionInfo message.
			messageArgs = new object[] { exInfo.Message };
			return "LoginError";
		}

		/// <summary>
		/// Decides which failures stop a fallback. ServiceNotListeningException and
		/// UnsupportedFeatureException have their own message ids in
		/// TranslateConnectionFailureMessage but return false here, so in the account-name flow
		/// they lead to the student-number retry.
		/// </summary>
		private bool IsConnectionError(ExceptionInfo exInfo)
		{
			if (exInfo == null)
			{
				return false;
			}

			if (exInfo.Type == typeof (NoNetworkConnection).ToString())
			{
				return true;
			} 
			if (exInfo.Type == typeof (ServiceNameInvalidException).ToString())
			{
				return true;
			} 
			if (exInfo.Type == typeof (ConnectToHostException).ToString())
			{
				return true;
			} 
			if (exInfo.Type == typeof (CantResolveHostException).ToString())
			{
				return true;
			} 
			if (exInfo.Type == typeof (ServiceBusyException).ToString())
			{
				return true;
			} 
			if (exInfo.Type == typeof (NetworkTimeout).ToString())
			{
				return true;
			} 
			if (exInfo.Type == typeof (System.Security.SecurityException).ToString())
			{
				return true;
			}

            return false;
		}

        /// <summary>
        /// Checks the message id, not the exception: any id containing licenselimit in any letter
        /// case counts, LicenseLimitExceeded for example.
        /// </summary>
        private bool IsLicenseLimitExceededError(LoginResultEventArgs e)
        {
            if (e == null)
                return false;

            return e.MessageId.ToLower().Contains("licenselimit");

        }

		/// <summary>
		/// Like the license check: any message id containing unsupportedfeature in any letter case
		/// counts, which covers the UnsupportedFeature id set by the feature check.
		/// </summary>
		private bool IsUnsupportedFeatureError(LoginResultEventArgs e)
		{
			if (e == null)
				return false;
			
			return e.MessageId.ToLower().Contains("unsupportedfeature");

		}


        /// <summary>
        /// Stores what a successful student start returned so the rest of the session can use it:
        /// the name and prescribed time in session data and times, the student and start response
        /// in session variables, and the student number in preferences.
        /// </summary>
        private void SaveLoggedInStudent(StudentEx student, StartStudentResponse startStudentResponse)
        {
            _sessionData.StudentName = startStudentResponse.Name;
            // SessionTime is read as minutes: the constructor's arguments are hours, minutes and
            // seconds, so 30 gives thirty minutes.
            _sessionTimes.SessionPrescribedTime = new TimeSpan(0, startStudentResponse.SessionTime, 0);
            _sessionTimes.SessionStarted();
            // Any GetNextActivityResponse left from an earlier session is removed before the new
            // student's values are stored.
            Persistent.SessionVariables.Remove("GetNextActivityResponse");

            Persistent.SessionVariables["Student"] = student;
            Persistent.SessionVariables["StartStudentResponse"] = startStudentResponse;
            Persistent.SessionVariables["SessionTime"] = startStudentResponse.SessionTime;

			_preferences.SetString("StudentNumber", student.Number);

			//This allows us to make sure we are always using the student's primary/L1 language, even when a teacher
			//is logged on, and the L2 language is in effect.
			if (student.OralLanguage.HasValue)
			{
				// Enum.Parse works by name, so the name of the OralLanguage value has to exist in
				// QuaviTix.Language, or ArgumentException is thrown.
				Imagine.Interface.Static.Student.L1 = (QuaviTix.Language)Enum.Parse(typeof(QuaviTix.Language), student.OralLanguage.Value.ToString());
			}

            //Remove log upload wait timer from previous session
            _preferences.DeleteKey("LogUploadRetryStep");
            _preferences.DeleteKey("LogUploadRetryWaitStart");
        }




		#endregion


	}
}
