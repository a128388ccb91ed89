namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    /// <summary>
    /// A sample as QBWAT scored it. Version 4 scores one sample per station or water body, named
    /// "s_" or "w_" plus the name of the surface water unit or water body; version 5 scores one
    /// sample per ecotope, named after the ecotope, of the station in MeasurePointName.
    /// </summary>
    public class QbWatSample : IQbWatSample
    {
        public QbWatSample(ISampleInput sampleInput, int qbwatVersion)
        {
            Name = sampleInput.SampleName;
            MeasurePointName = sampleInput.MeasurePointName;
            MonsterType = QbWatMonsterType.Station;
            if (qbwatVersion == 5 || Name == null)
            {
                return;
            }
            if (Name.StartsWith( "w_" ))
            {
                MonsterType = QbWatMonsterType.Waterbody;
                Name = Name.Substring( 2 );
            }
            else if (Name.StartsWith( "s_" ))
            {
                Name = Name.Substring( 2 );
            }
        }

        public string Name { get; private set; }
        public string MeasurePointName { get; private set; }
        public QbWatMonsterType MonsterType { get; private set; }
    }
}
