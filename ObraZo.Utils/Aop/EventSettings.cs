namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// Switches the passing on (bubbling) of child events for the whole program, e.g. off during
    /// a large import. An object's own events are raised either way.
    /// </summary>
    public static class EventSettings
    {
        private static bool bubblingEnabled = true;

        public static bool BubblingEnabled
        {
            get { return bubblingEnabled; }
            set { bubblingEnabled = value; }
        }
    }
}
