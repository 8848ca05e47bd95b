using System;
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanneTra.Utils;

namespace SpellChecker
{
	/// <summary>
	/// Static spelling corrector that suggests the most frequent dictionary word
	/// one edit away from the input.
	/// </summary>
	public static class Spelling
	{
		/// <summary>
		/// Maps each word to the number of times it appears in the loaded files; this count ranks
		/// candidates. Calling Init again adds to the existing counts.
		/// </summary>
		private static Dictionary<string, int> _dictionary = new Dictionary<string, int>();
		private const string DICTIONARIES_PATH = "Dictionaries/";
		/// <summary>
		/// Holds only words not found in the dictionary, keyed in lowercase, each with its chosen
		/// replacement and whether any candidate existed.
		/// </summary>
		private static Dictionary<string, KeyValuePair<string, bool>> cache = new Dictionary<string, KeyValuePair<string, bool>>();

        private static void HandleAction(bool obj) {

        }

        public static void Init(MonoBehaviour monoBehaviour, string dictionaryName, Action<bool> callback) {
			Debug.LogFormat("Initializing {0}", dictionaryName);
			monoBehaviour.StartCoroutine(readDictionary(monoBehaviour, dictionaryName, callback));
        }

        /// <summary>
        /// Case-insensitive. A dictionary word returns true. A word with no one-edit candidate
        /// comes back unchanged but with hasCandidates false, so it returns false.
        /// </summary>
        public static bool IsWordCorrect(string word) {
			bool hasCandidates;
			var correct = word.ToLower().Equals(Correct(word, out hasCandidates).ToLower());
			return correct && hasCandidates;
		}

		public static string Correct(string word, out bool hasCandidates)
		{
			// Null or empty input is returned as it is, with hasCandidates true.
			hasCandidates = true;
			// Throw out blanks, we don't correct those...
			if (String.IsNullOrEmpty(word))
			{
				return word;
			}

			word = word.ToLower();

			// If it is already in the cache then let's bail early.
			if (cache.ContainsKey(word))
			{
				hasCandidates = cache[word].Value;
				return cache[word].Key;
			}

			// Likely to be right.
			if (_dictionary.ContainsKey(word))
			{
				return word;
			}

			List<string> list = Edits(word);

			// This is a sequence implementation of one edit.
			Dictionary<string, int> candidates = new Dictionary<string, int>();
			foreach (var w in list)
			{
				if (_dictionary.ContainsKey(w))
				{
					if (!candidates.ContainsKey(w))
					{
						candidates.Add(w, _dictionary[w]);
					}
				}
			}

			if (candidates.Count > 0)
			{
				// The candidate with the highest word count wins.
				var returnCandidate = candidates.OrderByDescending(x => x.Value).First().Key;
				hasCandidates = candidates.Count > 0;
				cache.Add(word, new KeyValuePair<string, bool>(returnCandidate, hasCandidates));
				return returnCandidate;
			}

			// Only reached when there are no candidates, so the word itself is cached with
			// hasCandidates false.
			var mostFrequent = candidates.Count > 0 ?candidates.OrderByDescending(x => x.Value).First().Key: word;
			hasCandidates = candidates.Count > 0;

			cache.Add(word, new KeyValuePair<string, bool>(mostFrequent, hasCandidates));

			return mostFrequent;
		}

		private static IEnumerator readDictionary(MonoBehaviour monoBehaviour, string filename, Action<bool> callback) {
			ResourceRequest resourceRequest = Resources.LoadAsync<TextAsset>(DICTIONARIES_PATH + filename);
			// Checked once per frame until the asynchronous load finishes.
			while(!resourceRequest.isDone) {
				Debug.Log("loading asset");
				yield return null;
			}
			TextAsset dictionaryFile = resourceRequest.asset as TextAsset;
			if (dictionaryFile == null) {
				Debug.LogError("dictionary file seems to be missing");
				// A missing resource reports false and leaves the dictionary unchanged.
				callback.Invoke(false);
				yield break;
			}
			yield return monoBehaviour.StartCoroutine(DirectoriesAndFilesUtil.ParseFileLineByLine(DirectoriesAndFilesUtil.CreatePersistentFile("Languages", filename + ".txt", dictionaryFile.text), (line) =>
			{
				// We tolerate comments and words with comments (Such as there's...)
				string word = line.Trim().Split('/')[0].ToLower();
				word = word.Split(' ')[0];

				if (_dictionary.ContainsKey(word))
				{
					_dictionary[word]++;
				}
				else
				{
					_dictionary.Add(word, 1);
				}
				return;
			}));
			Resources.UnloadAsset(dictionaryFile);
			callback.Invoke(true);
		}


		/* Everything that is one edit from the input string. */
		private static List<string> Edits(string word)
		{
			// Splits for the input
			var pairs = new List<KeyValuePair<string, string>>();

			//Transposes for the input.
			List<string> transposes = new List<string>();

			//Deletes for the input.
			List<string> deletes = new List<string>();

			//Replaces for the input.
			List<string> replaces = new List<string>();

			//Inserts for the input.
			List<string> inserts = new List<string>();

			// Splits happen at positions 0..n. For a word of length n this yields n deletes, n-1
			// transposes, 26n replaces and 26(n+1) inserts, with duplicates removed by Union. Only 'a'
			// to 'z' are tried.
			for (int i = 0; i <= word.Length; i++)
			{
				var pair = new KeyValuePair<string, string>(word.Substring(0, i), word.Substring(i));
				pairs.Add(pair);
			}

			for (int i = 0; i < pairs.Count; i++)
			{
				var left = pairs[i].Key;
				var right = pairs[i].Value;

				if (!String.IsNullOrEmpty(right))
				{
					deletes.Add(left + right.Substring(1));
				}
			}

			for (int i = 0; i < pairs.Count; i++)
			{
				var left = pairs[i].Key;
				var right = pairs[i].Value;

				if (right.Length > 1)
				{
					transposes.Add(left + right[1] + right[0] + right.Substring(2));
				}
			}

			for (int i = 0; i < pairs.Count; i++)
			{
				var left = pairs[i].Key;
				var right = pairs[i].Value;

				if (!String.IsNullOrEmpty(right))
				{
					for (char c = 'a'; c <= 'z'; c++)
					{
						replaces.Add(left + c + right.Substring(1));
					}
				}
			}

			for (int i = 0; i < pairs.Count; i++)
			{
				var left = pairs[i].Key;
				var right = pairs[i].Value;

				for (char c = 'a'; c <= 'z'; c++)
				{
					inserts.Add(left + c + right);
				}
			}

			return deletes.Union(transposes).Union(replaces).Union(inserts).ToList();
		}
	}
}
