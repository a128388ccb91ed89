/*
 * Links CompositeModel data to one designer view, giving the GUI the view type, its display name
 * and a view-info entry. Only CompositeModel data is supported: the type query returns null for
 * other data, while the name query throws. The view-management hooks return false, so this
 * provider claims no existing view, keeps views when data is removed and adds nothing to open
 * views.
 */
using System;
using System.Collections.Generic;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Gui;

namespace DalreNix.Gui.Forms.CompositeModelDesigner
{
    public class CompositeAcitvityDesignerViewProvider
    {
        public IView CreateView(Type viewType, object data)
        {
            // viewType is ignored, so every call builds a new designer holding the given data.
            return new CompositeModelDesigner{ Data = data };
        }

        public Type[] GetCompatibleViewTypes(object data)
        {
            if (data is CompositeModel)
            {
                return new[]
                    {
                        typeof (CompositeModelDesigner)
                    };
            }

            return null;
        }

        public string GetViewName(Type viewType, object data)
        {
            if (viewType == typeof (CompositeModelDesigner)) return "Model Designer";

            // Any view type other than the designer is rejected.
            throw new ArgumentOutOfRangeException(viewType.ToString());
        }

        public string[] GetCompatibleViewTypeNames(object data)
        {
            if (data is CompositeModel)
            {
                return new[]
                           {
                               "Model Designer"
                           };
            }

            throw new NotSupportedException(data.ToString());
        }

        public IGui Gui { get; set; }

        public bool IsViewForData(IView view, object data)
        {
            return false;
        }

        public bool IsViewRemovedOnDataRemove(IView view, object data)
        {
            return false;
        }

        public bool AddObjectToView(object data, IView view)
        {
            return false;
        }

        public IEnumerable<ViewInfo> GetViewInfoObjects()
        {
            // The description comes from GetViewName so both show the same label; null data is
            // fine because GetViewName checks only the type.
            yield return new ViewInfo<CompositeModel, CompositeModelDesigner>
                             {
                                 Description = GetViewName(typeof (CompositeModelDesigner), null)
                             };
        }
    }
}
