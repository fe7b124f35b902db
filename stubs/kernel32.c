/* Stand-in for the kernel32 INI-file calls of src/INIFILE.cs where Windows is not there:
   GetPrivateProfileString, WritePrivateProfileStringW and WritePrivateProfileSection on UTF-8 files.
   Built by kernel32.targets as libkernel32.so and libkernel32.dll.so. */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

// Reads a whole file, NUL-terminated; NULL when it can't be read
static char *_Load(const char *strFile)
{
	FILE *pFile = fopen(strFile, "rb");
	if (pFile == NULL)
	{
		return NULL;
	}
	fseek(pFile, 0, SEEK_END);
	long lSize = ftell(pFile);
	rewind(pFile);
	char *strText = malloc(lSize + 1);
	strText[fread(strText, 1, lSize, pFile)] = 0;
	fclose(pFile);
	return strText;
}

// UTF-16 string (as .NET hands it on) to a new UTF-8 string
static char *_Utf8(const uint16_t *wstrText)
{
	if (wstrText == NULL)
	{
		return NULL;
	}
	size_t iLen = 0;
	while (wstrText[iLen])
	{
		iLen++;
	}
	char *strText = malloc(iLen * 3 + 1);
	char *p = strText;
	for (size_t i = 0; i < iLen; i++)
	{
		uint32_t c = wstrText[i];
		if (c >= 0xD800 && c < 0xDC00 && wstrText[i + 1] >= 0xDC00 && wstrText[i + 1] < 0xE000)
		{
			c = 0x10000 + ((c - 0xD800) << 10) + (wstrText[++i] - 0xDC00);
		}
		if (c < 0x80)
		{
			*p++ = c;
		}
		else if (c < 0x800)
		{
			*p++ = 0xC0 | c >> 6;
			*p++ = 0x80 | (c & 0x3F);
		}
		else if (c < 0x10000)
		{
			*p++ = 0xE0 | c >> 12;
			*p++ = 0x80 | (c >> 6 & 0x3F);
			*p++ = 0x80 | (c & 0x3F);
		}
		else
		{
			*p++ = 0xF0 | c >> 18;
			*p++ = 0x80 | (c >> 12 & 0x3F);
			*p++ = 0x80 | (c >> 6 & 0x3F);
			*p++ = 0x80 | (c & 0x3F);
		}
	}
	*p = 0;
	return strText;
}

// Drops the blanks around a part of a line
static void _Trim(const char **ppText, size_t *piLen)
{
	while (*piLen > 0 && isspace((unsigned char)**ppText))
	{
		(*ppText)++;
		(*piLen)--;
	}
	while (*piLen > 0 && isspace((unsigned char)(*ppText)[*piLen - 1]))
	{
		(*piLen)--;
	}
}

// Names match regardless of case and of the blanks around them
static int _Same(const char *pText, size_t iLen, const char *strName)
{
	size_t iNameLen = strlen(strName);
	_Trim(&pText, &iLen);
	_Trim(&strName, &iNameLen);
	return iLen == iNameLen && strncasecmp(pText, strName, iLen) == 0;
}

// Splits a line: 1 for [name], 2 for name=value, 0 for anything else
static int _Parse(const char *pLine, size_t iLen, const char **ppName, size_t *piName, const char **ppValue, size_t *piValue)
{
	_Trim(&pLine, &iLen);
	const char *pEnd = memchr(pLine, ']', iLen);
	if (iLen > 0 && *pLine == '[' && pEnd != NULL)
	{
		*ppName = pLine + 1;
		*piName = pEnd - pLine - 1;
		return 1;
	}
	pEnd = memchr(pLine, '=', iLen);
	if (pEnd == NULL)
	{
		return 0;
	}
	*ppName = pLine;
	*piName = pEnd - pLine;
	*ppValue = pEnd + 1;
	*piValue = pLine + iLen - pEnd - 1;
	_Trim(ppValue, piValue);
	return 2;
}

// Copies the value of strKey in [strSection], else strDefault; returns the number of bytes copied
int GetPrivateProfileString(const char *strSection, const char *strKey, const char *strDefault, char *strBuffer, int iSize, const char *strFile)
{
	const char *pValue = strDefault != NULL ? strDefault : "";
	size_t iValue = strlen(pValue);
	char *strText = _Load(strFile);
	int bInSection = 0;
	for (char *pLine = strText; pLine != NULL && *pLine; )
	{
		char *pEnd = strchr(pLine, '\n');
		size_t iLen = pEnd != NULL ? (size_t)(pEnd - pLine) : strlen(pLine);
		const char *pName, *pPart;
		size_t iName, iPart;
		int iType = _Parse(pLine, iLen, &pName, &iName, &pPart, &iPart);
		if (iType == 1)
		{
			bInSection = _Same(pName, iName, strSection);
		}
		else if (iType == 2 && bInSection && _Same(pName, iName, strKey))
		{
			pValue = pPart;
			iValue = iPart;
			break;
		}
		pLine += iLen + (pEnd != NULL);
	}
	if (iValue > (size_t)iSize - 1)
	{
		iValue = iSize - 1;
	}
	memcpy(strBuffer, pValue, iValue);
	strBuffer[iValue] = 0;
	free(strText);
	return (int)iValue;
}

// Writes the key=value entries, each NUL-terminated, the list ended by an empty one
static void _PutEntries(FILE *pFile, const uint16_t *wstrEntries)
{
	for (const uint16_t *p = wstrEntries; *p; )
	{
		char *strEntry = _Utf8(p);
		fprintf(pFile, "%s\n", strEntry);
		free(strEntry);
		while (*p++);
	}
}

// Writes the file anew: with a key, sets it (or removes it when strValue is NULL);
// without, replaces the keys of [strSection] by the entries; 1 on success, 0 with errno on failure
static int _Rewrite(const char *strFile, const char *strSection, const char *strKey, const char *strValue, const uint16_t *wstrEntries)
{
	char *strText = _Load(strFile);
	FILE *pFile = fopen(strFile, "wb");
	if (pFile == NULL)
	{
		int iError = errno;
		free(strText);
		errno = iError;
		return 0;
	}
	int bInSection = 0, bFound = 0, bDone = strKey != NULL && strValue == NULL;
	for (char *pLine = strText; pLine != NULL && *pLine; )
	{
		char *pEnd = strchr(pLine, '\n');
		size_t iLen = pEnd != NULL ? (size_t)(pEnd - pLine) : strlen(pLine);
		const char *pName, *pPart;
		size_t iName, iPart;
		int iType = _Parse(pLine, iLen, &pName, &iName, &pPart, &iPart);
		int bSkip = 0;
		if (iType == 1)
		{
			if (bInSection && strKey != NULL && !bDone)
			{
				fprintf(pFile, "%s=%s\n", strKey, strValue);
				bDone = 1;
			}
			bInSection = _Same(pName, iName, strSection);
			bFound |= bInSection;
		}
		else if (bInSection && (strKey == NULL || (iType == 2 && _Same(pName, iName, strKey))))
		{
			bSkip = 1;
			if (strKey != NULL && !bDone)
			{
				fprintf(pFile, "%s=%s\n", strKey, strValue);
				bDone = 1;
			}
		}
		if (!bSkip)
		{
			fwrite(pLine, 1, iLen, pFile);
			fputc('\n', pFile);
		}
		if (iType == 1 && bInSection && strKey == NULL)
		{
			bDone = 1;
			_PutEntries(pFile, wstrEntries);
		}
		pLine += iLen + (pEnd != NULL);
	}
	if (!bFound && !bDone)
	{
		fprintf(pFile, "[%s]\n", strSection);
		bInSection = 1;
		if (strKey == NULL)
		{
			_PutEntries(pFile, wstrEntries);
			bDone = 1;
		}
	}
	if (bInSection && !bDone)
	{
		fprintf(pFile, "%s=%s\n", strKey, strValue);
	}
	free(strText);
	return fclose(pFile) == 0;
}

// Sets strKey in [strSection] to strValue, or removes it when strValue is NULL; nonzero on success
int WritePrivateProfileStringW(const uint16_t *wstrSection, const uint16_t *wstrKey, const uint16_t *wstrValue, const uint16_t *wstrFile)
{
	char *strSection = _Utf8(wstrSection), *strKey = _Utf8(wstrKey), *strValue = _Utf8(wstrValue), *strFile = _Utf8(wstrFile);
	int iResult = _Rewrite(strFile, strSection, strKey, strValue, NULL);
	int iError = errno;
	free(strSection);
	free(strKey);
	free(strValue);
	free(strFile);
	errno = iError;
	return iResult;
}

// Replaces the keys of [strSection] by the entries; nonzero on success, 0 with errno on failure
int WritePrivateProfileSection(const uint16_t *wstrSection, const uint16_t *wstrEntries, const uint16_t *wstrFile)
{
	char *strSection = _Utf8(wstrSection), *strFile = _Utf8(wstrFile);
	int iResult = _Rewrite(strFile, strSection, NULL, NULL, wstrEntries);
	int iError = errno;
	free(strSection);
	free(strFile);
	errno = iError;
	return iResult;
}
