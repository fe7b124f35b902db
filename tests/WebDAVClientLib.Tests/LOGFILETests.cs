/*
 * The constructor runs before each test and points the static LogFileName into a new temporary
 * folder. It also resets MaxSize to 1048576, because a static setting changed by one test, such as
 * the limit of 10 below, would otherwise carry over into later tests. Dispose removes the folder.
 */
using System;
using System.IO;
using WebDAVClientLib;
using Xunit;

namespace WebDAVClientLib.Tests
{
	// LOGFILE is static: all its tests stay in this class, on a temporary file
	public class LOGFILETests : IDisposable
	{
		private readonly string f_strFolder = Directory.CreateTempSubdirectory().FullName;

		public LOGFILETests()
		{
			LOGFILE.LogFileName = Path.Combine(f_strFolder, "Test.log");
			LOGFILE.MaxSize = 1048576;
		}

		public void Dispose()
		{
			Directory.Delete(f_strFolder, true);
		}

		[Fact]
		public void _LogToFile_AppendsTextAndExceptionsWithTheCaller()
		{
			LOGFILE._LogToFile("first line");
			LOGFILE._LogToFile(new InvalidOperationException("broken"));

			string[] strLines = File.ReadAllLines(LOGFILE.LogFileName);
			Assert.Equal(2, strLines.Length);
			// Each line records the calling method, then a semicolon, then the text. Exceptions
			// are written with an "ERROR:" prefix followed by their type and message.
			Assert.Contains(nameof(_LogToFile_AppendsTextAndExceptionsWithTheCaller), strLines[0]);
			Assert.EndsWith(";first line", strLines[0]);
			Assert.Contains(";ERROR: System.InvalidOperationException: broken", strLines[1]);
		}

		[Fact]
		public void _LogToFile_StartsOverPastMaxSize()
		{
			// The first line alone exceeds 10 bytes, so the second write starts the file over and
			// only that line remains.
			LOGFILE.MaxSize = 10;
			LOGFILE._LogToFile("first line");
			LOGFILE._LogToFile("second line");

			string[] strLines = File.ReadAllLines(LOGFILE.LogFileName);
			Assert.Single(strLines);
			Assert.EndsWith(";second line", strLines[0]);
		}

		[Fact]
		public void _ClearLogFile_EmptiesTheFile()
		{
			LOGFILE._LogToFile("first line");

			LOGFILE._ClearLogFile();

			// The file still exists after clearing, but its length is zero.
			Assert.Equal(0, new FileInfo(LOGFILE.LogFileName).Length);
		}
	}
}
