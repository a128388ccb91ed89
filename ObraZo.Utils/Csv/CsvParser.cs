/*
 * Splits one CSV line into trimmed values, walking it character by character and toggling a quoted
 * state at each double quote.
 */
using System.Collections.Generic;
using System.Text;

namespace ObraZo.Utils.Csv
{
    /// <summary>
    /// Splits the lines of a CSV file into values; a value in double quotes may hold the delimiter
    /// and doubled quotes.
    /// </summary>
    public static class CsvParser
    {
        public static string[] SplitLine(string line, char delimiter)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                if (c == '"')
                {
                    // Inside quotes a doubled quote yields one literal quote; any other quote only
                    // toggles the state and is not kept, e.g. a,"b,""c""" gives a and b,"c".
                    if (quoted && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        value.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = !quoted;
                    }
                }
                else if (c == delimiter && !quoted)
                {
                    values.Add(value.ToString().Trim());
                    value.Length = 0;
                }
                else
                {
                    value.Append(c);
                }
            }
            // The last value is added after the loop, so an empty line gives one empty value.
            values.Add(value.ToString().Trim());
            return values.ToArray();
        }
    }
}
