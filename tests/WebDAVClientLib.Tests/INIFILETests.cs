/*
 * Each test writes keys with _WriteToINI into its own temporary folder and reads them back with
 * _ReadFromINI. Dispose deletes that folder recursively. The tests cover replacing a value,
 * case-insensitive lookup, defaults for a missing file, key or section, emptying a single section
 * with _WriteSection, and the error code left after a failed write.
 */
using System;
using System.IO;
using WebDAVClientLib;
using Xunit;

namespace WebDAVClientLib.Tests
{
	// INIFILE on the kernel32 stand-in in stubs/
	public class INIFILETests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own folder and INI
		/// files never carry over between tests.
		/// </summary>
		private readonly string f_strFolder = Directory.CreateTempSubdirectory().FullName;

		public void Dispose()
		{
			Directory.Delete(f_strFolder, true);
		}

		[Fact]
		public void _WriteToINI_ReadsBackWhatWasWritten()
		{
			string strINIFileName = Path.Combine(f_strFolder, "Settings.ini");
			// The file does not exist yet, so the given default is returned.
			Assert.Equal("none", INIFILE._ReadFromINI(strINIFileName, "Server", "Address", "none"));

			// A non-zero return means the write succeeded.
			Assert.NotEqual(0, INIFILE._WriteToINI(strINIFileName, "Server", "Address", "10.0.0.1"));
			Assert.NotEqual(0, INIFILE._WriteToINI(strINIFileName, "Login", "User", "Jürgen"));
			// Writing the same key again replaces its value rather than adding a second entry.
			Assert.NotEqual(0, INIFILE._WriteToINI(strINIFileName, "Server", "Address", "10.0.0.2"));

			Assert.Equal("10.0.0.2", INIFILE._ReadFromINI(strINIFileName, "Server", "Address", ""));
			// Section and key names match regardless of case, and a non-ASCII value reads back
			// unchanged.
			Assert.Equal("Jürgen", INIFILE._ReadFromINI(strINIFileName, "login", "USER", ""));
			// A missing key in an existing section and a key in a missing section both give the
			// default.
			Assert.Equal("none", INIFILE._ReadFromINI(strINIFileName, "Login", "Password", "none"));
			Assert.Equal("none", INIFILE._ReadFromINI(strINIFileName, "Proxy", "User", "none"));
		}

		[Fact]
		public void _WriteSection_EmptiesOnlyThatSection()
		{
			string strINIFileName = Path.Combine(f_strFolder, "Settings.ini");
			INIFILE._WriteToINI(strINIFileName, "Server", "Address", "10.0.0.1");
			INIFILE._WriteToINI(strINIFileName, "Login", "User", "admin");

			// The [Server] header stays but its keys are removed; the Login section is not
			// affected.
			INIFILE._WriteSection(strINIFileName, "Server");

			Assert.Equal("", INIFILE._ReadFromINI(strINIFileName, "Server", "Address", ""));
			Assert.Equal("admin", INIFILE._ReadFromINI(strINIFileName, "Login", "User", ""));
			Assert.Contains("[Server]", File.ReadAllText(strINIFileName));
		}

		[Fact]
		public void _GetLastError_GivesTheErrorOfAFailing_WriteSection()
		{
			// The Missing folder was never created, so this write fails.
			INIFILE._WriteSection(Path.Combine(f_strFolder, "Missing", "Settings.ini"), "Server");

			// The error is read straight after the failing call, before any other call can replace
			// it.
			int iError = STRFunct._GetLastError();
			Assert.Equal(2, iError);
			Assert.Equal("No such file or directory", STRFunct._GetLastErrorText(iError));
		}
	}
}
