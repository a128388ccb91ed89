namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Tells the progress of an import: the step being done, and its number out of the total.
    /// </summary>
    public delegate void ImportProgressChangedDelegate(string currentStepName, int currentStep, int totalSteps);
}
