using System.Collections.Generic;
using System.Linq;

namespace QuaviTix {
    /// <summary>
    /// Checks strings against a word list, either as substrings or as words that can be spelled
    /// from the string's letters.
    /// </summary>
    public class BlacklistChecker {
        //list of words to check for if it doesn't have a specialized blacklist
        public static readonly string[] GLOBAL_BLACKLIST = {
            "fuck",
            "shit",
            "bitch",
            "damn",
            "hell",
            "bastard",
            "nigger",
            "douche",
            "piss"
        };

        readonly List<string> _blacklist;
        public IEnumerable<string> Blacklist { get { return _blacklist; } }

        public BlacklistChecker(bool addGlobalBlacklist = true) {
            // The list is a copy, so AddWord and RemoveWord never change GLOBAL_BLACKLIST, and
            // other instances are not affected.
            _blacklist = addGlobalBlacklist ? new List<string>(GLOBAL_BLACKLIST) : new List<string>();
        }

        //add a word to the blacklist
        public void AddWord(string w) {
            // Duplicates are kept, and RemoveWord drops only the first one, so a word added twice
            // needs two removals.
            _blacklist.Add(w);
        }

        //remove a word from the blacklist, returns true if the word is removed, returns false otherwise
        public bool RemoveWord(string w) {
            return _blacklist.Remove(w);
        }

        //returns true if the string s contains a word on the blacklist
        //if caseSensitive == false, all strings will be lower cased
        //if caseSensitive == true, the given string should contain all lower case characters
        public bool StringContainsBlacklistedWord(string s, bool caseSensitive = false) {
            //if not case sensitive, make string lower case
            if(!caseSensitive) {
                s = s.ToLower();
            }

            //do a linear search for a word on the blacklist in the given string
            foreach(string w in _blacklist) {
                // This is a substring match, so a listed word inside a longer word also counts,
                // e.g. "hello" matches "hell".
                string w2 = w;
                //lower case the current word in the loop for comparison if not case sensitive
                if(!caseSensitive) {
                    w2 = w2.ToLower();
                }
                //we found an occurance of a word
                if(s.Contains(w2)) {
                    return true;
                }
            }

            return false;
        }

        //returns true if any word blacklist word can be spelled by characters from the string
        //if caseSensitive == false, all strings will be lower cased
        //if caseSensitive == true, the given string should contain all lower case characters
        public bool StringCanSpellBlacklistedWord(string s, bool caseSensitive = false) {
            //if not case sensitive, make string lower case
            if(!caseSensitive) {
                s = s.ToLower();
            }

            //do a linear search for a word on the blacklist in the given string
            foreach(string w in _blacklist) {
                // Letters may come from anywhere in s, in any order, e.g. "lleh" can spell "hell".
                string w2 = w;
                //lower case the current word in the loop for comparison if not case sensitive
                if(!caseSensitive) {
                    w2 = w2.ToLower();
                }
                //we found an occurance of a word
                if(StringCanSpellWord(s, w2)) {
                    return true;
                }
            }

            return false;
        }

        //returns true if the second string can be made with the letters found in the first string
        public static bool StringCanSpellWord(string str, string word) {
            // Each letter of word takes one char out of this copy, so repeated letters need as
            // many copies: "hel" cannot spell "hell". An empty word always returns true.
            var list = new List<char>(str);
            return word.All(list.Remove); //remove will return if the elem that is to be removed is in it
        }
    }
}
