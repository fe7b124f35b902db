/*
 * Static helpers shared across the library: Win32 error lookup, SQL literal building, and
 * string-to-number and date conversion that returns defaults instead of throwing. It also covers
 * substring extraction by separators, IPv4 padding and splitting, a hex/XOR encoding pair for
 * passwords, and stream and byte-array conversion. Many helpers catch all exceptions and fall back
 * to a default or to their input. _GetParameter is the tokenizer under the IP helpers, while
 * LOGFILE relies on _CheckIsInStr, the FROMRight/FROMLeft extractors and the application data
 * path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace WebDAVClientLib
{
	public class STRFunct
	{
		[DllImport("kernel32.dll")]
		private static extern int GetLastError();

		[DllImport("kernel32.dll")]
		private static extern UInt32 FormatMessage(UInt32 dwFlags, IntPtr lpSource, UInt32 dwMessageId, UInt32 dwLanguageId, [Out] StringBuilder lpBuffer, UInt32 nSize, IntPtr Arguments);

		public static int _GetLastError()
		{
			// Uses the error code the marshaller saved after the last SetLastError P/Invoke call;
			// wrapping it in Win32Exception hands back that same number.
			Win32Exception win32Exception = new Win32Exception(Marshal.GetLastWin32Error());
			return win32Exception.NativeErrorCode;
		}
		public static string _GetLastErrorText(int iErrorNumber)
		{
			Win32Exception win32Exception = new Win32Exception(iErrorNumber);
			// Win32Exception looks up the system message text for the given code.
			return win32Exception.Message;
		}

		[Flags]
		private enum KeyStates
		{
			None = 0,
			Down = 1,
			Toggled = 2
		}

		/// <summary>
		/// Builds a SQL value fragment with a leading space: empty input becomes " NULL", or " Is
		/// NULL" for comparisons; numbers get a comma decimal turned into a dot ("1,5" compared
		/// gives " =1.5"); text is quoted with doubled apostrophes ("O'Neil" gives " 'O''Neil'").
		/// </summary>
		public static string _CreateSQLFieldValueByValue(string strValue, bool bValueisInt, bool bAsCompare)
		{
			string strSQLFieldValue = "";
			if (strValue == "")
			{
				strSQLFieldValue = " NULL";
				if (bAsCompare)
				{
					strSQLFieldValue = " Is" + strSQLFieldValue;
				}
			}
			else
			{
				if (bValueisInt)
				{
					strSQLFieldValue = strValue.Replace(",", ".");
				}
				else
				{
					strSQLFieldValue = " '" + _ReplaceInvertedComma(strValue) + "'";
				}
				if (bAsCompare)
				{
					strSQLFieldValue = " =" + strSQLFieldValue;
				}
			}
			return strSQLFieldValue;
		}
		public static bool _CheckIsInStr(string strValue, string strSearchvalue)
		{
			// Case-insensitive containment done by uppercasing both sides; a null argument throws.
			if (strValue.ToUpper().IndexOf(strSearchvalue.ToUpper()) != -1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static bool _CheckIsINT(string strValue)
		{
			try
			{
				// Convert.ToInt64 parses with the current culture and turns null into 0, so null
				// counts as an integer here; the decimal, double and date probes below behave the
				// same way.
				Convert.ToInt64(strValue);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static DateTime _ConvertToDATETIME(string strValue)
		{
			// 1800-01-01 is returned when the text can't be converted at all.
			DateTime dtConverted_DateTime = new DateTime(1800, 1, 1);
			try
			{
				// Integer text is read as a day count from 1900-01-01, so "365" gives 1901-01-01;
				// a count too large for Int32 or DateTime leaves 1900-01-01, not the 1800
				// fallback.
				if (_CheckIsINT(strValue))
				{
					try
					{
						dtConverted_DateTime = new DateTime(1900, 1, 1);
						dtConverted_DateTime = dtConverted_DateTime.AddDays(Convert.ToInt32(strValue));
					}
					catch
					{
					}
				}
				else
				{
					// Other text is parsed as a date with the current culture.
					dtConverted_DateTime = Convert.ToDateTime(strValue);
				}
			}
			catch
			{
			}
			return dtConverted_DateTime;
		}
		public static int _ConvertToINT(string strValue)
		{
			try
			{
				// Bad format and overflow return 0, the same as the text "0".
				return Convert.ToInt32(strValue);
			}
			catch
			{
				return 0;
			}
		}
		public static Int64 _ConvertToINT64(string strValue)
		{
			try
			{
				return Convert.ToInt64(strValue);
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// Splits on cSplitChar and parses each piece; pieces that fail TryParse, such as "", "x"
		/// or "-1", become 0, so "10,,x,5" gives [10, 0, 0, 5].
		/// </summary>
		public static UInt32[] _ConvertToINTArray(string strValue, char cSplitChar)
		{
			Func<string, UInt32> toUInt32 =
				strChar =>
				{
					UInt32.TryParse(strChar, out UInt32 result);
					return result;
				};
			return Array.ConvertAll(strValue.Split(cSplitChar), new Converter<string, UInt32>(toUInt32));
		}
		public static bool _CheckIsDECIMAL(string strValue)
		{
			try
			{
				Convert.ToDecimal(strValue);
				return true;
			}
			catch
			{
				return false;
			}
		}
		public static bool _CheckIsDOUBLE(string strValue)
		{
			try
			{
				Convert.ToDouble(strValue);
				return true;
			}
			catch
			{
				return false;
			}
		}
		public static bool _CheckIsDateTime(string strValue)
		{
			try
			{
				Convert.ToDateTime(strValue);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Truncates through ref to at most iMaxSize characters; shorter strings are left alone.
		/// </summary>
		public static void _CorrectLenght(ref string strValue, int iMaxSize)
		{
			if (strValue.Length > iMaxSize)
			{
				strValue = strValue.Substring(0, iMaxSize);
			}
		}

		public static int _CorrectPhysMem(int iPhysMem)
		{
			double iRestVar = 0;
			int counter = 0;
			int i = 0;
			bool found = false;

			// The rounding step grows with the size: 8 below 32, 16 below 128, 32 below 512,
			// otherwise 64.
			if (iPhysMem < 32)
			{
				counter = 8;
			}
			else if (iPhysMem < 128)
			{
				counter = 16;
			}
			else if (iPhysMem < 512)
			{
				counter = 32;
			}
			else
			{
				counter = 64;
			}

			// Math.Round uses banker's rounding here, so a quotient of 2.5 becomes 2.
			iRestVar = Math.Round(Convert.ToDouble(iPhysMem) / counter);
			if (iRestVar > i)
			{
				// Raises the step count to the next multiple of 4 up to 196: for 100 the step is
				// 16, 100/16 rounds to 6, which becomes 8, giving 128; for 1000 the step is 64,
				// giving 16 and so 1024. Counts above 196 stay as they are, and zero or negative
				// input returns the rounded value unchanged.
				while (!found && i <= 192)
				{
					if (iRestVar > i && iRestVar <= i + 4)
					{
						iRestVar = i + 4;
						found = true;
					}
					else
					{
						i += 4;
					}
				}
			}
			return Convert.ToInt32(iRestVar * counter);
		}
		public static string _CorrectDigitalProductID(string sDigitalProductID)
		{
			string workDigitalProductID = "";
			if (sDigitalProductID != "" && sDigitalProductID != null)
			{
				workDigitalProductID = sDigitalProductID;
				// Needs at least 25 characters and formats the first 25 as five dash-separated
				// groups of five; null or empty input skips this and yields "".
				workDigitalProductID = workDigitalProductID.Substring(0, 5) + "-" + workDigitalProductID.Substring(5, 5) + "-" + workDigitalProductID.Substring(10, 5) + "-" + workDigitalProductID.Substring(15, 5) + "-" + workDigitalProductID.Substring(20, 5);
			}
			// Any result containing "BBBBB", in any case, is replaced by "Volume License".
			if (_CheckIsInStr(workDigitalProductID, "BBBBB"))
			{
				workDigitalProductID = "Volume License";
			}
			return workDigitalProductID;
		}
		public static int _GetCountOfString(string strValue, string strSearchvalue)
		{
			int iCountOfString = 0;
			// Counts non-overlapping, case-sensitive matches by cutting past each one, so "aaaa"
			// with "aa" counts 2.
			while (strValue.IndexOf(strSearchvalue) >= 0)
			{
				iCountOfString++;
				strValue = strValue.Substring(strValue.IndexOf(strSearchvalue) + strSearchvalue.Length);
			}
			return iCountOfString;
		}

		/// <summary>
		/// Returns the text before the first separator and leaves the rest in strValue; without a
		/// separator it returns everything and empties strValue. "a;b;c" with ";" returns "a" and
		/// leaves "b;c", and unlike _GetParameter quotes get no special treatment.
		/// </summary>
		public static string _GetValueByParameter(ref string strValue, string strSearchvalue)
		{
			int iFindPos;
			string strValuePart = "";
			try
			{
				// Get position of the next parameter in the string
				iFindPos = strValue.IndexOf(strSearchvalue);

				// Was a parameter found?
				if (iFindPos > -1)
				{
					// Parameter was found, copy value part
					strValuePart = strValue.Substring(0, iFindPos);

					// Copy rest by removing the parameter
					strValue = strValue.Substring(iFindPos + strSearchvalue.Length);
				}
				else
				{
					// Parameter was not found, copy complete string
					strValuePart = strValue;
					strValue = "";
				}
			}
			catch
			{
			}
			return strValuePart;
		}

		public static string _GetStringByCharFROMRight(string strText, string strChar)
		{
			string strValue;
			if (_CheckIsInStr(strText, strChar))
			{
				// Keeps the text after the last case-insensitive match, so ("a=b=c", "=") gives
				// "c"; without a match the whole text comes back.
				strValue = strText.Substring(strText.ToUpper().LastIndexOf(strChar.ToUpper()) + strChar.Length);
			}
			else
			{
				strValue = strText;
			}
			return strValue;
		}
		public static string _GetStringByCharFROMLeft(string strText, string strChar)
		{
			string strValue;
			if (_CheckIsInStr(strText, strChar))
			{
				// Keeps the text before the first case-insensitive match, so ("key=val", "=")
				// gives "key".
				strValue = strText.Substring(0, strText.ToUpper().IndexOf(strChar.ToUpper()));
			}
			else
			{
				strValue = strText;
			}
			return strValue;
		}
		public static string _GetStringByCharAndNumberFROMLeft(string strText, string strChar, int iNumber)
		{
			// Find the first String to an character String at a certain position from left
			// Return: The first String
			// Parameter: 
			//   strText = Complete Text
			//   strChar = Seperator
			//   iNumber = Position
			int iCounter = 0;
			string strValue = "";
			try
			{
				if (_CheckIsInStr(strText, strChar))
				{
					int i = 0;
					bool found = false;
					// Copies characters until the iNumber-th case-sensitive separator and returns
					// what precedes it: ("a.b.c", ".", 2) gives "a.b". A separator in the last
					// position is never counted, and when too few separators are found the whole
					// text is returned.
					while (i <= strText.Length - 1 && !(found))
					{
						if (strText.Length > i + strChar.Length)
						{
							string subText = strText.Substring(i, strChar.Length);
							if (subText == strChar)
							{
								iCounter = iCounter + 1;
								if (iCounter == iNumber)
								{
									found = true;
								}
								else
								{
									strValue = strValue + subText.Substring(0, 1);
									i = i + 1;
								}
							}
							else
							{
								strValue = strValue + strText.Substring(i, 1);
								i = i + 1;
							}
						}
						else
						{
							strValue = strValue + strText.Substring(i, strText.Length - i);
							break;
						}
					}
				}
				else
				{
					strValue = strText;
				}
			}
			catch
			{
			}
			return strValue;
		}

		public static string _Left(string sParam, int iLength)
		{
			// emulates VB' s Left function
			return sParam.Substring(0, iLength);
		}
		public static string _Right(string sParam, int iLength)
		{
			// emulates VB' s Right function
			return sParam.Substring(sParam.Length - iLength, iLength);
		}
		public static string _ReplaceInvertedComma(string strValue)
		{
			// Doubling each apostrophe lets the value sit inside a single-quoted SQL literal, as
			// _CreateSQLFieldValueByValue does.
			return strValue.Replace("'", "''");
		}

		public static string _AppPath()
		{
			// Return application path
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}
		public static string _COMMON_GetApplicationDataPath()
		{
			String DataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			// Falls back to a Settings folder beside the executing assembly when the common
			// application data folder doesn't exist.
			if (!Directory.Exists(DataPath))
			{
				DataPath = _AppPath() + "\\Settings";
			}
			return DataPath;
		}

		public static string _COMMON_GetSystem32Path()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.System);
		}

		public static string _PasswordDecode(string CodePwd)
		{
			// Decrypt string (ASC, XOR, HEX)
			if (CodePwd == null) return CodePwd;

			string strKey = "<XOR_KEY_PLACEHOLDER>";
			// The key is doubled until it is at least as long as the encoded text, which is twice
			// the length of the decoded result, so the key covers every character.
			while (CodePwd.Length > strKey.Length)
			{
				strKey = strKey + strKey;
			}
			int ascCodePwd = 0;
			int intHex = 0;
			string Pwd = "";
			int j = 0;
			try
			{
				int i;
				// Each pair of hex digits is XORed with the next key character, reversing
				// _PasswordEncode; any parse error returns the input unchanged.
				for (i = 0; i <= CodePwd.Length - 1; i = i + 2)
				{
					ascCodePwd = Convert.ToChar(strKey.Substring(j, 1));
					intHex = Convert.ToInt16(CodePwd.Substring(i, 2), 16);
					Pwd = Pwd + Convert.ToChar(ascCodePwd ^ intHex).ToString();
					j = j + 1;
				}
			}
			catch
			{
				Pwd = CodePwd;
			}
			if (Pwd.Length < 3)
			{
				return Pwd;
			}
			else
			{
				// A result framed by three "ú" characters at both ends has the frame stripped
				// before it is returned.
				if (Pwd.Substring(0, 3).Equals("úúú") && Pwd.Substring(Pwd.Length - 3, 3).Equals("úúú"))
				{
					return Pwd.Substring(3, Pwd.Length - 6);
				}
				else
				{
					return Pwd;
				}
			}
		}

		public static bool _IsEmail(string strtext)
		{
			return Regex.IsMatch(strtext, @".+@.+[.]..+");
		}

		public static bool _IsIP(string strIP)
		{
			return Regex.IsMatch(strIP, @"\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b");
		}

		public static string _PasswordEncode(string CodePwd)
		{
			// Encrypt string (ASC, XOR, HEX)
			if (CodePwd == null) return CodePwd;

			string strKey = "<XOR_KEY_PLACEHOLDER>";
			while (CodePwd.Length > strKey.Length)
			{
				strKey = strKey + strKey;
			}
			int ascCodePwd = 0;
			string shex = "";
			string strCode = "";
			try
			{
				int i;
				for (i = 0; i <= CodePwd.Length - 1; i = i + 1)
				{
					// Each character is XORed with the key character at the same position and
					// written as two uppercase hex digits, so the output is twice as long; only
					// XOR results up to 0xFF fit the two-digit pairs that _PasswordDecode reads.
					int ascKey = Convert.ToChar(strKey.Substring(i, 1));
					ascCodePwd = Convert.ToChar(CodePwd.Substring(i, 1));
					shex = Conversion.Hex(ascKey ^ ascCodePwd);
					if (shex.Length == 1)
					{
						shex = "0" + shex;
					}
					strCode = strCode + shex;
				}
			}
			catch
			{
				strCode = CodePwd;
			}
			return strCode;
		}
		public static string _TextDecrypt(string CodePwd, string strKey)
		{
			// Decrypt string (ASC, XOR, HEX)
			if (CodePwd == null)
			{
				return CodePwd;
			}
			strKey = "<TEXT_KEY_PLACEHOLDER>";
			while (CodePwd.Length > strKey.Length)
			{
				strKey = strKey + strKey;
			}
			// The first 16 characters are padding and are dropped, so shorter input gives ""; the
			// rest is decoded pair by pair like _PasswordDecode, without the "ú" frame check.
			if (CodePwd.Length < 16)
			{
				return "";
			}
			else
			{
				// Fuellung am Anfang reduzieren
				CodePwd = CodePwd.Substring(16);
				int ascCodePwd = 0;
				int intHex = 0;
				string Pwd = "";
				int j = 0;
				try
				{
					int i;
					for (i = 0; i <= CodePwd.Length - 1; i = i + 2)
					{
						ascCodePwd = Convert.ToChar(strKey.Substring(j, 1));
						intHex = Convert.ToInt16(CodePwd.Substring(i, 2), 16);
						Pwd = Pwd + Convert.ToChar(ascCodePwd ^ intHex).ToString();
						j = j + 1;
					}
				}
				catch
				{
					Pwd = CodePwd;
				}
				return Pwd;
			}
		}
		public static string _GetLongIPAddress(string strIPAddress)
		{
			// Get a IP4 Address with all positions 3 bits
			// Parameter:
			//   strIPAddress = Short Ip Address (CCC.CCC.CCC.CCC)
			// Return:
			//   Long IP Address (EEE.EEE.EEE.EEE)
			try
			{
				string strIPPart = "";
				string longIPAddress = "";
				while (strIPAddress.Length > 0)
				{
					strIPPart = _GetParameter(ref strIPAddress, ".");
					longIPAddress = longIPAddress + _PreFill(strIPPart, 3, "0");
					if (strIPAddress.Length > 0)
					{
						longIPAddress = longIPAddress + ".";
					}
				}
				return longIPAddress;
			}
			catch
			{
				return strIPAddress;
			}
		}
		public static int _Mod(int iValue, int iParameter)
		{
			// Integer division truncates toward zero, so the remainder keeps the dividend's sign:
			// _Mod(-7, 3) is -1, and a zero divisor throws DivideByZeroException.
			int iResult = iValue / iParameter;
			return iValue - iParameter * iResult;
		}
		public static string _GetShortIPAddress(string strIPAddress)
		{
			// Get a IP4 Address with all positions 1 bits
			// Parameter:
			//   strIPAddress = Short Ip Address (CCC.CCC.CCC.CCC)
			// Return:
			//  short IP Address (EEE.EEE.EEE.EEE)
			try
			{
				string strIPPart = "";
				string shortIPAddress = "";
				while (strIPAddress.Length > 0)
				{
					strIPPart = _GetParameter(ref strIPAddress, ".");
					strIPPart = Convert.ToInt32(strIPPart).ToString();
					shortIPAddress = shortIPAddress + strIPPart;
					if (strIPAddress.Length > 0)
					{
						shortIPAddress = shortIPAddress + ".";
					}
				}
				return shortIPAddress;
			}
			catch
			{
				return "";
			}
		}
		public static int _SplitIP(string strIPAddress, int iNumber)
		{
			// Split a IP4 in four pieces
			// Parameter:
			//   strIPAddress = short IP Address (EEE.EEE.EEE.EEE)
			int iIpAddress = 0;
			string strTempIPAddress = strIPAddress;
			// iNumber 1 to 4 picks the octet, and each case first discards the earlier parts from
			// a local copy, so the caller's string is untouched; any other number returns 0, and a
			// non-numeric octet throws to the caller.
			switch (iNumber)
			{
				case 1:
					iIpAddress = Convert.ToInt32(_GetParameter(ref strTempIPAddress, "."));
					break;
				case 2:
					_ = _GetParameter(ref strTempIPAddress, ".");
					iIpAddress = Convert.ToInt32(_GetParameter(ref strTempIPAddress, "."));
					break;
				case 3:
					_ = _GetParameter(ref strTempIPAddress, ".");
					_ = _GetParameter(ref strTempIPAddress, ".");
					iIpAddress = Convert.ToInt32(_GetParameter(ref strTempIPAddress, "."));
					break;
				case 4:
					_ = _GetParameter(ref strTempIPAddress, ".");
					_ = _GetParameter(ref strTempIPAddress, ".");
					_ = _GetParameter(ref strTempIPAddress, ".");
					iIpAddress = Convert.ToInt32(_GetParameter(ref strTempIPAddress, "."));
					break;
			}
			return iIpAddress;
		}
		public static string _GetParameter(ref string strInput, string strSearchString)
		{
			// Get a part of a String (strInput) separated by a sign (strSearchString)
			// Parameter:
			//   strInput = Complete String
			//   strSearchString = Seperation Sign
			// Return:
			//   Part of the string
			int iPos = -1;
			int iLenght;
			string strBack = "";

			iLenght = strSearchString.Length;
			// Empty input returns "" and stays empty, which ends the loops in the IP helpers.
			if (strInput != "")
			{
				// A leading double quote starts a quoted value kept whole even if it contains the
				// separator: for "a.b".c with "." the method returns a.b and leaves c. Without a
				// closing quote, only the opening quote is dropped.
				if (strInput.IndexOf("\"") == 0)
				{
					// Wir haben ein Anführungszeichen am Anfang
					strInput = strInput.Substring(1);
					if (strInput.IndexOf("\"") > -1)
					{
						// Und wir haben ein zweites im Suchstring
						strBack = strInput.Substring(0, strInput.IndexOf("\""));
						strInput = strInput.Substring(strInput.IndexOf("\"") + 1);
					}
				}


				// Position des nächsten Parameters ermitteln
				iPos = strInput.IndexOf(strSearchString);

				// Parameter gefunden?
				if (iPos > -1)
				{
					// Parameter wurde gefunden, dann Wert kopieren
					strBack = strBack + strInput.Substring(0, iPos);
					// Und die restliche Zeichenkette ermitteln (Parameter muss entfernt werden)
					strInput = strInput.Substring(iPos + iLenght);
				}
				else if (iPos == -1)
				{
					// Parameter wurde nicht gefunden, dann den Rest als Wert kopieren
					strBack = strBack + strInput;
					strInput = "";
				}
			}
			return strBack;
		}
		public static string _PreFill(string strValue, int iDigits, string strChar)
		{
			// Left-pads with strChar until the length reaches iDigits, so ("7", 3, "0") gives
			// "007"; an empty strChar leaves the value unchanged.
			while (strValue.Length < iDigits && strChar != "")
			{
				strValue = strChar + strValue;
			}
			return strValue;
		}
		public static Byte[] _StreamToByteArray(Stream oStream)
		{
			Byte[] oByteData = null;

			try
			{
				// A null stream returns null; otherwise the whole stream is read from position 0,
				// which needs a seekable stream with a known Length, and errors are logged.
				if (oStream != null)
				{
					oByteData = new Byte[oStream.Length];
					oStream.Seek(0, SeekOrigin.Begin);
					oStream.Read(oByteData, 0, (int)oStream.Length);
				}
			}
			catch (Exception ex)
			{
				// Fehlerbehandlung: Fehler loggen verwenden
				LOGFILE._LogToFile(ex);
			}

			return oByteData;
		}

		public static MemoryStream _ByteArrayToMemoryStream(Byte[] oByteData)
		{
			// Always returns a stream positioned at 0, empty when the input is null or empty; the
			// caller owns it and disposes of it.
			MemoryStream oMemoryStream = new MemoryStream();
			try
			{
				if (oByteData != null && oByteData.Length > 0)
				{
					oMemoryStream.Write(oByteData, 0, oByteData.Length);
					oMemoryStream.Seek(0, SeekOrigin.Begin);
				}
			}
			catch (Exception ex)
			{
				// Fehlerbehandlung: Fehler loggen verwenden
				LOGFILE._LogToFile(ex);
			}

			return oMemoryStream;
		}
	}
}
