/*
 * A binding list of ecological rows that describes its own columns through ITypedList. There are
 * four fixed columns (id, name, water type and year), followed by one column for each control
 * variable the knowledge base model supports. Setting the model replaces the variable columns, and
 * a null model leaves only the fixed ones.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    public class EcologicalVariablesWrapperBindingList : BindingList<EcologicalVariablesWrapperBindingListRow>, ITypedList
    {
        private IEnumerable<PropertyDescriptor> ecologicalVariablePropertyDescriptors;

        public IKnowledgeBaseModel KnowledgeBaseModel
        {
            set
            {
                // Select is deferred, so each GetItemProperties call enumerates
                // SupportedControlVariables again and builds new descriptor objects.
                ecologicalVariablePropertyDescriptors = (value == null) ? 
                    Enumerable.Empty<PropertyDescriptor>() 
                    : value.SupportedControlVariables.Select(
                        ecv => new EcologicalVariablePropertyDescriptor(ecv, ecv.ToString())).Cast<PropertyDescriptor>()
                   ;
            }
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return "Ecological variables";
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            var descriptors = new List<PropertyDescriptor>
            {
                new IdPropertyDescriptor(),
                new NamePropertyDescriptor(), 
                new WaterTypePropertyDescriptor(), 
                new YearPropertyDescriptor(), 
            };

            // Null until the model is first set, so only the fixed columns appear.
            if (ecologicalVariablePropertyDescriptors != null)
            {
                descriptors.AddRange(ecologicalVariablePropertyDescriptors);
            }

            return new PropertyDescriptorCollection(descriptors.ToArray());
        }
    }
}
