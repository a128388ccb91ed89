/*
 * Contract for a disposable view that takes inserted text and exposes read-only state and a path.
 */
using System;
using ObraZo.Controls;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public interface IScriptingView : IView, IDisposable
    {
        void AddText(string text, int index = -1);
        bool ReadOnly { get; set; }
        string Path { get; set; }
    }
}
