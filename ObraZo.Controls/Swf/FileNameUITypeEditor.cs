/*
 * Property grid editor that opens a modal file dialog for a file name property, filtered by the
 * property's ResourcesFileDialogFilterAttribute when it has one.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Edits a file name in the property grid with an open file dialog, filtered by the
    /// property's [ResourcesFileDialogFilter].
    /// </summary>
    public class FileNameUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, a property descriptor or the attribute, the dialog keeps its
            // default filter.
            var filter = context != null && context.PropertyDescriptor != null
                             ? context.PropertyDescriptor.Attributes.OfType<ResourcesFileDialogFilterAttribute>().FirstOrDefault()
                             : null;
            using (var dialog = new OpenFileDialog { CheckFileExists = true })
            {
                if (filter != null)
                {
                    dialog.Filter = filter.Filter;
                }
                // Cancel returns the old value unchanged; CheckFileExists lets only existing files
                // be chosen.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
            }
        }
    }
}
