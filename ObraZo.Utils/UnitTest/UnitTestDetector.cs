using System;
using System.Linq;

namespace ObraZo.Utils.UnitTest
{
    /// <summary>
    /// Tells whether the code runs inside a test runner.
    /// </summary>
    public static class UnitTestDetector
    {
        /// <summary>
        /// True when the NUnit framework is loaded in the current application domain.
        /// </summary>
        public static bool IsRunningFromNUnit()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Any(a => a.FullName.StartsWith("nunit.framework", StringComparison.OrdinalIgnoreCase));
        }
    }
}
