/*
 * Checks the attribute-driven behaviour at run time. It covers the order and sender of changing
 * and changed events, and bubbling of child changes except through aggregations and replaced
 * children. It also covers wrapping a setter in an edit and moving a method call to the thread
 * that owns a control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using ObraZo.Utils.Collections;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using Xunit;

namespace ObraZo.Utils.Tests
{
    public class EntityAspectTest
    {
        [Fact]
        public void PropertySetOfAKnowledgeBaseVariableRaisesChangingThenChanged()
        {
            // an [Entity] of the first commit (hand-woven interface in WFDVariable, setters woven)
            var variable = new EcologicalSubstanceVariable();
            // Handlers log the variable's name at event time, which shows Changing fires before
            // the value is set and Changed after.
            var log = new List<string>();
            var notifying = (INotifyPropertyChange) variable;
            notifying.PropertyChanging += (s, e) => log.Add("changing " + e.PropertyName + " " + ReferenceEquals(s, variable) + " " + variable.Name);
            notifying.PropertyChanged += (s, e) => log.Add("changed " + e.PropertyName + " " + ReferenceEquals(s, variable) + " " + variable.Name);

            variable.Name = "Ntot";
            variable.UseDecay = true;
            // CalculationId raises no events, so the log ends with UseDecay.
            variable.CalculationId = 2;

            Assert.Equal(new[]
                             {
                                 "changing Name True ", "changed Name True Ntot",
                                 "changing UseDecay True Ntot", "changed UseDecay True Ntot"
                             }, log);
        }

        [Fact]
        public void ChildChangesBubbleExceptFromAggregationsAndReplacedChildren()
        {
            var catchment = new Catchment { MainPlot = new Plot(), Downstream = new Catchment() };
            var oldPlot = catchment.MainPlot;
            var changes = new List<string>();
            ((INotifyPropertyChanged) catchment).PropertyChanged += (s, e) => changes.Add(((Catchment) s).Name + "." + e.PropertyName);
            var collectionChanges = new List<object>();
            ((INotifyCollectionChange) catchment).CollectionChanged += (s, e) => collectionChanges.Add(e.Item);

            // The old plot is still the main plot here, so its change bubbles with the plot as
            // sender.
            oldPlot.Name = "old";
            // Downstream is an aggregation, so this change is not reported.
            catchment.Downstream.Name = "downstream";
            // The new plot's name is set before it is attached, so only the MainPlot change is
            // seen, with the catchment's unset name giving .MainPlot.
            catchment.MainPlot = new Plot { Name = "new" };
            // The replaced plot is detached, and its change is no longer reported.
            oldPlot.Area = 1;
            catchment.MainPlot.Area = 2;
            var added = new Plot { Name = "added" };
            // Adding raises CollectionChanged with the new plot, and its later changes bubble.
            catchment.Plots.Add(added);
            added.Area = 3;

            Assert.Equal(new[] { "old.Name", ".MainPlot", "new.Area", "added.Area" }, changes);
            Assert.Equal(new object[] { added }, collectionChanges);
            Assert.True(((INotifyPropertyChange) catchment.MainPlot).HasParent);
            Assert.False(((INotifyPropertyChange) oldPlot).HasParent);
        }

        [Fact]
        public void EditActionRunsTheSetInsideOneEdit()
        {
            var region = new Region();
            var log = new List<string>();
            ((INotifyPropertyChanged) region).PropertyChanged += (s, e) => log.Add(e.PropertyName + " " + region.IsEditing);

            region.Geometry = "POINT (1 2)";
            // A lone set is wrapped in its own edit, so IsEditing goes true before Geometry and
            // false after.
            Assert.Equal(new[] { "IsEditing True", "Geometry True", "IsEditing False" }, log);

            log.Clear();
            region.BeginEdit(new Editing.DefaultEditAction("move"));
            region.Geometry = "POINT (3 4)";
            region.EndEdit();
            // Inside an explicit edit the set starts no second edit, so the log is the same.
            Assert.Equal(new[] { "IsEditing True", "Geometry True", "IsEditing False" }, log);
        }

        [Fact]
        public void InvokeRequiredMethodRunsOnTheThreadOfTheControl()
        {
            using (var label = new StatusLabel())
            {
                label.CreateControl();
                var worker = new Thread(() => label.ShowStatus("done"));
                worker.Start();
                // The test thread owns the label, so it pumps messages while the worker is alive,
                // letting the call sent to the label run there.
                while (worker.IsAlive)
                {
                    Application.DoEvents();
                }

                Assert.Equal("done", label.Text);
                // ShowStatus recorded the test thread's id, not the worker's.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, label.ThreadId);
            }
        }
    }
}
