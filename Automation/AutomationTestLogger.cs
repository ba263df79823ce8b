/*
 * Forwards log calls to a remote automation service as XML POST requests, and only while Connected
 * is true. The constructor reads the log file name and the Connected flag from
 * Persistent.ActivitySpecific. Every public log method goes through a Post* helper, which stamps
 * the text with LogOrderFormat and sends it through PostToLog. The Post* helpers, LogToClient and
 * LogToClientDb all share _prevoiusMessage, so a message equal to the last one posted by any of
 * these paths is skipped. HttpCount counts requests still in flight, and PostDoneTask decrements
 * it when each one completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Imagine.Automation.Interface;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;

namespace Imagine.Automation
{
	/// <summary>
	/// AutomationTestLogger is an ILogger component that logs messages to the Automation Engine
	/// rather than a log file.
	/// </summary>
	public class AutomationTestLogger : ILogger
	{
		private readonly ILogger _logger;
		private readonly IRestClientFactory _restClientFactory;
		private IDateTime _dateTime;

		/// <summary>
		/// Connected and Verbose start false. Nothing here sets Verbose to true, so it stays false
		/// unless an auto-connected entry or another member changes these flags.
		/// </summary>
		public AutomationTestLogger(ILogger logger, IRestClientFactory restClientFactory, IDateTime dateTime, IApplication app)
		{
			_logger = logger;
			_dateTime = dateTime;
			HttpCount = 0;
			_restClientFactory = restClientFactory;

			Connected = false;
			Verbose = false;
			// Only "auto-logfile" and "auto-connected" are read. Boolean.Parse throws on any value
			// other than true or false.
			if (Persistent.ActivitySpecific != null)
			{
				foreach (var kvp in Persistent.ActivitySpecific)
				{
					if (kvp.Key.StartsWith("auto-"))
					{
						switch (kvp.Key)
						{
							case "auto-logfile":
								LogFileName = kvp.Value;
								break;
							case "auto-connected":
								Connected = Boolean.Parse(kvp.Value);
								break;
						}
					}
				}
			}
		}

		public string LogFileName
		{
			get { return !string.IsNullOrEmpty(_logFileName) ? _logFileName : "DebuggingLogFile"; }
			set { _logFileName = value; }
		}


		public bool IsLoggingDone
		{
			// True only when every started post has finished or failed. Callers wait on this
			// before shutdown.
			get { return HttpCount == 0; }
		}

		public bool Connected { get; set; }
		private int HttpCount { get; set; }

		private string RestService
		{
			get { return string.Format("{0}qa-automation1.example/api", _protocal); }
		}

		public bool Verbose { get; private set; }

		#region ILogger

		/// <summary>
		/// Serialized by XmlSerializer in LogToClientDb as the request body. DeviceLogId is never
		/// assigned there, so it is always sent as 0.
		/// </summary>
		public struct DeviceLog
		{
			public int DeviceLogId { get; set; }
			public string DeviceName { get; set; }
			public string ActivityName { get; set; }
			public int Dataset { get; set; }
			public string TestMode { get; set; }
			public DateTime RunDateTime { get; set; }
			public string ClientVersion { get; set; }
			public bool FirstActivity { get; set; }
			public bool ManualRun { get; set; }
			public string Text { get; set; }

			public string TestType { get; set; }
		}

		/// <summary>
		/// The message and the stack trace are posted as two separate Error calls. Their texts
		/// differ, so the duplicate check never drops the second one.
		/// </summary>
		public void Exception(Exception exception)
		{
			Error(string.Format("Exception: {0}", exception.Message));
			Error(string.Format("Stack Trace: {0}", exception.StackTrace));
		}

		public void Error(string message)
		{
			this.PostError(message);
		}

		/// <summary>
		/// The number is appended after the text. For example, "Timeout" with 250 becomes "Timeout
		/// Measurement: 250".
		/// </summary>
		public void ErrorMeasurement(string message, int measurement)
		{
			Error(message + " Measurement: " + measurement);
		}

		/// <summary>
		/// String.Format throws a FormatException when the placeholders in message do not match
		/// args.
		/// </summary>
		public void ErrorFormat(string message, params object[] args)
		{
			this.PostError(String.Format(message, args));
		}

		public void Warning(string message)
		{
			this.PostWarning(message);
		}

		public void WarningMeasurement(string message, int measurement)
		{
			Warning(message + " Measurement: " + measurement);
		}

		public void WarnFormat(string message, params object[] args)
		{
			this.PostWarning(string.Format(message, args));
		}

		public void Info(string message, bool forceUpload = false)
		{
			this.PostInfo(message);
		}

		public void InfoMeasurement(string message, int measurement)
		{
			Info(message + " Measurement: " + measurement);
		}

		public void InfoFormat(string message, params object[] args)
		{
			this.PostInfo(String.Format(message, args));
		}

		public void Debug(string message)
		{
			// PostDebug defaults logtohttp to false, so debug text is never posted even when
			// Verbose is set.
			if (Verbose) this.PostDebug(message);
		}

		public void DebugMeasurement(string message, int measurement)
		{
			Debug(message + " Measurement: " + measurement);
		}

		public void DebugFormat(string message, params object[] args)
		{
			if (Verbose) this.PostDebug(String.Format(message, args));
		}

		public void ForceLogToEngine(LogLevel logLevel, string message, int? measurement = null)
		{
		}

		#endregion

		#region Private LoggingMethods to Post to Engine

		private void PostDebug(string message, bool logtohttp = false)
		{
			if (Connected)
			{
				// A message equal to the one just posted is dropped, so two identical lines in a
				// row appear once.
				if (logtohttp && _prevoiusMessage != message)
				{
					PostToLog(string.Format("{0} - Debug: {1}", LogOrderFormat, message), LogFileName);
					_prevoiusMessage = message;
				}
			}
		}

		/// <summary>
		/// For example, "Loaded" at 00:00:01.5 is posted as "1500 - Loaded".
		/// </summary>
		private void PostInfo(string message, bool logtohttp = true)
		{
			if (Connected)
			{
				if (logtohttp && _prevoiusMessage != message)
				{
					PostToLog(string.Format("{0} - {1}", LogOrderFormat, message), LogFileName);
					_prevoiusMessage = message;
				}
			}
		}

		private void PostWarning(string message, bool logtohttp = true)
		{
			if (Connected)
			{
				if (logtohttp && _prevoiusMessage != message)
				{
					PostToLog(string.Format("{0} - Warning: {1}", LogOrderFormat, message), LogFileName);
					_prevoiusMessage = message;
				}
			}
		}

		private void PostError(string message, bool logtohttp = true)
		{
			if (Connected)
			{
				if (logtohttp && _prevoiusMessage != message)
				{
					PostToLog(string.Format("{0} - Error: {1}", LogOrderFormat, message), LogFileName);
					_prevoiusMessage = message;
					return;
				}
			}
			// The local logger is used only when logtohttp is false. A disconnected error with the
			// default flag is dropped.
			if (!logtohttp) _logger.Error(message);
		}

		#endregion

		#region Private Methods for Posting Data Across Http

		private string _logFileName = string.Empty;
		private string _protocal = "http://";
		private string _prevoiusMessage = string.Empty;

		/// <summary>
		/// Set once at construction to midnight of that day, using DateTime.Now rather than
		/// _dateTime. Stamps keep growing past midnight, so 01:00 on the next day gives 90000000,
		/// and ordering is preserved.
		/// </summary>
		public DateTime _knownPoint = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

		private string LogOrderFormat
		{
			// Milliseconds since local midnight, used as an ordering stamp. For example,
			// 00:00:01.5 becomes "1500".
			get { return string.Format("{0:F0}", (_dateTime.Now - _knownPoint).TotalMilliseconds); }
		}

		private void PostToLog(string message, string logFileName)
		{
			// Only the message is passed through EscapeXML. The log file name goes into the XML as
			// it is.
			var uri = Uri.EscapeUriString(string.Format("{0}/ToLog", RestService));
			var headers = new Dictionary<string, string> { { "Content-Type", "application/xml; charset=utf-8" } };
			//Below we create an XML string that doesn't print spaces and new lines
			var content = String.Format("<LogModel><LogFile>{0}</LogFile><Content>{1}</Content></LogModel>",
				logFileName, EscapeXML(message));
			IRestClient request = _restClientFactory.Create(HttpVerb.POST, uri, content, headers);
			request.AddHeader("Accept", "application/xml");

			// The count goes up before Execute and comes down in PostDoneTask, or here on a
			// synchronous throw, so IsLoggingDone stays balanced.
			HttpCount += 1;
			try
			{
				// With ExecuteSynchronously, PostDoneTask runs on whichever thread completes the
				// request task.
				request.Execute().ContinueWith(PostDoneTask, TaskContinuationOptions.ExecuteSynchronously);
			}
			catch (Exception)
			{
				// The original exception is replaced by a plain Exception that carries the count
				// after it has been decremented.
				HttpCount -= 1;
				throw new Exception(string.Format("@@@ Exception thrown executing PostDoneTask; HttpCount: {0}",
					HttpCount));
			}
		}

		/// <summary>
		/// The ampersand must be replaced first. Otherwise the entities made by the later
		/// replacements would be escaped again, and "&lt;" would become "&amp;amp;lt;" instead of
		/// "&amp;lt;".
		/// </summary>
		private string EscapeXML(string content)
		{
			content = content.Replace("&", "&amp;");
			content = content.Replace("<", "&lt;");
			content = content.Replace(">", "&gt;");
			content = content.Replace("\"", "&quot;");
			content = content.Replace("'", "&apos;");
			return content;
		}

		private void PostToClientLog(string message, string machineName)
		{
			var uri = Uri.EscapeUriString(string.Format("{0}/ToClientLog/{1}", RestService, machineName));
			var headers = new Dictionary<string, string> { { "Content-Type", "application/xml; charset=utf-8" } };
			//Below we create an XML string that doesn't print spaces and new lines
			var content = String.Format("<LogModel><Content>{0}</Content></LogModel>", EscapeXML(message));
			IRestClient request = _restClientFactory.Create(HttpVerb.POST, uri, content, headers);
			request.AddHeader("Accept", "application/xml");

			HttpCount += 1;
			try
			{
				request.Execute().ContinueWith(PostDoneTask, TaskContinuationOptions.ExecuteSynchronously);
			}
			catch (Exception)
			{
				HttpCount -= 1;
				throw new Exception(string.Format("@@@ Exception thrown executing PostDoneTask; HttpCount: {0}",
					HttpCount));
			}
		}

		/// <summary>
		/// The count is decremented before Result is read. If the task faulted, reading Result
		/// rethrows as an AggregateException, and by then the count is already balanced.
		/// </summary>
		private void PostDoneTask(Task<RestResponse> task)
		{
			HttpCount -= 1;
			if (!task.Result.IsSuccess) _logger.Error(string.Format("Error posting log data: {0}", task.Result.ErrorDetails));
		}

		/// <summary>
		/// Unlike the Post* helpers, this ignores Connected. It always writes the message to the
		/// local logger's Debug and posts whenever logtohttp is true.
		/// </summary>
		public void LogToClient(string message, string machineName, bool logtohttp = true, bool logtounity = true)
		{
			_logger.Debug(String.Format("ToClientLog {0} - {1}", machineName ,message));
			if (logtohttp && _prevoiusMessage != message)
			{
				PostToClientLog(string.Format("{0} - {1}", LogOrderFormat, message), machineName);
				_prevoiusMessage = message; 
			}
		}

		public void LogToClientDb(string machineName, string activityName, int dataset, string testMode, string clientVersion,
			bool first, bool manual, string message, string testtype, bool logtohttp = true, bool logtounity = true)
		{
			_logger.Debug(String.Format("ToClientLogDb {0} - {1}", machineName, message));
			if (logtohttp && _prevoiusMessage != message)
			{
				var headers = new Dictionary<string, string> { { "Content-Type", "application/xml; charset=utf-8" } };
				// The machine name travels inside the serialized DeviceLog, not in the path as it
				// does in PostToClientLog.
				var uri = Uri.EscapeUriString(string.Format("{0}/ToClientLog/", RestService));

				var logContents = new DeviceLog
				{
					ActivityName = activityName,
					ManualRun = manual,
					ClientVersion = clientVersion,
					Dataset = dataset,
					RunDateTime = DateTime.Now,
					TestMode = testMode,
					FirstActivity = first,
					DeviceName = machineName,
					Text = message,
					TestType = testtype,
				};


				// StringWriter reports UTF-16, so XmlSerializer writes encoding="utf-16" into the
				// XML declaration. The Replace below makes the declaration agree with the utf-8
				// Content-Type header, but it also changes any "utf-16" that appears in the
				// message text.
				var writer = new StringWriter();
				var serializer = new XmlSerializer(typeof(DeviceLog));
				serializer.Serialize(writer, logContents);
				var content = writer.ToString();
				//Hack to change utf-16 to utf-8
				content = content.Replace("utf-16", "utf-8");

				IRestClient request = _restClientFactory.Create(HttpVerb.POST, uri, content, headers);

				request.AddHeader("Accept", "application/xml");

				HttpCount += 1;
				// There is no try/catch here, so a synchronous throw from Execute leaves HttpCount
				// raised and IsLoggingDone stays false.
				request.Execute().ContinueWith(PostDoneTask, TaskContinuationOptions.ExecuteSynchronously);
				// The message is remembered only after Execute has been called, so a throw from
				// Execute leaves the previous message in place for the duplicate check.
				_prevoiusMessage = message;
			}
		}
		#endregion
	}
}
