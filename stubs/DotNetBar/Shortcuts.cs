// Stand-in for DevComponents DotNetBar (outside code, not served): only the members the older
// toolbar and menu classes of the desktop program call. Own code, on Windows Forms tool strips.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Key combinations of menu items, by name (the values are Windows Forms keys).
    /// </summary>
    public enum eShortcut
    {
        None = Keys.None,
        F1 = Keys.F1, F2 = Keys.F2, F3 = Keys.F3, F4 = Keys.F4, F5 = Keys.F5, F6 = Keys.F6,
        F7 = Keys.F7, F8 = Keys.F8, F9 = Keys.F9, F10 = Keys.F10, F11 = Keys.F11, F12 = Keys.F12,
        CtrlA = Keys.Control | Keys.A, CtrlB = Keys.Control | Keys.B, CtrlC = Keys.Control | Keys.C,
        CtrlD = Keys.Control | Keys.D, CtrlE = Keys.Control | Keys.E, CtrlF = Keys.Control | Keys.F,
        CtrlG = Keys.Control | Keys.G, CtrlH = Keys.Control | Keys.H, CtrlI = Keys.Control | Keys.I,
        CtrlJ = Keys.Control | Keys.J, CtrlK = Keys.Control | Keys.K, CtrlL = Keys.Control | Keys.L,
        CtrlM = Keys.Control | Keys.M, CtrlN = Keys.Control | Keys.N, CtrlO = Keys.Control | Keys.O,
        CtrlP = Keys.Control | Keys.P, CtrlQ = Keys.Control | Keys.Q, CtrlR = Keys.Control | Keys.R,
        CtrlS = Keys.Control | Keys.S, CtrlT = Keys.Control | Keys.T, CtrlU = Keys.Control | Keys.U,
        CtrlV = Keys.Control | Keys.V, CtrlW = Keys.Control | Keys.W, CtrlX = Keys.Control | Keys.X,
        CtrlY = Keys.Control | Keys.Y, CtrlZ = Keys.Control | Keys.Z,
        Del = Keys.Delete, Ins = Keys.Insert
    }

    /// <summary>
    /// The shortcuts of an item.
    /// </summary>
    public class ShortcutsCollection : Collection<eShortcut>
    {
        public ShortcutsCollection(BaseItem parent)
        {
            Parent = parent;
        }

        public BaseItem Parent { get; private set; }
    }
}
