// Stand-in for the Netron diagram library (NetronLight; outside code, not served): only the members
// the model designer calls. Own code.
using System.Collections.Generic;

namespace Netron.NetronLight
{
    /// <summary>
    /// The shapes and connections of a diagram.
    /// </summary>
    public class Model
    {
        public Model()
        {
            Shapes = new List<IShape>();
            Connections = new List<Connection>();
        }

        public IList<IShape> Shapes { get; private set; }

        public IList<Connection> Connections { get; private set; }
    }

    /// <summary>
    /// The document a diagram control shows.
    /// </summary>
    public class Document
    {
        public Document()
        {
            Model = new Model();
        }

        public Model Model { get; private set; }
    }
}
