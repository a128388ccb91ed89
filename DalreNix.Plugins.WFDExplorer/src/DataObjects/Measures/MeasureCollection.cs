using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    /// <summary>
    /// A collection of measures/ measure definitions.
    /// </summary>
    [Entity]
    public class MeasureCollection:Unique<long>,IMeasureDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureCollection"/> class.
        /// </summary>
        public MeasureCollection()
        {
            Definitions = new EventedList<IMeasureDefinition>();

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureCollection"/> class.
        /// </summary>
        /// <param name="measureDefinitions">The measure definitions.</param>
        public MeasureCollection(IEnumerable<IMeasureDefinition> measureDefinitions)
        {
            // A null argument yields an empty list rather than a null Definitions, so VariableInfo
            // and Clone can rely on it being set.
            Definitions = measureDefinitions != null ? new EventedList<IMeasureDefinition>(measureDefinitions) : new EventedList<IMeasureDefinition>();
        }

        /// <summary>
        /// Gets the definitions.
        /// </summary>
        /// <value>The definitions.</value>
        public IEventedList<IMeasureDefinition> Definitions { get; private set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the long name.
        /// </summary>
        /// <value>The long name.</value>
        public string LongName { get; set; }

        /// <summary>
        /// Gets the variable info.
        /// </summary>
        /// <value>The variable info.</value>
        public string VariableInfo
        {
            get
            {
                // Each name is quoted and followed by a space, then the trailing space is trimmed;
                // members named A and B give "'A' 'B'". An empty collection gives "".
                return !Definitions.Any() ? "" : Definitions.Aggregate("", (current, definition) => current + "'" + definition.Name + "' ").TrimEnd(' ');
            }
        }

        /// <summary>
        /// Gets the objects info.
        /// </summary>
        /// <value>The objects info.</value>
        public string ObjectsInfo
        {
            get { return ""; }
        }


        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // TypeUtils.MemberwiseClone copies the remaining members, including Name and LongName.
            var result = TypeUtils.MemberwiseClone(this);
            // Only the member list is copied: the clone shares the same definition objects, but
            // adding or removing members on one collection never changes the other.
            result.Definitions = new EventedList<IMeasureDefinition>(Definitions);
            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // With no members the result ends in " : ", and a null LongName is treated as empty by
            // string concatenation.
            return LongName + " : " + VariableInfo;
        }
    }
}
