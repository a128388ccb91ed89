using System;
using DevComponents.DotNetBar;

// ReSharper disable CheckNamespace
namespace DalreNix.Gui.Forms.MainWindow
// ReSharper restore CheckNamespace
{
	/// <summary>
	/// Menu entry for a recently used file.
	/// </summary>
	public class MruMenuItem : ButtonItem
	{
	    public MruMenuItem()
		{
			// Starts as an empty string so FileName never returns null for a new item.
			Tag = "";
		}

        public MruMenuItem(string fileName, string entryName, EventHandler eventHandler)
        {
            // The file path is stored in Tag, and FileName reads it back from there, so nothing
            // else should use Tag.
            Tag = fileName;

            Text = entryName;

            Click += eventHandler;
        }

		public string FileName
		{
			get { return (string) Tag; }
		    set { Tag = value; }
		}
	}
}
