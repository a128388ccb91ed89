namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// A dialog that, when closed with OK, hands its settings to the importer or exporter it was
    /// shown for.
    /// </summary>
    public interface IConfigureDialog
    {
        void Configure(object item);
    }
}
