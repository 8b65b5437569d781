/*
 * Pulls one regex-derived string from each file in a list. ExtractFromFile reads a whole file,
 * takes the first match and formats it through a replacement pattern. ExtractFromFiles joins these
 * results with a separator and records the counts of files and non-empty results in ExtractInfo.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
namespace selreNia
{
	public class egRegex
	{	

		#region private members
		private string m_ExtractInfo;
		#endregion

		public egRegex() {
		}

		#region properties
		public string ExtractInfo { get { return m_ExtractInfo; }}
		#endregion

		#region Extract
		public string ExtractFromFiles(string[] sFileName, string sPattern, string sRepPattern, string sResSep) {
			// The separator surrounds every result, so for two files giving "x" and "" with ";"
			// the output is ";x;;", and ExtractInfo reads "Files Counter: 2, Results Counter: 1".
			int i, iFilesCounter = 0, iResultsCounter = 0; string sResult = sResSep;
			m_ExtractInfo = "";
			for (i = 0; i <= sFileName.GetUpperBound(0); i++)
			{
				iFilesCounter ++;
				string sRes = ExtractFromFile(sFileName[i], sPattern, sRepPattern);
				if (sRes.Length > 0)
				{
					iResultsCounter ++;
				}
				sResult = sResult + sRes + sResSep;
			}
			m_ExtractInfo = string.Format("Files Counter: {0}, Results Counter: {1}", iFilesCounter, iResultsCounter);
			return sResult;
		}

		public string ExtractFromFile(string sFileName, string sPattern, string sRepPattern)
		{
			Regex re;
			Match m;
			FileStream fs;
			String strIn;
			StreamReader sr;
			string res = "";

			fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read); 
			// The file is always decoded as Windows code page 1250.
			sr = new StreamReader(fs, Encoding.GetEncoding(1250));       
			strIn = sr.ReadToEnd();
			sr.Close();
			fs.Close();
			
			// Multiline makes ^ and $ match at each line boundary, and only the first match is
			// used.
			re = new Regex(sPattern, RegexOptions.Multiline);
			m = re.Match(strIn);
			if (m.Success) 
			{
				// Result expands group references such as $1 in sRepPattern, and a file with no
				// match yields an empty string.
				res = m.Result(sRepPattern); 
			}
			return res;
		}		

		#endregion 
	}
}
