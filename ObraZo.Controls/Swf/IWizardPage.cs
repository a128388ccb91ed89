namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Whether a wizard may go on from (or back to before) a page.
    /// </summary>
    public delegate bool WizardValidationEventHandler();

    /// <summary>
    /// A page of a WizardDialog.
    /// </summary>
    public interface IWizardPage
    {
        bool CanFinish();

        bool CanDoNext();

        bool CanDoPrevious();
    }
}
