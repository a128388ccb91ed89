using System;
using System.Collections.Generic;

namespace ObraZo.Utils
{
    /// <summary>
    /// A view or layer showing data at the times it has, one time or a range of them selected;
    /// the time navigator selects them.
    /// </summary>
    public interface ITimeNavigatable
    {
        IEnumerable<DateTime> Times { get; }

        DateTime? TimeSelectionStart { get; }

        /// <summary>
        /// Null when a single time is selected.
        /// </summary>
        DateTime? TimeSelectionEnd { get; }

        TimeSelectionMode SelectionMode { get; }

        SnappingMode SnappingMode { get; }

        /// <summary>
        /// Formats the times on the navigator's axis; null for the default format.
        /// </summary>
        TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider { get; }

        void SetCurrentTimeSelection(DateTime? start, DateTime? end);

        event Action CurrentTimeSelectionChanged;

        event Action TimesChanged;
    }
}
