/*
 * Declares test entities whose behaviour comes from attributes. These give change notification to
 * Entity types and their subclasses, an Aggregation reference, a setter wrapped in an edit and a
 * method run on a control's thread. Parallel test execution is switched off for the assembly.
 */
using System.Threading;
using System.Windows.Forms;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObraZo.Utils.Tests
{
    // Entities woven at build time, as the program's are.

    [Entity]
    public class Catchment : Unique<long>
    {
        public Catchment()
        {
            // Plots is an evented list, so additions can be reported as collection changes.
            Plots = new EventedList<Plot>();
        }

        public string Name { get; set; }

        public Plot MainPlot { get; set; }

        public IEventedList<Plot> Plots { get; set; }

        /// <summary>
        /// Changes in the referenced catchment are not passed on as changes of this one.
        /// </summary>
        [Aggregation]
        public Catchment Downstream { get; set; }

    }

    /// <summary>
    /// Not marked itself: an entity through its base class.
    /// </summary>
    public class Plot : Catchment
    {
        private double area;

        public double Area
        {
            get { return area; }
            set { area = value; }
        }
    }

    public class Region : EditableObjectUnique<long>
    {
        [EditAction]
        public string Geometry { get; set; }
    }

    public class StatusLabel : Label
    {
        public int ThreadId { get; private set; }

        [InvokeRequired]
        public void ShowStatus(string text)
        {
            Text = text;
            ThreadId = Thread.CurrentThread.ManagedThreadId;
        }
    }
}
