/*
 * Hosts one arbitrary Visual inside a FrameworkElement so it can sit in XAML or a layout panel.
 * ContentProperty lets the child be written as element content. Setting Child detaches the old
 * visual before attaching the new one, and the two overrides report that single child, or none, to
 * WPF's visual tree.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace QueuingSystem.Common.Utils
{
    [ContentProperty("Child")]
    public class VisualWrapper<T> : FrameworkElement where T : Visual
    {
        private T _child;

        public T Child
        {
            get { return _child; }
            set
            {
                // A Visual can have only one visual parent. Removing first lets the same instance,
                // or a new one, be attached without an error.
                if (_child != null)
                    RemoveVisualChild(_child);
                _child = value;
                if (_child != null)
                    AddVisualChild(_child);
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (_child != null && index == 0)
                return _child;

            // Any index other than 0, or any index when there is no child, is out of range.
            throw new System.ArgumentOutOfRangeException("index");
        }

        protected override int VisualChildrenCount
        {
            get { return _child == null ? 0 : 1; }
        }
    }

    /// <summary>
    /// A non-generic form that XAML can use without type arguments.
    /// </summary>
    public class VisualWrapper : VisualWrapper<Visual> { }
}
