/*
 * Extends SequencedOrchestrator so that, while a student is logged in, each sequenced activity
 * request first prints a console report. The report compares the skills the server expected to be
 * scored with those the activity reported. Activity-ending handling is replaced by an empty
 * override. Loading a requested activity unloads the current one first. PrintOutput reads the
 * stored GetNextActivityResponse and StartStudentResponse from Persistent.SessionVariables and
 * takes scoring data from the sequence data provider.
 */
using System;
using System.Linq;
using System.Text;
using Imagine.Activities;
using Imagine.Business.Model;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Framework;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Imagine.Services.RequestsAndResponses;
using QuaviTix.Extensions;

namespace Imagine.Automation
{
	public class SimCliSequencedOrchestrator : SequencedOrchestrator
	{
		/// <summary>
		/// Source of the ScoringData in the report, read through ToLegacyCompletedActivityData.
		/// </summary>
		private readonly ISequenceDataProvider _sequenceDataProvider;

		public SimCliSequencedOrchestrator(GameObjectBase gameObject, Activity activity, ILogger logger, IPreferences preferences,
		                                   IServerCommunication engineFunctions, IActivityLoader activityLoader, ISequenceDataProvider sequenceDataProvider,
		                                   PauseScreen pauseScreen, IAuthenticationInfo authenticationInfo, ISessionTimes sessionTimes, IRewardInterceptor rewardInterceptor,
		                                   OverlayScreen overlayScreen, IDateTime time,
										   ApplicationGeneralEvents events)
			: base(gameObject, activity, logger, preferences, engineFunctions, activityLoader, authenticationInfo, pauseScreen, sessionTimes, rewardInterceptor, overlayScreen, time, events)
		{
			_sequenceDataProvider = sequenceDataProvider;
		}

		public override void GetNextSequencedActivity(Activity previousActivity) 
		{
			if (AuthenticationInfo.IsStudentLoggedIn)
			{
				// The report runs before the base request, so it reflects the session response and
				// scoring data held at that moment.
				PrintOutput();
			}
			base.GetNextSequencedActivity(previousActivity);
		}

		/// <summary>
		/// The empty body keeps the base class's activity-ending handling from running for this
		/// orchestrator.
		/// </summary>
		protected override void HandleActivityEnding(object sender, ActivityEndedEventArgs e)
		{

		}

		protected override void LoadRequestedActivity(Task<RequestResult> result)
		{
			// The current activity is unloaded before the base loads the requested one.
			UnloadCurrentActivity();
			base.LoadRequestedActivity(result);
		}

		private void PrintOutput()
		{
			// These direct casts throw if a stored object has another type. Only studentInfo is
			// checked for null, and a null student leaves the name blank in the header.
			var model = (GetNextActivityResponse) Persistent.SessionVariables["GetNextActivityResponse"];
			var scoringData = _sequenceDataProvider.ToLegacyCompletedActivityData().ScoringData;

			var studentInfo = (StartStudentResponse) Persistent.SessionVariables["StartStudentResponse"];
			string studentName = null;
			if (studentInfo != null) studentName = studentInfo.Name;

			var message = new StringBuilder();
			message.AppendFormat("\r Ran Activity {0} Dataset {1} for Student {2}.", model.Model.ActivityName, model.Model.DataSet, studentName);

			// expected skills
			message.AppendFormat("\r\n{0}", "                      Skills Expected to Score.");
			message.AppendFormat("\r\n{0}", "                      --------------------------");
			message.AppendFormat("\r\n{0}", "");
			message.AppendFormat("\r\n{0}", "                      Skills from the Engine.");
			// The NONE marker only labels the section, and the loop below then adds nothing.
			if (model.Model.SkillsThatShouldBeScored.Count() <= 0)
			{
				message.AppendFormat("\r\n{0}\r\n", "                      ---NONE-----");
			}
			foreach (var skill in model.Model.SkillsThatShouldBeScored)
			{
				message.AppendFormat("\r\n                      Skill : {0}", skill.Name);
			}


			message.AppendFormat("\r\n{0}", "");
			message.AppendFormat("\r\n{0}", "                      Skills returned by the Activity.");
			// Lists every skill name the activity returned, percentage skills first and mastery
			// skills after.
			if(scoringData != null)
			{
				bool scoringDataExists = false;
				if(scoringData.PercentageDataCollection != null)
				{
					foreach (var pcntData in scoringData.PercentageDataCollection)
					{
						message.AppendFormat("\r\n                      Skill : {0}", pcntData.SkillName);

						scoringDataExists = true;
					}
				}

				if(scoringData.MasteryDataCollection != null)
				{
					foreach (var mstryData in scoringData.MasteryDataCollection)
					{
						message.AppendFormat("\r\n                      Skill : {0}", mstryData.SkillName);
					}
				}
				else if(!scoringDataExists)
				{
					message.AppendFormat("\r\n                      ---NONE-----\r\n");
				}
			}
			else
			{
				message.AppendFormat("\r\n                      ---NONE-----\r\n");
			}


			// combined percentage and mastery skills to print out scoring data
			if (scoringData != null)
			{
				foreach (var skill in model.Model.SkillsThatShouldBeScored)
				{
					bool match = false;
					if (scoringData.PercentageDataCollection != null)
					{
						foreach (var pcntData in scoringData.PercentageDataCollection)
						{
							// Lower-casing both names lets "Phonics" match "PHONICS", and break
							// keeps only the first match.
							if (pcntData.SkillName.ToLower().Equals(skill.Name.ToLower()))
							{
								match = true;

								message.AppendFormat("\r\n  \r\n                    ---Percentage Data---");
								message.AppendFormat("\r\n                      Skill : {0} Correct : {1} Possible : {2}  Responses : {3} \r\n",
											skill.Name, pcntData.NumCorrect, pcntData.NumPossible, pcntData.Responses);
								// This header is written only after a percentage match, so it
								// introduces the mastery line that may follow.
								message.AppendFormat("\r\n                    ---Mastery Data---");

								break;
							}
						}
					}
					else
					{
						// A null list prints NO DATA once for each expected skill.
						message.AppendFormat("\r\n                      ---NO DATA-----\r\n");
					}

					// find the skill and print out its data values
					if (scoringData.MasteryDataCollection != null)
					{
						foreach (var mstryData in scoringData.MasteryDataCollection)
						{
							if (mstryData.SkillName.ToLower().Equals(skill.Name.ToLower()))
							{
								match = true;
								if (mstryData.Mastered)
								{
									message.AppendFormat("\r\n                      Skill : {0} Mastered", mstryData.SkillName);
								}
								else
								{
									message.AppendFormat("\r\n                      Skill : {0} Not Mastered.", mstryData.SkillName);
								}
								break;
							}
						}
					}
					else
					{
						message.AppendFormat("\r\n                      ---NO DATA-----\r\n");
					}

					if (!match)
					{
						message.AppendFormat("\r\n{0}", "");
						message.AppendFormat("\r\n                      Skill : {0} Does not match with Unity.", skill.Name);
					}
				}
			}
			else if (model.Model.SkillsThatShouldBeScored.Count() > 0)
			{
				message.AppendFormat("\r\n                      Skills Not scored by the Activity.");
				foreach (var data in model.Model.SkillsThatShouldBeScored)
				{
					message.AppendFormat("\r\n                      Skill : {0}", data.Name);
				}
			}

			// The whole report is written to the console as one string.
			Console.WriteLine(message.ToString());
		}
	}
}
