/*
 * Describes a run of string indexes in one named section, with inclusive Start and End and an
 * IsFound flag; Length is derived from these, and setting it can only shrink or clear the range.
 */
namespace allalor.localization.driver
{
    public class LocalizerIndexRange
    {
        public string SectionName { get; set; }
        public string Search { get; set; }

        public int Start { get; set; }
        public int End { get; set; }

        public bool IsFound { get; set; }

        public int Length
        {
            get
            {
                // A found range with Start equal to End holds one index; otherwise both ends
                // count, so Start 3 and End 5 gives 3.
                var length = 1;
                if (!IsFound)
                {
                    length = 0;
                }
                else if (End != Start)
                {
                    length = End - Start + 1;
                }
                return length;
            }
            set
            {
                if (value <= 0)
                {
                    // to indicate no results have been found
                    IsFound = false;
                    Start = -1;
                    End = -1;
                }
                else if (value < Length)
                {
                    // Only a value below the current Length reaches here and Start is kept, so
                    // Start 3 with value 2 gives End 4.
                    if (value == 1)
                    {
                        End = Start;
                    }
                    else
                    {
                        End = Start + value - 1;
                    }
                }
            }
        }

        public LocalizerIndexRange()
        {
            Start = -1;
            End = -1;
            IsFound = false;
        }

        public bool IsValid(int listLength)
        {
            // The -1 defaults of an unfound range fail this check.
            return Start > -1 && Start < listLength && End > -1 && End < listLength;
        }
    }
}
