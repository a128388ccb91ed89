namespace ObraZo.Functions.Binding
{
    /// <summary>
    /// One row of a FunctionBindingList: the argument values of one place of the function and the
    /// component values there, by column (arguments first, then components).
    /// </summary>
    public class FunctionBindingListRow
    {
        private readonly FunctionBindingList bindingList;

        public FunctionBindingListRow(FunctionBindingList bindingList, int index)
        {
            this.bindingList = bindingList;
            Index = index;
        }

        /// <summary>
        /// The place of the row in the function (row-major over the arguments).
        /// </summary>
        public int Index { get; private set; }

        public FunctionBindingList BindingList
        {
            get { return bindingList; }
        }

        public object this[int columnIndex]
        {
            get { return bindingList.GetValue(Index, columnIndex); }
            set { bindingList.SetValue(Index, columnIndex, value); }
        }
    }
}
