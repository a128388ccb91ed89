using System.ComponentModel;

namespace ObraZo.Controls.Swf.Editors
{
    /// <summary>
    /// Edits a value of a table cell (or another value); the value is taken over when the editor
    /// accepts it.
    /// </summary>
    public interface ITypeEditor
    {
        object EditableValue { get; set; }

        event CancelEventHandler Validating;

        bool Validate();

        bool CanAcceptEditValue();

        bool CanPopup();
    }

    public interface ITypeEditor<T>
    {
        T EditableValue { get; set; }
    }
}
