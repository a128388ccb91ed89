using System;
using ObraZo.Utils.Aop;
using SharpMap.Api;

namespace SharpMap.Styles
{
    /// <summary>
    /// Base of the styles: enabled, and the zoom range in which it is drawn.
    /// </summary>
    [Entity]
    public abstract class Style : IStyle
    {
        protected Style()
        {
            Enabled = true;
            MinVisible = 0;
            MaxVisible = double.MaxValue;
        }

        public virtual bool Enabled { get; set; }

        public virtual double MinVisible { get; set; }

        public virtual double MaxVisible { get; set; }

        public abstract object Clone();
    }
}
