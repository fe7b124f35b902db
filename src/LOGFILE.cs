/*
 * Appends timestamped, semicolon-separated lines to a log file whose path defaults to a fixed Logs
 * folder under the common application data path. Both public _LogToFile overloads go through
 * _LogToFileSub, which inspects the call stack for the calling method and its assembly version. It
 * then calls _LogToFileWrite, which empties the file once it exceeds MaxSize and retries on I/O
 * failures. The file name and size limit are static, so every caller in the process shares them,
 * and logging failures are swallowed.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;

namespace WebDAVClientLib
{
	public class LOGFILE
	{
		// Klasse zum Vereinfachen des Lesens und Schreibens in eine Logdatei
		#region **********  private Felder  **********

		private static string f_strLogFileName = "";
		/// <summary>
		/// Size limit in bytes (1 MiB); it is checked before each write, and crossing it empties
		/// the file rather than rotating it.
		/// </summary>
		private static int f_iMaxSize = 1048576;

		#endregion
		#region **********  Eigenschaften  **********

		// Dateiname der Logdatei
		public static string LogFileName
		{
			get
			{
				return f_strLogFileName;
			}
			set
			{
				f_strLogFileName = value;
			}
		}

		// Max. Größe der Logdatei
		public static int MaxSize
		{
			get
			{
				return f_iMaxSize;
			}
			set
			{
				f_iMaxSize = value;
			}
		}

		#endregion

		#region **********  Methoden  **********

		// Löscht die Logdatei
		public static void _ClearLogFile()
		{
			try
			{
				// An empty name falls back to the default path and creates its folder, the same
				// fallback _LogToFileWrite uses, so clearing works before anything has been
				// logged.
				if (LogFileName == "")
				{
					LogFileName = STRFunct._COMMON_GetApplicationDataPath() + "\\DRARIRA\\DRARIRAWebDaemon\\Logs\\DRARIRAWebDaemon.Log";
					Directory.CreateDirectory(STRFunct._COMMON_GetApplicationDataPath() + "\\DRARIRA\\DRARIRAWebDaemon\\Logs\\");
				}

				if (File.Exists(LogFileName))
				{
					// File.Create on an existing file truncates it to zero length; Dispose
					// releases the handle at once so later appends can open the file.
					File.Create(LogFileName).Dispose();
				}
			}
			catch
			{
			}
		}

		// Schreibt die Fehlerbeschreibung einer Exception in die Log-Datei
		public static void _LogToFile(Exception ex)
		{
			_LogToFileSub("ERROR: " + ex.ToString());
		}

		// Schreibt einen Text ohne Vorangehende Text_ApplicationName in die Logdatei
		public static void _LogToFile(string strText)
		{
			_LogToFileSub(strText);
		}

		private static void _LogToFileSub(string strText)
		{
			try
			{
				// Frame 2 skips this method and the public _LogToFile overload, landing on the
				// method that asked to log; this holds only while both overloads call here
				// directly.
				StackFrame callStack = new StackFrame(2);
				MethodBase CurrentMethodbase = callStack.GetMethod();

				string strProcedureName = CurrentMethodbase.ToString();
				// For constructors, ".ctor" in the method text is replaced by the type name, so
				// "Void .ctor()" in a class Foo becomes "Constructor: Void Foo()".
				if (CurrentMethodbase.MemberType == MemberTypes.Constructor)
				{
					if (STRFunct._CheckIsInStr(strProcedureName, ".ctor"))
					{
						strProcedureName = strProcedureName.Replace(".ctor", CurrentMethodbase.DeclaringType.Name);
					}
					else
					{
						strProcedureName = CurrentMethodbase.DeclaringType.Name;
					}
					strProcedureName = "Constructor: " + strProcedureName;
				}
				string strLongModuleName = CurrentMethodbase.DeclaringType.FullName;
				string strModuleVersion = CurrentMethodbase.DeclaringType.Assembly.FullName;
				strModuleVersion = STRFunct._GetStringByCharFROMRight(strModuleVersion, "Version=");
				strModuleVersion = STRFunct._GetStringByCharFROMRight(strModuleVersion, "ersion=");
				strModuleVersion = STRFunct._GetStringByCharFROMLeft(strModuleVersion, ",");
				_LogToFileWrite("Build: " + strModuleVersion + " - " + strLongModuleName, strProcedureName, strText);
			}
			catch
			{
				// If the stack lookup fails, the text is still written, with empty module and
				// procedure fields.
				_LogToFileWrite("", "", strText);
			}
		}
		private static void _LogToFileWrite(string strModulName, string strProcedureName, string strText)
		{
			StreamWriter myStreamFile = null;
			try
			{
				if (LogFileName == "")
				{
					LogFileName = STRFunct._COMMON_GetApplicationDataPath() + "\\DRARIRA\\DRARIRAWebDaemon\\Logs\\DRARIRAWebDaemon.Log";
					Directory.CreateDirectory(STRFunct._COMMON_GetApplicationDataPath() + "\\DRARIRA\\DRARIRAWebDaemon\\Logs\\");
				}

				int iLoop = 0;
				// Up to ten attempts 50 ms apart, so a file briefly locked by another writer
				// doesn't lose the line; setting iLoop to 10 ends the loop after a successful
				// write.
				while (iLoop < 10)
				{
					iLoop = iLoop + 1;
					try
					{
						if (File.Exists(LogFileName) && new FileInfo(LogFileName).Length > f_iMaxSize)
						{
							File.Create(LogFileName).Dispose();
						}
						myStreamFile = File.AppendText(LogFileName);
						// Line layout is local timestamp;module;procedure;text.
						myStreamFile.WriteLine(DateTime.Now.ToString() + ";" + strModulName + ";" + strProcedureName + ";" + strText);
						iLoop = 10;
					}
					catch
					{
						Thread.Sleep(50);
					}
					finally
					{
						// Closes the writer after every attempt, successful or not, so the file
						// isn't held open between retries.
						if (myStreamFile != null)
						{
							myStreamFile.Close();
						}
					}
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
