using System;
using System.Reflection;
using System.Windows.Forms;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A method that must run on the thread of the user interface: called from another thread,
    /// it is handed to that thread (Control.Invoke) and the caller waits for it. The control is
    /// the object itself when it is a control, else the program's first open form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class InvokeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Woven at the start of the method: when the call is on the wrong thread, runs the method
        /// on the control's thread and returns true, so the woven method returns at once.
        /// </summary>
        public static bool InvokeOnControlThread(object instance, MethodBase method, object[] arguments)
        {
            var control = instance as Control;
            if (control == null && Application.OpenForms.Count > 0)
            {
                control = Application.OpenForms[0];
            }

            if (control == null || control.IsDisposed || !control.InvokeRequired)
            {
                return false;
            }

            control.Invoke(new MethodInvoker(() =>
                                                 {
                                                     try
                                                     {
                                                         method.Invoke(instance, arguments);
                                                     }
                                                     catch (TargetInvocationException e)
                                                     {
                                                         throw e.InnerException;
                                                     }
                                                 }));
            return true;
        }
    }
}
