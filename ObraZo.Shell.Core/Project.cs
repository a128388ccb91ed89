using System.Collections.Generic;
using System.ComponentModel;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// A project: a name and the root folder holding everything in it. Changes below the root
    /// folder are passed on by the project.
    /// </summary>
    [Entity]
    public class Project : IItemContainer, INameable
    {
        public virtual event PropertyChangingEventHandler PropertyChanging;
        public virtual event PropertyChangedEventHandler PropertyChanged;
        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public Project() : this("Project")
        {
        }

        public Project(string name)
        {
            Name = name;
            RootFolder = new Folder("Root");
        }

        public virtual string Name { get; set; }

        public virtual Folder RootFolder { get; protected set; }

        public virtual IEnumerable<object> GetDirectChildren()
        {
            yield return RootFolder;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
