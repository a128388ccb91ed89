using System;
using System.ComponentModel;
using System.IO;
using ObraZo.Utils;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    /// <summary>
    /// Fields are sized to keep many instances small: a short for hundredths of a percent of efficiency, a short
    /// for year and a byte for period.
    /// </summary>
    public class Emission : Unique<long>, INotifyPropertyChange, ISelfSerialized
    {
        private float value;
        private string substance;
        private short removalEfficiency;
        private short year;
        private byte period;

        /// <summary>
        /// Name of the emitted substance
        /// </summary>
        public string Substance
        {
            get { return substance; }
            // Interning makes emissions with the same substance share one string instance. Null
            // stays null.
            set { substance = value != null ? String.Intern(value) : null; }
        }

        /// <summary>
        /// Emission value
        /// </summary>
        public float Value
        {
            get { return value; }
            set
            {
                // Changing fires while the old value is still stored, so listeners can read it
                // before the change.
                FireChanging("Value");
                this.value = value;
                FireChanged("Value");
            }
        }

        /// <summary>
        /// Removal Efficiency as a percentage between 0 and 100
        /// </summary>
        public float RemovalEfficiency
        {
            get { return ((float) removalEfficiency)/100; }
            set
            {
                FireChanging("RemovalEfficiency");
                // Stored as whole hundredths and truncated toward zero: 37.555 becomes 3755 and reads
                // back as 37.55.
                removalEfficiency = (short)(value*100);
                FireChanged("RemovalEfficiency");
            }
        }

        /// <summary>
        /// Year of the emissions, as in the year for which the emissions as defined.
        /// </summary>
        public int Year
        {
            get { return year; }
            set
            {
                FireChanging("Year");
                // Values outside the short range wrap.
                year = (short)value;
                FireChanged("Year");
            }
        }

        /// <summary>
        /// Time of emission, expressed as a time-period of a year, with the maximum number of tiem-periods 
        /// defined by the DataStore. This allows for temporal variation within a single year.
        /// 
        /// Example, the dataset has 3 years defined and 2 time periods.
        /// Years: [2006, 2007, 2008]
        /// Timer-period: [0, 1]
        /// </summary>
        public int Period
        {
            get { return period; }
            set
            {
                FireChanging("Period");
                // Only 0 to 255 survive: 256 stores as 0 and -1 as 255.
                period = (byte)value;
                FireChanged("Period");
            }
        }

        /// <summary>
        /// Value effectively emitted by the emitter in kg/y, after removal-efficiency is applied.
        /// </summary>
        public float EffectiveValue
        {
            get { return (1 - RemovalEfficiency/100) * Value; }
        }

        #region PropertyChanged

        /// <summary>
        /// Required by the <see cref="INotifyPropertyChange"/> interface
        /// </summary>
        bool INotifyPropertyChange.HasParent { get; set; }

        /// <summary>
        /// Event that is fired when this data object has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event that is fired when this data object is going to change.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
       

        /// <summary>
        /// Method invoked when a value of one of its properties is going to change.
        /// </summary>
        private void FireChanging(string propertyName)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Method invoked when a value of one of its properties has changed.
        /// </summary>
        private void FireChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Serializable

        /// <summary>
        /// The field order must match LoadSelf exactly. A null substance is written as an empty
        /// string.
        /// </summary>
        public void WriteSelf(BinaryWriter writer)
        {
            writer.Write(value);
            writer.Write(substance ?? "");
            writer.Write(removalEfficiency);
            writer.Write(year);
            writer.Write(period);
        }

        /// <summary>
        /// Fields are set directly, so loading raises no change events. Substance goes through its
        /// setter so the loaded name is interned, and it loads as an empty string rather than null.
        /// </summary>
        public void LoadSelf(BinaryReader reader)
        {
            value = reader.ReadSingle();
            Substance = reader.ReadString();
            removalEfficiency = reader.ReadInt16();
            year = reader.ReadInt16();
            period = reader.ReadByte();
        }

        #endregion
    }
}
