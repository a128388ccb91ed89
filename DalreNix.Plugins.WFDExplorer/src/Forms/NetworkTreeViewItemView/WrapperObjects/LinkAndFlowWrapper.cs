using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    /// <summary>
    /// Row of the links and flows overview: a link with one of its flows, or with none (Flow is
    /// null) for a link without flows. Values are read from the link and flow on each access; a
    /// missing flow gives NaN and Int32.MinValue (shown as blank cells).
    /// </summary>
    public class LinkAndFlowWrapper
    {
        public LinkAndFlowWrapper(IWFDLink wfdLink, Flow flow)
        {
            WFDLink = wfdLink;
            Flow = flow;
        }

        public IWFDLink WFDLink { get; private set; }

        public Flow Flow { get; private set; }

        public string LinkId
        {
            get { return WFDLink.Name; }
        }

        public string Tag
        {
            get { return WFDLink.Tag; }
        }

        public string FromNode
        {
            get { return WFDLink.Source != null ? WFDLink.Source.Name : "-"; }
        }

        public string ToNode
        {
            get { return WFDLink.Target != null ? WFDLink.Target.Name : "-"; }
        }

        public float FlowValue
        {
            get { return Flow != null ? Flow.Value : float.NaN; }
        }

        public bool IsPercentage
        {
            get { return Flow != null && Flow.IsPercentage; }
        }

        public int FlowYear
        {
            get { return Flow != null ? Flow.Year : int.MinValue; }
        }

        public int FlowPeriod
        {
            get { return Flow != null ? Flow.Period : int.MinValue; }
        }
    }
}
