/*
 * Tells whether a string contains any listed word as a whole word, caching each answer under the
 * upper-cased input so repeats skip the search.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace solvoDor
{
	internal class WordFinder
	{
		private Hashtable checkedWords;
		private ArrayList wordList;
		private TraceSwitch m_switchLogging;

		internal WordFinder(ArrayList wordsToFind, TraceSwitch logSwitch)
		{
			wordList = wordsToFind;
			m_switchLogging = logSwitch;
			checkedWords = new Hashtable();
		}

		/// <summary>
		/// The input is upper-cased, so list entries match only if they are upper case too. A hit
		/// needs the string start, a separator or punctuation on both sides. For "CAT",
		/// "MY_CAT.TXT" is true because '_' and '.' count as punctuation, while "CATALOG.TXT" is
		/// false. A null input throws at ToUpper.
		/// </summary>
		internal bool Search(string tocheck)
		{
			string strUpper = tocheck.ToUpper();
			if(checkedWords[strUpper] != null)
				return (bool)checkedWords[strUpper];

			foreach(string word in wordList)
			{
				int pos = strUpper.IndexOf(word);
				while(pos != -1)
				{
					bool bStartsWord = pos == 0 || char.IsSeparator(strUpper, pos - 1) || char.IsPunctuation(strUpper, pos - 1);
					bool bEndsWord = pos + word.Length >= strUpper.Length || char.IsSeparator(strUpper, pos + word.Length) || char.IsPunctuation(strUpper, pos + word.Length);
					if(bStartsWord && bEndsWord)
					{
						Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Found '" + word + "' inside " + tocheck);
						checkedWords.Add(strUpper, true);
						return true;
					}
					pos = strUpper.IndexOf(word, pos + 1);
				}
			}

			checkedWords.Add(strUpper, false);
			return false;
		}
	}
}
