using System.Collections.Generic;
using System.Linq;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    /// <summary>
    /// Reads numbers and ranges of numbers typed as text, e.g. "2015-2018, 2021; 2027" gives 2015,
    /// 2016, 2017, 2018, 2021 and 2027.
    /// </summary>
    public static class RangeParser
    {
        private static readonly char[] Separators = { ',', ';', ' ', '\t' };

        /// <summary>
        /// The numbers (in order, each once) written in the text, all between minimum and maximum;
        /// none when a part of the text is no number or range in those bounds.
        /// </summary>
        public static IEnumerable<int> ParseRange(string text, int minimum, int maximum)
        {
            var numbers = new List<int>();
            if (string.IsNullOrEmpty(text))
            {
                return numbers;
            }

            foreach (var part in text.Split(Separators).Where(p => p.Length > 0))
            {
                var bounds = part.Split('-');
                int first, last;
                if (bounds.Length == 1 && int.TryParse(bounds[0], out first))
                {
                    last = first;
                }
                else if (bounds.Length == 2 && int.TryParse(bounds[0], out first) && int.TryParse(bounds[1], out last) && first <= last)
                {
                }
                else
                {
                    return new List<int>();
                }

                if (first < minimum || last > maximum)
                {
                    return new List<int>();
                }
                for (var number = first; number <= last; number++)
                {
                    numbers.Add(number);
                }
            }
            return numbers.Distinct().ToList();
        }
    }
}
