/*
 * Calls STRFunct's static helpers with fixed inputs and compares the results to expected literals.
 * The tests share no state. The _Paths test reads real folders, and _GetParameter and
 * _GetValueByParameter shorten the ref string they are given.
 */
using System;
using System.IO;
using WebDAVClientLib;
using Xunit;

namespace WebDAVClientLib.Tests
{
	public class STRFunctTests
	{
		[Fact]
		public void _CreateSQLFieldValueByValue_GivesSQLValues()
		{
			// An empty value gives NULL, and the last flag turns the result into a comparison ("Is
			// NULL", "= 'x'"). With the numeric flag, "3,5" becomes an unquoted 3.5. Text is
			// quoted with embedded quotes doubled.
			Assert.Equal(" NULL", STRFunct._CreateSQLFieldValueByValue("", false, false));
			Assert.Equal(" Is NULL", STRFunct._CreateSQLFieldValueByValue("", false, true));
			Assert.Equal("3.5", STRFunct._CreateSQLFieldValueByValue("3,5", true, false));
			Assert.Equal(" 'O''Neil'", STRFunct._CreateSQLFieldValueByValue("O'Neil", false, false));
			Assert.Equal(" = 'x'", STRFunct._CreateSQLFieldValueByValue("x", false, true));
			Assert.Equal("a''b''", STRFunct._ReplaceInvertedComma("a'b'"));
		}

		[Fact]
		public void _Check_TellsValidValues()
		{
			// The substring match ignores case, so "dav" is found in "WebDAV".
			Assert.True(STRFunct._CheckIsInStr("WebDAV", "dav"));
			Assert.False(STRFunct._CheckIsInStr("WebDAV", "ftp"));
			Assert.True(STRFunct._CheckIsINT("-42"));
			Assert.False(STRFunct._CheckIsINT("4x"));
			Assert.True(STRFunct._CheckIsDECIMAL("42"));
			Assert.False(STRFunct._CheckIsDECIMAL("x"));
			Assert.True(STRFunct._CheckIsDOUBLE("42"));
			Assert.False(STRFunct._CheckIsDOUBLE("x"));
			Assert.True(STRFunct._CheckIsDateTime("2024-05-17"));
			Assert.False(STRFunct._CheckIsDateTime("x"));
			Assert.True(STRFunct._IsEmail("user@example.org"));
			Assert.False(STRFunct._IsEmail("user.example.org"));
			Assert.True(STRFunct._IsIP("192.168.1.20"));
			// The address needs exactly four parts, each from 0 to 255.
			Assert.False(STRFunct._IsIP("256.1.1.1"));
			Assert.False(STRFunct._IsIP("1.2.3"));
		}

		[Fact]
		public void _Convert_GivesValuesOrDefaults()
		{
			// A bare number is read as a day count: 5 gives 1900-01-06. Unparsable text gives
			// 1800-01-01 instead of throwing.
			Assert.Equal(new DateTime(1900, 1, 6), STRFunct._ConvertToDATETIME("5"));
			Assert.Equal(new DateTime(2024, 5, 17), STRFunct._ConvertToDATETIME("2024-05-17"));
			Assert.Equal(new DateTime(1800, 1, 1), STRFunct._ConvertToDATETIME("junk"));
			Assert.Equal(42, STRFunct._ConvertToINT("42"));
			Assert.Equal(0, STRFunct._ConvertToINT("junk"));
			Assert.Equal(5000000000, STRFunct._ConvertToINT64("5000000000"));
			Assert.Equal(0, STRFunct._ConvertToINT64("junk"));
			// An unparsable element becomes 0 in its place, so positions are kept.
			Assert.Equal(new uint[] { 1, 0, 3 }, STRFunct._ConvertToINTArray("1;x;3", ';'));
		}

		[Fact]
		public void _CutAndParse_GivesTheParts()
		{
			string strValue = "abcdef";
			STRFunct._CorrectLenght(ref strValue, 3);
			Assert.Equal("abc", strValue);
			// Counts the separators: "a;b;c;d" has three.
			Assert.Equal(3, STRFunct._GetCountOfString("a;b;c;d", ";"));

			strValue = "a, b, c";
			// Returns the text before the first separator and removes it, together with the
			// separator, from the ref string.
			Assert.Equal("a", STRFunct._GetValueByParameter(ref strValue, ", "));
			Assert.Equal("b, c", strValue);

			Assert.Equal("c", STRFunct._GetStringByCharFROMRight("a;b;c", ";"));
			Assert.Equal("a", STRFunct._GetStringByCharFROMLeft("a;b;c", ";"));
			// Returns the text up to the given separator count: the second ";" gives "a;b".
			Assert.Equal("a;b", STRFunct._GetStringByCharAndNumberFROMLeft("a;b;c", ";", 2));
			Assert.Equal("ab", STRFunct._Left("abcdef", 2));
			Assert.Equal("ef", STRFunct._Right("abcdef", 2));

			strValue = "\"a;b\";c";
			// Quotes keep a separator inside a field and are stripped from the result. Repeated
			// calls walk through the fields, one field per call.
			Assert.Equal("a;b", STRFunct._GetParameter(ref strValue, ";"));
			Assert.Equal("c", strValue);
			strValue = "a;\"b;c\"";
			Assert.Equal("a", STRFunct._GetParameter(ref strValue, ";"));
			Assert.Equal("b;c", STRFunct._GetParameter(ref strValue, ";"));

			Assert.Equal("007", STRFunct._PreFill("7", 3, "0"));
			Assert.Equal(2, STRFunct._Mod(17, 5));
		}

		[Fact]
		public void _Correct_GivesInventoryValues()
		{
			// The expected values are the powers of two just above the inputs: 1000 gives 1024,
			// 8000 gives 8192.
			Assert.Equal(1024, STRFunct._CorrectPhysMem(1000));
			Assert.Equal(8192, STRFunct._CorrectPhysMem(8000));
			// 25 characters become five hyphenated groups of five. When the second group is
			// "BBBBB", the text "Volume License" is returned instead.
			Assert.Equal("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", STRFunct._CorrectDigitalProductID("ABCDEFGHIJKLMNOPQRSTUVWXY"));
			Assert.Equal("Volume License", STRFunct._CorrectDigitalProductID("ABCDEBBBBBKLMNOPQRSTUVWXY"));
		}

		[Fact]
		public void _Password_EncodesAndDecodes()
		{
			string strCode = STRFunct._PasswordEncode("secret");
			Assert.NotEqual("secret", strCode);
			Assert.Equal("secret", STRFunct._PasswordDecode(strCode));
			// Decoding an encoded "úúúsecretúúú" yields "secret" without the surrounding
			// characters. An empty text decrypts to an empty string.
			Assert.Equal("secret", STRFunct._PasswordDecode(STRFunct._PasswordEncode("úúúsecretúúú")));
			Assert.Equal("", STRFunct._TextDecrypt("0123456789", ""));
		}

		[Fact]
		public void _IPAddress_GivesItsForms()
		{
			Assert.Equal("192.168.001.020", STRFunct._GetLongIPAddress("192.168.1.20"));
			Assert.Equal("192.168.1.20", STRFunct._GetShortIPAddress("192.168.001.020"));
			Assert.Equal(168, STRFunct._SplitIP("192.168.1.20", 2));
			Assert.Equal(20, STRFunct._SplitIP("192.168.1.20", 4));
		}

		[Fact]
		public void _Paths_GiveFolders()
		{
			// The expected folder is the one holding the library assembly.
			Assert.Equal(Path.GetDirectoryName(typeof(STRFunct).Assembly.Location), STRFunct._AppPath());
			Assert.True(Directory.Exists(STRFunct._COMMON_GetApplicationDataPath()));
			// Linux has no System folder
			Assert.Equal("", STRFunct._COMMON_GetSystem32Path());
		}

		[Fact]
		public void _Stream_BytesGoThroughUnchanged()
		{
			byte[] oBytes = { 1, 2, 3, 250 };
			// Bytes go through a MemoryStream and back unchanged, and a null stream gives null.
			Assert.Equal(oBytes, STRFunct._StreamToByteArray(STRFunct._ByteArrayToMemoryStream(oBytes)));
			Assert.Null(STRFunct._StreamToByteArray(null));
		}
	}
}
