/*
 * Helpers that search a control tree depth first, the control itself before its children. Find
 * returns the first control of a type that passes the check and throws when none does. Click
 * presses a button found by its text and then processes pending window messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tests
{
    /// <summary>
    /// Finds the controls of a form shown in a test.
    /// </summary>
    internal static class Controls
    {
        public static T Find<T>(Control control, Func<T, bool> check) where T : Control
        {
            return All(control).OfType<T>().First(check);
        }

        public static IEnumerable<T> FindAll<T>(Control control) where T : Control
        {
            return All(control).OfType<T>();
        }

        public static void Click(Control control, string buttonText)
        {
            Find<Button>(control, b => b.Text == buttonText).PerformClick();
            Application.DoEvents();
        }

        private static IEnumerable<Control> All(Control control)
        {
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));
        }
    }
}
