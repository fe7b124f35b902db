/*
 * Takes an INI path, an IPv4 address, a user name and a password from args[0] to args[3] in that
 * order. The address is stored in zero-padded form and the password in encoded form. All three
 * values are then read back from the file and printed after converting them back to readable form.
 * LOGFILE.LogFileName is set first so that the final log line is written beside the INI file.
 */
using System;
using System.IO;
using WebDAVClientLib;

namespace Example
{
	// Stores a server's address and login in an INI file, reads them back and logs it
	public class Program
	{
		public static int Main(string[] args)
		{
			string strINIFileName = Path.GetFullPath(args[0]);
			LOGFILE.LogFileName = Path.Combine(Path.GetDirectoryName(strINIFileName), "Example.log");
			if (!STRFunct._IsIP(args[1]))
			{
				Console.WriteLine("Not an IPv4 address: " + args[1]);
				return 1;
			}

			INIFILE._WriteToINI(strINIFileName, "Server", "Address", STRFunct._GetLongIPAddress(args[1]));
			INIFILE._WriteToINI(strINIFileName, "Login", "User", args[2]);
			INIFILE._WriteToINI(strINIFileName, "Login", "Password", STRFunct._PasswordEncode(args[3]));

			string strAddress = INIFILE._ReadFromINI(strINIFileName, "Server", "Address", "");
			string strUser = INIFILE._ReadFromINI(strINIFileName, "Login", "User", "");
			string strPassword = INIFILE._ReadFromINI(strINIFileName, "Login", "Password", "");
			Console.WriteLine("Address: " + STRFunct._GetShortIPAddress(strAddress));
			Console.WriteLine("User: " + strUser);
			Console.WriteLine("Password: " + STRFunct._PasswordDecode(strPassword));

			LOGFILE._LogToFile("Settings written to " + strINIFileName);
			Console.WriteLine("Log: " + LOGFILE.LogFileName);
			return 0;
		}
	}
}
