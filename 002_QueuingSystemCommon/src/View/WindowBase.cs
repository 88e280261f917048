/*
 * Gives application windows a borderless, transparent, centred frame styled from the
 * "DefaultWindowStyle" resource. The window can be dragged by any point except text and password
 * boxes. Caption buttons named btnMin, btnMax and btnClose are looked up in the applied template
 * and wired to minimise, maximise/restore and close. The ShowMinimal, ShowMaximum and ShowClose
 * flags hide the matching buttons, but only when set before the template is applied.
 */
using QueuingSystem.Common.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QueuingSystem.Common.View
{
    public class WindowBase : Window
    {
        public WindowBase()
        {
            // AllowsTransparency requires WindowStyle None, so the system title bar is gone and
            // the template must supply its own caption buttons.
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.WindowState = System.Windows.WindowState.Normal;
            this.AllowsTransparency = true;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.MouseMove += new System.Windows.Input.MouseEventHandler(WindowBase_MouseMove);
            // TryFindResource returns null when the key is not found, leaving the window without a
            // style.
            this.Style = this.TryFindResource("DefaultWindowStyle") as Style;
            // All three flags are read only in OnApplyTemplate, so changing them after the
            // template is applied has no effect.
            this.ShowClose = true;
            this.ShowMaximum = true;
            this.ShowMinimal = true;
        }
        public bool ShowMaximum { get; set; }
        public bool ShowMinimal { get; set; }
        public bool ShowClose { get; set; }
        private void WindowBase_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove runs later on the dispatcher; if the button was released in the meantime it
            // throws, and the empty catch swallows that.
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            // Pressing inside a text box or password box, or in any element nested
                            // in one, skips dragging, so text can still be selected with the
                            // mouse.
                            var textbox = VisualHelper.FindParent<TextBox>(e.Source as DependencyObject);
                            if (e.Source is TextBox || textbox != null)
                                return;
                            var passwordbox = VisualHelper.FindParent<PasswordBox>(e.Source as DependencyObject);
                            if (e.Source is PasswordBox || passwordbox != null)
                                return;
                            DragMove();
                        }
                    }
                    catch (Exception) { }
                }));
            // Every mouse move is marked handled, whether or not a drag starts.
            e.Handled = true;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (Template != null)
            {
                // Each button is optional; one missing from the template is simply not hidden or
                // wired.
                var btnMin = Template.FindName("btnMin", this) as Button;
                if (!ShowMinimal && btnMin != null)
                {
                    // Hidden keeps the button's layout space, so the remaining buttons do not
                    // shift.
                    btnMin.Visibility = Visibility.Hidden;
                }
                if (btnMin != null)
                {
                    btnMin.Click += delegate(object sender, RoutedEventArgs e)
                    {
                        this.WindowState = System.Windows.WindowState.Minimized;
                    };
                }
                var btnMax = Template.FindName("btnMax", this) as Button;
                if (!ShowMaximum && btnMax != null)
                {
                    btnMax.Visibility = Visibility.Hidden;
                }
                if (btnMax != null)
                {
                    // Toggles: a maximised window returns to Normal; any other state, minimised
                    // included, becomes Maximized.
                    btnMax.Click += delegate(object sender, RoutedEventArgs e)
                    {
                        if (this.WindowState == System.Windows.WindowState.Maximized)
                            this.WindowState = System.Windows.WindowState.Normal;
                        else
                            this.WindowState = System.Windows.WindowState.Maximized;
                    };
                }
                var btnClose = Template.FindName("btnClose", this) as Button;
                if (!ShowClose && btnClose != null)
                {
                    btnClose.Visibility = Visibility.Hidden;
                }
                if (btnClose != null)
                {
                    btnClose.Click += delegate(object sender, RoutedEventArgs e)
                    {
                        this.Close();
                    };
                }
            }
        }
    }
}
