using System;
using System.ComponentModel;
using ObraZo.Utils;

namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// A variable of the knowledge base (a control variable, a metric or a substance), known by its
    /// name, that tells of changes to its properties.
    /// </summary>
    public interface IWFDVariable : INameable, IComparable, IComparable<IWFDVariable>, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the variable display name
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a description of the variable
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the unit of the variable
        /// </summary>
        string Unit { get; set; }

        /// <summary>
        /// Gets or sets the variable format ("f" allows fractions)
        /// </summary>
        string Format { get; set; }

        /// <summary>
        /// Checks if a variable value is valid
        /// </summary>
        bool IsValid(float value);
    }
}
