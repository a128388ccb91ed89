namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// Whether the values of a row are valid, and else the column in error and why.
    /// </summary>
    public interface IRowValidationResult
    {
        bool Valid { get; }

        int ColumnIndex { get; }

        string ErrorText { get; }
    }

    public class RowValidationResult : IRowValidationResult
    {
        public RowValidationResult(int columnIndex, string errorText)
        {
            ColumnIndex = columnIndex;
            ErrorText = errorText;
        }

        public RowValidationResult(string errorText) : this(-1, errorText)
        {
        }

        public bool Valid
        {
            get { return string.IsNullOrEmpty(ErrorText); }
        }

        public int ColumnIndex { get; private set; }

        public string ErrorText { get; private set; }
    }
}
