// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Utilities.Radians, with the
// members the program calls.
using System;

namespace NetTopologySuite.Utilities
{
    public static class Radians
    {
        public static double ToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }
    }
}
