using System;
using System.Collections;

namespace solvoDor
{
	/// <summary>
	/// Answers are cached per instance, so a changed word list is not reflected for text already
	/// checked.
	/// </summary>
	internal class WordFinder
	{
		private Hashtable checkedWords;
        private System.Collections.ArrayList wordList;
        private System.Diagnostics.TraceSwitch m_switchLogging;
	
		/// <summary>
		/// Constructor to intialise an instance of the WordFinder class to search for specific words in a string
		/// </summary>
		/// <param name="wordsToFind">List of words to look for</param>
		/// <param name="logSwitch">Switch controlling trace output</param>
		internal WordFinder(System.Collections.ArrayList wordsToFind, System.Diagnostics.TraceSwitch logSwitch) 
        {
            wordList = wordsToFind;
            m_switchLogging = logSwitch;
			checkedWords = new Hashtable();
		}
		
		internal bool Search(string tocheck)
		{
			// Matching is case-insensitive only if the listed words are already upper case, since
			// only the input is upper-cased here. A null input throws before the cache is
			// consulted.
			string uppercase = tocheck.ToUpper();
			
			/**
			 * Part of performance boost in this class is to keep a cache of words
			 * that we already have search
			 */
			if(checkedWords[uppercase] != null)
				return (bool)checkedWords[uppercase];

            foreach (string s in wordList)
            {
                int pos = uppercase.IndexOf(s);
                while (pos != -1)
                {
                    // A hit counts only as a whole word: the character before it must be the
                    // string start, a separator or punctuation. For "DRAFTS" with word "DRAFT",
                    // the check at the end fails and the search moves on.
                    bool isStart = (pos == 0 || Char.IsSeparator(uppercase, pos - 1) || Char.IsPunctuation(uppercase, pos - 1));
                    bool isEnd = (pos + s.Length >= uppercase.Length || Char.IsSeparator(uppercase, pos + s.Length) || Char.IsPunctuation(uppercase, pos + s.Length));
                    if (isStart && isEnd)
                    {
                        System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Found '" + s + "' inside " + tocheck);
                        checkedWords.Add(uppercase, true);
                        return true;
                    }
                 
                    // Restarting one character past the last hit finds overlapping occurrences, so
                    // a failed partial match does not hide a later whole-word match.
                    pos = uppercase.IndexOf(s, pos + 1);
                }
            }
			
			checkedWords.Add(uppercase, false);
			return false;
		}
		
	}
}
