/*
 * Pairs the collected words with the crossword's word-info dictionary, keyed by string.
 */
using System.Collections.Generic;
using Crossword;

namespace Signals
{
    public class ShowDefinitionsForWords
    {
        public List<string> CollectedWords;
        public Dictionary<string, WordInfo> CrosswordsWordsDictionary;
    }
}
