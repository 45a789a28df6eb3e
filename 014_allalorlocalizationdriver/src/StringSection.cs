using System;
using System.Collections;
using System.Globalization;
using allalor.common.log;
using allalor.localization.driver.utils;
using System.Collections.Generic;

namespace allalor.localization.driver
{
	using allalor.localization.driver.messaging;
	/// <summary>
	/// A StringSection represents a section of the actual localization data present in localization files.
	/// </summary>
	public class StringSection : IDisposable
	{
		/// <summary>
		/// Return values of CompareWithOldSearch; SearchIdentical equals 0 so it can also be tested
		/// against string.CompareOrdinal results.
		/// </summary>
		private const int SearchIdentical = 0;
		private const int SearchSimilar = 1;
		private const int SearchDifferent = -1;
        private int _lastSearchEnd;
        private int _lastSearchStart;
        private LocalizationSection _section;

		/// <summary>
		/// Returns a long so the resource-id comparer can return a raw difference of two longs
		/// without narrowing to int.
		/// </summary>
		protected delegate long BinarySearchCompare(int middle);
        private string _lastSearch = "";

		/// <summary>
		///  Creates a new StringSection from the supplied section data.
		/// </summary>
		/// <param name="section">The section data.</param>
		/// <exception cref="ArgumentNullException">Thrown in case section is null.</exception>
		public StringSection(LocalizationSection section)
		{
			if (section == null) throw new ArgumentNullException("section");

            _section = section;
            // Lower-cased once here, so every LocalizerIndexRange built from this section carries
            // the lower-case name.
            _section.sectionName = _section.sectionName.ToLower();
		}

		public LocalizationSection SectionData
		{
			get { return _section; }
		}

        public void Dispose()
        {
            _section = null;
        }

		public override int GetHashCode()
		{
			return SectionData.GetHashCode();
		}
			
		/// <summary>
		/// Tells whether the previous successful prefix search can narrow a new one. Example: last
		/// "ab", new "abc" gives SearchSimilar; new "ab" gives SearchIdentical; new "a" or "ax"
		/// gives SearchDifferent.
		/// </summary>
		protected int CompareWithOldSearch(string search)
		{
			int result = SearchDifferent;
			// if no previous success search available return because not likeness between new and past search
			if (_lastSearch == "")
			{
				return result;
			}
            int compareResult;
            string convertedSearchString;
			var searchLength = search.Length;
			var lastSearchLength = _lastSearch.Length;
			
			// if last success search is longer than the new search there can be no similarites
			if (lastSearchLength > searchLength)
			{
				return result;
			}

			// Safe because the length check above guarantees search is at least as long as
			// _lastSearch.
			convertedSearchString = search.Substring(0, lastSearchLength);
			compareResult = string.CompareOrdinal(_lastSearch, convertedSearchString);
						
			if (compareResult == SearchIdentical)
			{
				// if last success search and new search are identcal return
				if (lastSearchLength == searchLength)
				{
					result = SearchIdentical;
				}
				// if new search starts with the last success search we could use last success indexing
				else
				{
					result = SearchSimilar;	
				}
			}			
			
			return result;
		}

		/// <summary>
		/// Returns the localized string for the specified localizationId.
		/// </summary>
		/// <param name="stringGuid"># The string guid</param>
		/// <returns>Returns the localized string, or the guid itself if not found.</returns>
		public string GetString(string stringGuid)
		{
			string result = stringGuid;
			byte[] byteArrayGuids = _section.guids;
			List<List<int>> sortedByGuid = _section.sortedByGuid;

			#region compareMethod
			// a method which can compare the searched item with items comming from the array.
			BinarySearchCompare compareMethod =
				delegate(int middle)
				{
					// Each sortedByGuid entry holds the guid's offset in guids at [0] and the
					// string's offset in strings at [1]; the list must be sorted ordinally by guid
					// for the binary search.
					string middleGuid = StringConvertion.ReadUtf(byteArrayGuids, sortedByGuid[middle][0]);
					return string.CompareOrdinal(stringGuid, middleGuid);
				};
			#endregion

			int returnValue = BinarySearch(sortedByGuid, compareMethod);

			if (returnValue != -1)
			{				
				result = StringConvertion.ReadUtf(_section.strings, sortedByGuid[returnValue][1]);
			}
			else
			{
				Log.Info("No resource with guid '{0}' found.", stringGuid);
			}

			return result;
		}

		/// <summary>
		/// Returns the localized string for the specified localizationId.
		/// </summary>
		/// <param name="resourceId"># The string resourceid</param>
		/// <returns>Returns the localized string, or the resource id as text if not found.</returns>
		public string GetString(long resourceId)
		{
			var result = resourceId.ToString(CultureInfo.InvariantCulture);			
			List<List<long>> sortedByResourceId = _section.sortedByResourceId;

			#region compareMethod
			// a method which can compare the searched item with items comming from the array.
			BinarySearchCompare compareMethod =
				delegate(int middle)
				{
					long middleId = sortedByResourceId[middle][0];
					// Subtraction keeps the sign needed by BinarySearch; entries hold the resource
					// id at [0] and the string offset at [1], sorted by id.
					return resourceId - middleId;
				};
			#endregion

			int returnValue = BinarySearch(sortedByResourceId, compareMethod);

			if (returnValue != -1)
			{
				// Offsets are stored as long here but strings is indexed by int, so an offset
				// above int.MaxValue makes Convert.ToInt32 throw.
				result = StringConvertion.ReadUtf(_section.strings, Convert.ToInt32(sortedByResourceId[returnValue][1]));
			}
			else
			{
				Log.Info("No resource with id '{0}' found.", resourceId);
			}

			return result;
		}
		
		#region Search Methods

        /// <summary>
        /// Gets the range of resources indices that are matching, starting with the specified string.
        /// </summary>
        /// <param name="startString">The string to search for.</param>
        /// <returns>The range of localized string indices that are matching.</returns>
        public LocalizerIndexRange GetStringIndexRange(string startString)
        {
            LocalizerIndexRange indexRange = new LocalizerIndexRange();
            indexRange.SectionName = _section.sectionName;
            if (string.IsNullOrEmpty(startString))
                return indexRange;

            // Lower-casing the prefix and each compared entry makes the match case-insensitive; it
            // relies on sortedByUTF staying sorted after lower-casing.
            startString = startString.ToLower();

		    int startIndex = 0;
		    
			List<int> sortedByUtf = _section.sortedByUTF;
			int endIndex = sortedByUtf.Count - 1;
			
		    // check if new search and last success search have similarities and could be reduced
		    int returnValue = CompareWithOldSearch(startString);
        	
		    // if new and old searches are identical, set indices start and end to boundaries of old success search
		    if (returnValue == SearchIdentical)
		    {
                indexRange.IsFound = true;
			    indexRange.Start = _lastSearchStart;
			    indexRange.End = _lastSearchEnd;
			    return indexRange;
		    }
		    // if new and old searches are not identical but contain correnct similarities set indices start and end to boundaries of old success search as start values
		    else if (returnValue == SearchSimilar)
		    {
			    startIndex = _lastSearchStart;
			    endIndex = _lastSearchEnd;
		    }

		    // CASES (going to be sorted out so that last case reached if it's no other):
		    // 1)	old search OLDSEARCH and new search NEWSEARCH identical -> use index boundaries of old search
		    // 2)	NEWSEARCH partially contains OLDSEARCH                  -> use index boundaries of old search ((startIndex, endIndex) = (startIndexOldSearch, endIndexOldSearch)) as search boundaries of BinarySearch
		    // 3)	else full search											-> use (startIndex, endIndex) = (0, sortedByUtf.length - 1)
            byte[] strings = _section.strings;
			#region compareMethod
			// a method which can compare the searched item with items comming from the array.
			BinarySearchCompare compareMethod =
				delegate(int middle)
				{
					string middleString = StringConvertion.ReadUtf(strings, sortedByUtf[middle]);
				    // Only the first characters of each entry are compared, so every entry
				    // beginning with the prefix compares equal and the matches form one contiguous
				    // run.
				    int minLength = startString.Length < middleString.Length
				                    ? startString.Length
				                    : middleString.Length;
				                
                    middleString = middleString.Substring(0, minLength);
					middleString = middleString.ToLower();
					return string.CompareOrdinal(startString, middleString);
				};
			#endregion

			// The first pass finds the first match; the second starts there and finds the last,
			// giving an inclusive range.
			int helpIndex = BinarySearch(sortedByUtf, compareMethod, startIndex, endIndex, true);

            if (helpIndex == -1)
				return indexRange;

            indexRange.Start = helpIndex;
			indexRange.End = BinarySearch(sortedByUtf, compareMethod, helpIndex, sortedByUtf.Count - 1, false);			
			indexRange.IsFound = true;

			// store last successful search (prerequisite: new NEWSEARCH and last success search OLDSEARCH in new string var for later comparison)
			_lastSearch = startString;
            _lastSearchStart = indexRange.Start;
            _lastSearchEnd = indexRange.End;
            return indexRange;
        }	

        /// <summary>
        /// Gets the localized strings of the section that are present in the specified index range.
        /// </summary>
        /// <param name="aIndexRange">The index range.</param>
        /// <returns>A sequence containing all strings in the indices range; empty if the range was not found or is invalid.</returns>
        public IEnumerable<string> GetString(LocalizerIndexRange aIndexRange)
        {
            if (!aIndexRange.IsFound)
                yield break;

            if (!aIndexRange.IsValid(_section.sortedByUTF.Count))
            {
                Log.Error("Invalid indices specified (start='{0}', end='{1}').", aIndexRange.Start, aIndexRange.End);
                yield break;
            }

            // End is inclusive: Start 3 and End 5 yield three strings.
            var rangeLength = aIndexRange.End - aIndexRange.Start + 1;
            var bytes = _section.strings;
            var utfSortedList = _section.sortedByUTF;

            // Lazily evaluated: nothing runs, and no error is logged, until the sequence is
            // enumerated.
            for (int i = aIndexRange.Start, count = 0; count < rangeLength; count++, i++)
            {
                yield return StringConvertion.ReadUtf(bytes, utfSortedList[i]);
            }
        }
		#endregion

        /// <summary>
        /// Returns the guid of the localized string.
        /// </summary>
        /// <param name="localizedString">The searched localized string.</param>
        /// <returns>The guid of the localized string.</returns>
        public string GetStringGuid(string localizedString)
        {
            string localGuid = string.Empty;
            List<int> sortedByUtf = _section.sortedByUTF;
            byte[] strings = _section.strings;

			#region compareMethod
			// a method which can compare the searched item with items comming from the array.
			BinarySearchCompare compareMethod =
				delegate(int middle)
				{
					string middleString = StringConvertion.ReadUtf(strings, sortedByUtf[middle]);
					return string.CompareOrdinal(localizedString, middleString);
				};
			#endregion

			// An exact, case-sensitive match of the whole string, unlike the prefix search.
			int returnValueUtf = BinarySearch(sortedByUtf, compareMethod);

            if (returnValueUtf != -1)
			{
                int indexKey = sortedByUtf[returnValueUtf];
                // Linear scan, because sortedByGuid is sorted by guid, not by string offset; the
                // first entry pointing at that string wins.
                foreach (List<int> stringGuidItem in _section.sortedByGuid)
                {
                    if (stringGuidItem[1] == indexKey)
                    {
                        localGuid = StringConvertion.ReadUtf(_section.guids, stringGuidItem[0]);
                        break;
                    }
                }
            }
            else
            {
                Log.Info("Guid not found for localizedString '{0}'.", localizedString);
            }

            return localGuid;
        }

        /// <summary>
        /// Gets the resource id for the localized string at the specified index within an index range.
        /// </summary>
        /// <param name="indexRange">The localized index range instance.</param>
        /// <param name="stringIndex">The index of the localized string withhin the specified range.</param>
        /// <returns>The resource ID of the localized string in the specified index range and at the specified index.</returns>
        public long GetResourceId(LocalizerIndexRange indexRange, int stringIndex)
        {
            // 0 is returned both on invalid input and as the default, so callers cannot tell an
            // error from an id of 0.
            long resourceId = 0;
            if (!indexRange.IsValid(_section.resourceIdSortedByUTF.Count) || !indexRange.IsFound)
            {
                Log.Error("IndexRange is invalid.");
                return resourceId;
            }

            if (stringIndex < 0 || stringIndex >= indexRange.Length)
            {
                Log.Error("String index is invalid.");
                return resourceId;
            }

            // resourceIdSortedByUTF is parallel to sortedByUTF, so the same index range addresses
            // both.
            resourceId = _section.resourceIdSortedByUTF[stringIndex + indexRange.Start];
            return resourceId;
        }

        /// <summary>
        /// Gets the resource IDs of the IDs within the specified range.
        /// </summary>
        /// <param name="indexRange">The localized index range instance.</param>
        /// <returns>A list that contains the resource IDs from the specified range.</returns>
        public List<long> GetResourceIds(LocalizerIndexRange indexRange)
        {
            List<long> resourceIDs = new List<long>();
            if (!indexRange.IsValid(_section.resourceIdSortedByUTF.Count) || !indexRange.IsFound)
            {
                Log.Error("IndexRange is invalid.");
                return resourceIDs;
            }

            int length = indexRange.Start + indexRange.Length;
            for (int count = indexRange.Start; count < length; count++)
            {
                resourceIDs.Add(_section.resourceIdSortedByUTF[count]);
            }
            return resourceIDs;
        }

        internal List<string> GetStrings()
        {
            List<string> results = new List<string>();

            var sortedByUTFIndices = _section.sortedByUTF;

            for (int i = 0, l = sortedByUTFIndices.Count; i < l; i++)
            {
                results.Add(StringConvertion.ReadUtf(_section.strings, sortedByUTFIndices[i]));
            }

            return results;
        }


        /// <summary>
        /// Performs a binary search on the specified list.
        /// </summary>
        /// <param name="list">The <see cref="IList"/> implementing instance to search the element within.</param>
        /// <param name="compareMethod">
        /// A delegate that will be invoked for comparing the element at the index
        /// supplied in that delegates call. It must return a value:
        ///		zero, if the item at index matches
        ///		greater than zero, if the searched item is greater than the item at index
        ///		lower than zero, if the searched item is less than the item at index.
        /// </param>
        /// <returns>
        /// Returns the index of the item in the list that compared identical, or -1 if none did.
        /// </returns>
        protected int BinarySearch(IList list, BinarySearchCompare compareMethod)
        {
            int startIndex = 0;
            int endIndex = list.Count - 1;

            while (startIndex <= endIndex)
            {
                // calculate new middle
                int middle = (startIndex + endIndex) / 2;

                long result = compareMethod.Invoke(middle);

                if (result == 0)
                {
                    return middle;
                }
                else if (result > 0)
                {
                    startIndex = middle + 1;
                }
                else if (result < 0)
                {
                    endIndex = middle - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Performs a binary search on the specified list. Differs from a regular binary search in that it allows
        /// specifying if first match or last match shall be returned.
        /// </summary>
        /// <param name="list">The <see cref="IList"/> implementing instance to search the element within.</param>
        /// <param name="compareMethod">A delegate that will be invoked for comparing the element at the index supplied in that delegates call. </param>
        /// <param name="start">Only element at later indices or at this index are considered.</param>
        /// <param name="end">Only element at earlier indices or at this index are considered.</param>
        /// <param name="findFirst">If true the index of the first match is returned, else the index of the last match.</param>
        /// <returns>The index of the first or last match, or -1 if no element matched.</returns>
        protected int BinarySearch(IList list, BinarySearchCompare compareMethod, int start, int end, bool findFirst)
        {
            long result;

            #region explanation
            // HOWTO first SEARCH RESULT:
            // 1) Aim: find index of last successful search
            //		- index where comparison of middleString and searchString as first most equal
            // OR
            // 2) Aim: find index where comparison is no longer identical (lastIndexWithSuccess + 1)
            // 3) start comparison with new middle
            //		- noch einfacher, da voraussetzung gesetzt ist, daß comparing in alphabetischer richtung weiter suchen
            // 4) last success, set end an first failure
            // 5) Wenn gleich (return = 0), end solange änderen, bis nicht mehr gleich

            // HOWTO last SEARCH RESULT (analog, bloß in anderer richtung suchen):
            // 5) Aim: find index of search result keyword last identical
            // 6) first success case:
            //		1) Aim: find index of first successful search
            //			- index where comparison of middleString and searchString as first most equal
            //		2) begin search at the here established middle
            //		3) delegate invoke is !0 as so far no equality
            //			- last false comparison results in first identical one 
            //				- set new begin to new middle
            //		4) if delegate invoke results in 0, search success -> return 
            // 7) set begin at no more successcase
            //		2) delegate invoke results in 0
            //			- try if identical comparisons continue (findLastCase)
            //				- begin := middle; middle = (begin + end) / 2 
            // 8) end = (end + 1) / 2
            //		5) break if begin = end

            #endregion
            
            int middle = -1;
            int newMiddle = -1;

			while (start <= end)
			{
				// On a match the bound moves past middle toward the first or last match, and
				// newMiddle remembers the latest match, which is the result once the bounds cross.
				middle = (start + end) / 2;
                result = compareMethod.Invoke(middle);

				if (result == 0)
				{
					if (findFirst)
					{
						end = middle - 1;
					}
					else
					{
                        start = middle + 1;
					}

					if (middle != newMiddle)
					{
						newMiddle = middle;
					}	
					else
					{
						break;
					}
				}
				else if (result > 0)
				{
					start = middle + 1;
				}
				else if (result < 0)
				{
					end = middle - 1;
				}
            }
            // -1 if no element ever compared equal.
            return newMiddle;
        }
	}
}
