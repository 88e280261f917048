/*
 * Wraps a VisualTarget bound to a HostVisual as a PresentationSource, so that a visual tree set as
 * RootVisual is rendered inside that HostVisual.
 */
using System.Windows;
using System.Windows.Media;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 将另一线程上的可视元素挂到 HostVisual 上的呈现源
    /// </summary>
    public class VisualTargetPresentationSource : PresentationSource
    {
        private readonly VisualTarget _visualTarget;

        public VisualTargetPresentationSource(HostVisual hostVisual)
        {
            _visualTarget = new VisualTarget(hostVisual);
        }

        public override Visual RootVisual
        {
            get { return _visualTarget.RootVisual; }
            set
            {
                Visual oldRoot = _visualTarget.RootVisual;
                _visualTarget.RootVisual = value;
                // RootChanged must follow the swap so WPF updates which source the old and the new
                // root belong to.
                RootChanged(oldRoot, value);
            }
        }

        public override bool IsDisposed
        {
            get { return false; }
        }

        protected override CompositionTarget GetCompositionTargetCore()
        {
            return _visualTarget;
        }
    }
}
