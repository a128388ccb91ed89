/*
 * Holds one flow figure with a percentage flag, a year and a period. Each setter raises
 * PropertyChanging before the change and PropertyChanged after it, and the object writes itself to
 * and reads itself from a binary stream in a fixed field order.
 */
using System.ComponentModel;
using System.IO;
using ObraZo.Utils;
using ObraZo.Utils.Data;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;
using PropertyChangingEventArgs = System.ComponentModel.PropertyChangingEventArgs;
using PropertyChangingEventHandler = System.ComponentModel.PropertyChangingEventHandler;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches
{
    public class Flow: Unique<long>, INotifyPropertyChange, ISelfSerialized
    {
        /// <summary>
        /// Size of the written record: float 4 + bool 1 + short 2 + byte 1 = 8 bytes.
        /// </summary>
        private const int ByteSize = 8;

        public float Value
        {
            get { return value; }
            set { FireChanging("Value"); this.value = value; FireChanged("Value"); }
        }

        public bool IsPercentage
        {
            get { return isPercentage; }
            set { FireChanging("IsPercentage"); isPercentage = value; FireChanged("IsPercentage"); }
        }

        public int Year
        {
            get { return year; }
            // The value is narrowed to short with no range check, so values outside -32768..32767
            // wrap; for example, 40000 is stored as -25536.
            set { FireChanging("Year"); year = (short)value; FireChanged("Year"); }
        }

        public int Period
        {
            get { return period; }
            // The value is narrowed to byte, so 256 becomes 0 and 300 becomes 44.
            set { FireChanging("Period"); period = (byte)value; FireChanged("Period"); }
        }


        public void WriteSelf(BinaryWriter writer)
        {
            writer.Write(value);
            writer.Write(isPercentage);
            writer.Write(year);
            writer.Write(period);
        }

        /// <summary>
        /// Fields are read in the same order WriteSelf writes them and are assigned directly, so
        /// loading raises no change events.
        /// </summary>
        public void LoadSelf(BinaryReader reader)
        {
            value = reader.ReadSingle();
            isPercentage = reader.ReadBoolean();
            year = reader.ReadInt16();
            period = reader.ReadByte();
        }

        bool INotifyPropertyChange.HasParent { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
     
        /// <summary>
        /// The event is raised only when there are subscribers.
        /// </summary>
        private void FireChanging(string propertyName)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }

        private void FireChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private float value;
        private bool isPercentage;
        private short year;
        private byte period;
    }
}
