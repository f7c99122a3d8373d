using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Class that encapsulates access to the data logging.
	/// </summary>
	public class Logging
	{
		/// <summary>
		/// File extension to use when creating the log file.
		/// </summary>
		const string LogFileExtension = ".LOG";
		
		/// <summary>
		/// Defines the types of messages that can be logged.
		/// </summary>
		[Flags()]
		public enum LogEntryType
		{
			/// <summary>
			/// Each type is a separate bit. None is never part of the four-type mask used for
			/// reading, and None entries are written with no prefix.
			/// </summary>
			Fatal = 0x01,
			Error = 0x02,
			Warning = 0x04,
			Information = 0x08,
			None = 0x10
		}
		
		/// <summary>
		/// Internal class to work with LOG files that are active during execution.
		/// </summary>
		private class LogFile
		{
			/// <summary>
			/// Only the four typed levels have keys, so IncrementMessageCount accepts only those;
			/// any other value throws KeyNotFoundException.
			/// </summary>
			readonly Dictionary<LogEntryType, int> messagesLoggedCount = new Dictionary<LogEntryType, int>
			{
				{ LogEntryType.Fatal, 0 },
				{ LogEntryType.Error, 0 },
				{ LogEntryType.Warning, 0 },
				{ LogEntryType.Information, 0 }
			};
			
			public LogFile(string filename)
			{
				this.Filename = filename;
				// With InitializeLogFile on (the default), registering a file deletes any earlier
				// copy so the session starts with an empty log. A failed delete is ignored, and
				// later writes append to the old content.
				if (Logging.InitializeLogFile) {
					try {
						File.Delete(filename);
					}
					catch {
					}
				}
			}
			
			/// <summary>
			/// Get the filename for this object.
			/// </summary>
			public string Filename { get; private set; }
			
			public int MessagesCountFatal {
				get {
					return messagesLoggedCount[LogEntryType.Fatal];
				}
			}
			
			public int MessagesCountError {
				get {
					return messagesLoggedCount[LogEntryType.Error];
				}
			}
			
			public int MessagesCountWarning {
				get {
					return messagesLoggedCount[LogEntryType.Warning];
				}
			}
			
			public int MessagesCountInformation {
				get {
					return messagesLoggedCount[LogEntryType.Information];
				}
			}
			
			public int MessagesCount {
				get {
					int sum = 0;
					foreach (var kvp in messagesLoggedCount) {
						sum += kvp.Value;	
					}
					return sum;
				}
			}
			
			public void ClearMessageCounts()
			{
				foreach (var lvl in messagesLoggedCount.Keys.ToList()) {
					messagesLoggedCount[lvl] = 0;
				}
			}
			
			public void IncrementMessageCount(LogEntryType type)
			{
				messagesLoggedCount[type]++;
			}
		}
		
		/// <summary>
		/// Log files known this session, matched by name case-insensitively, with at most one entry
		/// per name.
		/// </summary>
		private static readonly List<LogFile> LogFilesList = new List<LogFile>();
		
		/// <summary>
		/// These prefixes start typed lines on write and are matched on read. Changing one stops
		/// ReadLogFile recognising lines written with the old text.
		/// </summary>
		static readonly Dictionary<LogEntryType, string> LogEntryTypeNames = new Dictionary<LogEntryType, string>()
		{
			{ LogEntryType.Fatal,		"*FATAL*" },
			{ LogEntryType.Error,		"*ERROR*" },
			{ LogEntryType.Warning,		"Warning" },
			{ LogEntryType.Information,	"Information" }
		};
		
		/// <summary>
		/// Default Log file name. Changeable.
		/// </summary>
		private static string defaultLogFilename = string.Empty;
		
		/// <summary>
		/// Does the default log name have a path to a valid directory.
		/// </summary>
		private static bool defaultNameInitialized;
		
		static Logging()
		{
			InitializeLogFile = true;
		}
		
		#region Static Properties
		
		/// <summary>
		/// Get/Set whether data has been written to a Log file.
		/// </summary>
		public static bool LogDataWritten { get; set; }
		
		/// <summary>
		/// Initialize the generated Log file. The first time it's created will be overwritten.
		/// </summary>
		public static bool InitializeLogFile { get; set; }
		
		/// <summary>
		/// Get the default Log File Name.
		/// </summary>
		public static string DefaultLogFileName
		{
			get {
				// With no default set, the name is worked out on every call and not stored, unlike
				// GenerateDefaultLogFileName, which caches it.
				if (!defaultNameInitialized) {
					return GenerateLogFileName(defaultLogFilename);	
				}
				return defaultLogFilename;
			}
		}
		
		public static List<string> LogFilenames
		{
			get {
				// Returns a new list, so changing it does not touch the registered files.
				return LogFilesList.Select(lf => lf.Filename).ToList();
			}
		}
		
		/// <summary>
		/// Get the count of FATAL error messages logged.
		/// </summary>
		public static int MessageCountFatal
		{
			// Counts cover only messages written through this class since the file was registered
			// or last read, not lines already in the file.
			get { return MessageCount(GenerateDefaultLogFileName(), LogEntryType.Fatal); }
		}
		
		/// <summary>
		/// Get the count of ERROR messages logged.
		/// </summary>
		public static int MessageCountError
		{
			get { return MessageCount(GenerateDefaultLogFileName(), LogEntryType.Error); }
		}
		
		/// <summary>
		/// Get the count of WARNING messages logged.
		/// </summary>
		public static int MessageCountWarning
		{
			get { return MessageCount(GenerateDefaultLogFileName(), LogEntryType.Warning); }
		}
		
		/// <summary>
		/// Get the count of INFORMATIONAL messages logged.
		/// </summary>
		public static int MessageCountInformation
		{
			get { return MessageCount(GenerateDefaultLogFileName(), LogEntryType.Information); }
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Get a count of the messages logged by type.
		/// </summary>
		/// <returns>The count of messages logged.</returns>
		public static int TotalMessageCount()
		{
			return TotalMessageCount(GenerateDefaultLogFileName());
		}
		
		/// <summary>
		/// Get a count of the messages logged by type in the specified LOG file.
		/// </summary>
		/// <param name="filename">The full path to the LOG file.</param>
		/// <returns>The count of messages logged.</returns>
		public static int TotalMessageCount(string filename)
		{
			LogFile log = GetFileLogFromList(filename);
			if (log == null) {
				return 0;
			}
			return log.MessagesCount;
		}
		
		/// <summary>
		/// Get the count of the specified log type.
		/// </summary>
		/// <param name="filename">The full path to the LOG file.</param>
		/// <param name="type">Type of message logged.</param>
		/// <returns>The count of the message type is LOG file, or -1 if the LOG file
		/// does not exist.</returns>
		public static int MessageCount(string filename, LogEntryType type)
		{
			// -1 means the file is missing or was never written through this class this session. 0
			// means known with no messages of that type. Combined flags also give 0.
			if (!File.Exists(filename)) {
				return -1;
			}
			
			LogFile log = GetFileLogFromList(filename);
			if (log == null) {
				return -1;
			}
			
			int count = 0;
			switch (type) {
				case LogEntryType.Fatal:
					count = log.MessagesCountFatal;
					break;
				case LogEntryType.Error:
					count = log.MessagesCountError;
					break;
				case LogEntryType.Warning:
					count = log.MessagesCountWarning;
					break;
				case LogEntryType.Information:
					count = log.MessagesCountInformation;
					break;
			}
			return count;
		}
		
		/// <summary>
		/// Write a message to the log with no message type in the default Log File.
		/// </summary>
		/// <param name="msg">The message to write.</param>
		public static void Write(string msg)
		{
			WriteToLog(msg);
		}
		
		/// <summary>
		/// Write a message to the log in the default Log File.
		/// </summary>
		/// <param name="msg">The message to write.</param>
		/// <param name="entryType">The message type to write.</param>
		public static void Write(string msg, LogEntryType entryType)
		{
			WriteToLog(msg, entryType);
		}
		
		/// <summary>
		/// Generate the path and file name of the Log file by either using the passed filename,
		/// and if empty, the add-ons filename, and adding the LOG extension if it needed,
		/// and the directory path if none is present. If a directory path was supplied,
		/// verify that path to exist.
		/// </summary>
		/// <param name="filename">The desired Log filename.</param>
		/// <returns>String of the generated filename.</returns>
		public static string GenerateLogFileName(string filename)
		{
			// if no name was supplied, use the DLL filename
			if (string.IsNullOrEmpty(filename)) {
				// Uses the text before the first comma of the calling assembly's full name, e.g.
				// "Tool, Version=..." gives "Tool.LOG".
				filename = Assembly.GetCallingAssembly().FullName.Split(',')[0] + LogFileExtension;
			}
			
			// make sure a file extension exists
			if (string.IsNullOrEmpty(Path.GetExtension(filename))) {
				// An existing extension is kept: "run.txt" stays as is, while "run" becomes
				// "run.LOG".
				filename += LogFileExtension;
			}
			
			// make sure there is a directory path for the LOG file
			if (string.IsNullOrEmpty(Path.GetDirectoryName(filename))) {
				// add the temp path
				filename = Path.Combine(Path.GetTempPath(), filename);
			}
			else {
				// make sure the directory exists
				string directory = Path.GetDirectoryName(filename);
				// A missing directory is not created; the file goes to the temp folder instead,
				// e.g. "X:\missing\a.LOG" becomes "<temp>\a.LOG".
				if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory)) {
					filename = Path.Combine(Path.GetTempPath(), Path.GetFileName(filename));
				}
			}
			
			return filename;
		}
		
		/// <summary>
		/// Set the local filename to the passed name, generating full path, file extension
		/// to be used by static method calls.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns>The default name.</returns>
		public static string SetDefaultLogFileName(string filename)
		{
			// Entries already registered under the previous default keep their old name.
			defaultLogFilename = GenerateLogFileName(filename);
			defaultNameInitialized = true;
			return defaultLogFilename;
		}
		
		/// <summary>
		/// If the default LOG file name has not been set yet, call GenerateLogFileName()
		/// to set a name. Returns the default LOG file name when done.
		/// </summary>
		/// <returns></returns>
		public static string GenerateDefaultLogFileName()
		{
			if (!defaultNameInitialized) {
				// Worked out once and cached; later calls return the same path.
				defaultLogFilename = GenerateLogFileName(defaultLogFilename);
				defaultNameInitialized = true;
			}
			return defaultLogFilename;
		}
		
		/// <summary>
		/// Delete the log file with the default name and remove it from the list checked.
		/// </summary>
		/// <returns>True if the file was deleted. Note that the file will not exist after
		/// calling OpenLog if data was logged during execution.</returns>
		public static bool DeleteLog()
		{
			return DeleteLog(GenerateDefaultLogFileName());
		}
		
		/// <summary>
		/// Delete the specified log file and remove it from the list of files checked.
		/// </summary>
		/// <param name="filename">The path and filename to be deleted.</param>
		/// <returns>True if the file was deleted. Note that the file will not exist after
		/// calling OpenLog if data was logged during execution.</returns>
		public static bool DeleteLog(string filename)
		{
			// False when the file was not registered, even if it is then deleted, and also when
			// the delete fails even though it has been unregistered.
			bool ret = RemoveFileFromLogList(filename);
			if (File.Exists(filename)) {
				try {
					File.Delete(filename);
				}
				catch {
					ret = false;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Logs an exception.
		/// </summary>
		/// <param name="msg">The string message to log.</param>
		public static void LogException(String msg) {
			// check exception message
			WriteToLog(msg, LogEntryType.Error);
		}
		
		/// <summary>
		/// Read all the log entries in the default Log file to strings,
		/// including the log entry types.
		/// </summary>
		public static List<string> ReadLogFile()
		{
			// All four typed levels; lines without a known prefix are returned regardless of the
			// mask.
			var types = LogEntryType.Fatal | LogEntryType.Error | LogEntryType.Warning | LogEntryType.Information;
			return ReadLogFile(GenerateDefaultLogFileName(), types);
		}
		
		/// <summary>
		/// Read all the log entries in the specified log file to strings,
		/// including the log entry types.
		/// </summary>
		/// <param name="filename">The log file to read.</param>
		public static List<string> ReadLogFile(string filename)
		{
			var types = LogEntryType.Fatal | LogEntryType.Error | LogEntryType.Warning | LogEntryType.Information;
			return ReadLogFile(filename, types);
		}
		
		/// <summary>
		/// Read all the log entries in the default Log file to strings,
		/// including the log entry types, matching the types passed.
		/// </summary>
		/// <param name="types">Log entry types to read.</param>
		/// <returns>The list of strings to read.</returns>
		public static List<string> ReadLogFile(LogEntryType types)
		{
			return ReadLogFile(GenerateDefaultLogFileName(), types);
		}
		
		/// <summary>
		/// Read all the log entries in the specified log file to strings,
		/// including the log entry types, matching the types passed.
		/// </summary>
		/// <param name="filename">The log file to read.</param>
		/// <param name="types">Log entry types to read.</param>
		/// <returns>The list of strings to read.</returns>
		public static List<string> ReadLogFile(string filename, LogEntryType types)
		{
			List<string> ret = new List<string>();
			if (!File.Exists(filename)) {
				return ret;
			}
			
			// An existing file that was not written through this class this session gives an empty
			// list.
			LogFile log = GetFileLogFromList(filename);
			if (log == null) {
				return ret;
			}
			// Reading zeroes this file's counters; the lines read are not counted back in.
			log.ClearMessageCounts();
			
			using (StreamReader sr = new StreamReader(filename)) {
				string s;
				while ((s = sr.ReadLine()) != null) {
					bool logged = false;
					// A line with a known prefix is kept only if its type is in the mask. Any
					// other line is always kept, including continuation lines of a multi-line
					// typed message whose type was filtered out.
					if (s.StartsWith(LogEntryTypeNames[LogEntryType.Information])) {
						logged = true;
						if (types.HasFlag(LogEntryType.Information)) {
							ret.Add(s);
						}
					}
					if (s.StartsWith(LogEntryTypeNames[LogEntryType.Warning])) {
						logged = true;
						if (types.HasFlag(LogEntryType.Warning)) {
							ret.Add(s);
						}
					}
					if (s.StartsWith(LogEntryTypeNames[LogEntryType.Error])) {
						logged = true;
						if (types.HasFlag(LogEntryType.Error)) {
							ret.Add(s);
						}
					}
					if (s.StartsWith(LogEntryTypeNames[LogEntryType.Fatal])) {
						logged = true;
						if (types.HasFlag(LogEntryType.Fatal)) {
							ret.Add(s);
						}
					}
					if (!logged) {
						ret.Add(s);
					}
				}
				return ret;
			}
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Write the message to the default Log file in the default way.
		/// </summary>
		/// <param name="message">The string to write.</param>
		private static void WriteToLog(string message)
		{
			WriteMessageToLog(GenerateDefaultLogFileName(), message, LogEntryType.None);
		}

		/// <summary>
		/// Write a message to the default Log file.
		/// </summary>
		/// <param name="message">The string to write.</param>
		private static void WriteToLog(string message, LogEntryType entryType)
		{
			WriteMessageToLog(GenerateDefaultLogFileName(), message, entryType);
		}

		/// <summary>
		/// Write the specified message to the named file.
		/// </summary>
		/// <param name="filename">The file to write the message to.</param>
		/// <param name="message">The message to write.</param>
		/// <param name="entryType">The message type to identify the message logged.</param>
		private static void WriteMessageToLog(string filename, string message, LogEntryType entryType)
		{
			LogFile log = GetFileLogFromList(filename);
			if (log == null) {
				// file not known, assume this is a new log file and try to add it
				AddFileToLogList(filename);
				// The first write to an unknown file registers it, which can delete an older file
				// of that name before appending.
				log = GetFileLogFromList(filename);
			}
			
			// I/O failures are swallowed, so logging never throws to the caller and LogDataWritten
			// is not set.
			try {
				using (StreamWriter sw = File.AppendText(filename)) {
					string logType = string.Empty;
					switch (entryType) {
						case LogEntryType.Fatal:
							logType = LogEntryTypeNames[entryType];
							log.IncrementMessageCount(entryType);
							break;
						case LogEntryType.Error:
							logType = LogEntryTypeNames[entryType];
							log.IncrementMessageCount(entryType);
							break;
						case LogEntryType.Warning:
							logType = LogEntryTypeNames[entryType];
							log.IncrementMessageCount(entryType);
							break;
						case LogEntryType.Information:
							logType = LogEntryTypeNames[entryType];
							log.IncrementMessageCount(entryType);
							break;
					}
					
					var lines = message.Split('\n');
					if (entryType == LogEntryType.None) {
						for (int i = 0; i < lines.Length; i++) {
							sw.WriteLine(lines[i]);
						}
					}
					else {
						// Only the first line gets the prefix and a tab: Error with "a\nb" writes
						// "*ERROR*:\ta" then "b".
						sw.WriteLine(logType + ":\t" + lines[0]);
						for (int i = 1; i < lines.Length; i++) {
							sw.WriteLine(lines[i]);
						}
					}
					LogDataWritten = true;
					sw.Flush();
				}
			}
			catch {
				// Do nothing
			}
		}
		
		/// <summary>
		/// Calls are removed by the compiler in builds without the DEBUG symbol.
		/// </summary>
		[Conditional("DEBUG")]
		static void ShowException(string msg)
		{
		}
		
		static bool AddFileToLogList(string filename)
		{
			// Returns false and adds nothing when the name is already registered,
			// case-insensitively.
			bool added = (GetFileLogFromList(filename) == null);
			if (added) {
				LogFilesList.Add(new LogFile(filename));
			}
			return added;
		}
		
		static bool RemoveFileFromLogList(string filename)
		{
			var lf = GetFileLogFromList(filename);
			if (lf != null) {
				LogFilesList.Remove(lf);
			}
			
			return (lf != null);
		}
		
		static LogFile GetFileLogFromList(string filename)
		{
			// SingleOrDefault throws if two entries match, which AddFileToLogList prevents.
			return LogFilesList.Where(f => string.Compare(f.Filename, filename, StringComparison.OrdinalIgnoreCase) == 0).SingleOrDefault();
		}
		#endregion
	}
}
