/*
 * Wraps the Windows profile-string functions from kernel32 in three static helpers that read one
 * key, write one key, or replace a whole section of an INI-format file. Each helper passes the
 * file path to the native call as its last argument, so callers never handle the native signatures
 * themselves.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WebDAVClientLib
{
	public class INIFILE
	{
		// Klasse zum Vereinfachen des Lesens und Schreibens in die ApplicationStati.ini Datei
		#region Windows-API-Funktionen

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(
		 string section,
		 string key,
		 string def,
		 StringBuilder retVal,
		 int size,
		 string filePath);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW", ExactSpelling = true)]
		private static extern int WritePrivateProfileString(
		 String section,
		 String key,
		 String val,
		 String filePath);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern bool WritePrivateProfileSection(
			[MarshalAs(UnmanagedType.LPTStr)] string lpAppName,
			[MarshalAs(UnmanagedType.LPTStr)] string lpString,
			[MarshalAs(UnmanagedType.LPTStr)] string lpFileName);

		#endregion Windows-API-Funktionen

		// Read method
		public static string _ReadFromINI(string strINIFileName, string strSection, string strKey, string strDefaultValue)
		{
			// The buffer holds at most 255 characters including the terminator, so longer values
			// come back truncated; when the section or key is missing, the API copies
			// strDefaultValue into the buffer instead.
			StringBuilder stringBuilder = new StringBuilder(255);
			_ = GetPrivateProfileString(strSection, strKey, strDefaultValue, stringBuilder, 255, strINIFileName);
			return stringBuilder.ToString();
		}

		// Write method
		public static long _WriteToINI(string strINIFileName, string strSection, string strKey, string strValue)
		{
			// The native int result is widened to long; zero means the write failed.
			return WritePrivateProfileString(strSection, strKey, strValue, strINIFileName);
		}

		// Delete section
		public static void _WriteSection(string strINIFileName, string strSection)
		{
			// Writes an empty key list for the section, which replaces the key lines it held; the
			// bool result is discarded.
			_ = WritePrivateProfileSection(strSection, "", strINIFileName);
		}
	}
}
