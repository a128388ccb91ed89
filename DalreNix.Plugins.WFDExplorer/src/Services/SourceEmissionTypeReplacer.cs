/*
 * Helpers for moving sources from one emission type to another. ReplaceSourceEmissionType
 * reassigns every source whose type equals the old one. The two ReplaceResults methods only report
 * whether such a move would collide. They check whether an emission of an old-type source of type
 * T matches one of a new-type source of type T under one of the nested comparers.
 */
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class SourceEmissionTypeReplacer
    {
        public static void ReplaceSourceEmissionType(SourceEmissionType sourceEmissionTypeOld,
            SourceEmissionType sourceEmissionTypeNew, IEnumerable<ISource> sources)
        {
            // Lazy query over the caller's sequence; sources are matched with == on the emission
            // type.
            IEnumerable<ISource> sourcesWithSourceEmissionTypeOld = sources.Where(s => s.SourceEmissionType == sourceEmissionTypeOld);

            foreach (ISource source in sourcesWithSourceEmissionTypeOld)
            {
                source.SourceEmissionType = sourceEmissionTypeNew;
            }
        }

        /// <summary>
        /// Returns false when old-type sources of type T have no emissions at all. Otherwise it
        /// returns true when any of those emissions shares Substance, Year and Period with an
        /// emission of a new-type source of type T.
        /// </summary>
        public static bool ReplaceResultsInEmissionMerge<T>(SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew,
            IEnumerable<ISource> sources) where T : Source, new()
        {
            IEnumerable<T> typedSources = sources.OfType<T>();
            IEnumerable<Emission> emissionsOfSourceEmissionTypeOld = typedSources.Where(s => s.SourceEmissionType == sourceEmissionTypeOld).SelectMany(s => s.Emissions);

            if (!emissionsOfSourceEmissionTypeOld.Any())
            {
                return false;
            }

            IEnumerable<Emission> emissionsOfSourceEmissionTypeNew = typedSources.Where(s => s.SourceEmissionType == sourceEmissionTypeNew).SelectMany(s => s.Emissions);

            // The new-type query is lazy and runs again for each old emission that Contains
            // checks.
            return emissionsOfSourceEmissionTypeOld.Any(e => emissionsOfSourceEmissionTypeNew.Contains(e, new SameEmissionComparer()));
        }

        public static bool ReplaceResultsInEmissionMergeWithRemovalEfficiency<T>(SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew,
            IEnumerable<ISource> sources) where T : Source, new()
        {
            IEnumerable<T> typedSources = sources.OfType<T>();
            IEnumerable<Emission> emissionsOfSourceEmissionTypeOld = typedSources.Where(s => s.SourceEmissionType == sourceEmissionTypeOld).SelectMany(s => s.Emissions);

            if (!emissionsOfSourceEmissionTypeOld.Any())
            {
                return false;
            }

            IEnumerable<Emission> emissionsOfSourceEmissionTypeNew = typedSources.Where(s => s.SourceEmissionType == sourceEmissionTypeNew).SelectMany(s => s.Emissions);

            // Works like the method above, but a pair matches only when at least one side has a
            // RemovalEfficiency above zero. Two otherwise matching emissions that both have 0 do
            // not count.
            return emissionsOfSourceEmissionTypeOld.Any(
                e => emissionsOfSourceEmissionTypeNew.Contains(e, new SameEmissionWithRemovalEfficiencyComparer()));
        }

        public class SameEmissionComparer : IEqualityComparer<Emission>
        {
            public bool Equals(Emission x, Emission y)
            {
                // A null on either side never matches, even null against null.
                if (x == null || y == null)
                {
                    return false;
                }

                return x.Substance == y.Substance && x.Year == y.Year && x.Period == y.Period;
            }

            public int GetHashCode(Emission obj)
            {
                return obj.GetHashCode();
            }
        }

        public class SameEmissionWithRemovalEfficiencyComparer : IEqualityComparer<Emission>
        {
            public bool Equals(Emission x, Emission y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                return x.Substance == y.Substance && x.Year == y.Year && x.Period == y.Period &&
                       (x.RemovalEfficiency > 0 || y.RemovalEfficiency > 0);
            }

            public int GetHashCode(Emission obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
