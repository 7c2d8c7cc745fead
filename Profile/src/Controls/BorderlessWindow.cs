using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;

namespace Profile.Controls
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Borderless Window Class
    /// </summary>
    public class BorderlessWindow : Window
    {
        #region DependancyProperties

        /// <summary>
        /// Identifies the HeaderContent dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent",
                                                                                                   typeof(object),
                                                                                                   typeof(BorderlessWindow),
                                                                                                   new PropertyMetadata(false));

        #endregion

        #region .Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="BorderlessWindow"/> class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BorderlessWindow()
        {
            // Points WPF at the style keyed by this type, so a theme must define a
            // BorderlessWindow style to supply the window chrome and header.
            this.DefaultStyleKey = typeof(BorderlessWindow);
            // Close has no CanExecute handler, so it is always enabled.
            this.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, new ExecutedRoutedEventHandler(this.OnCloseWindow)));
            // Maximize and Restore share one resize check. Both are available only when ResizeMode
            // allows resizing, which means CanResize or CanResizeWithGrip.
            this.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, new ExecutedRoutedEventHandler(this.OnMaximizeWindow), new CanExecuteRoutedEventHandler(this.OnCanResizeWindow)));
            // Minimize follows its own rule: it is allowed for CanMinimize too, unlike maximize
            // and restore.
            this.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, new ExecutedRoutedEventHandler(this.OnMinimizeWindow), new CanExecuteRoutedEventHandler(this.OnCanMinimizeWindow)));
            this.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, new ExecutedRoutedEventHandler(this.OnRestoreWindow), new CanExecuteRoutedEventHandler(this.OnCanResizeWindow)));
        }

        #endregion

        #region Public Dependancy Properties

        /// <summary>
        /// Gets or sets the content to display in the window's header.
        /// </summary>
        public object HeaderContent
        {
            // Goes through the dependency property so that styles and bindings can supply the
            // header.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.GetValue(HeaderContentProperty);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.SetValue(HeaderContentProperty, value);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called when the close button of the window is clicked.
        /// </summary>
        /// <param name="target"> The object where the method was called from. </param>
        /// <param name="e"> System  events associated with this method. </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
        {
            // Routes through SystemCommands, so the window's normal Closing and Closed events
            // still fire.
            SystemCommands.CloseWindow(this);
        }

        /// <summary>
        /// Called when the maximize button of the window is clicked.
        /// </summary>
        /// <param name="target"> The object where the method was called from. </param>
        /// <param name="e"> System  events associated with this method. </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        /// <summary>
        /// Called when the minimize button of the window is clicked.
        /// </summary>
        /// <param name="target"> The object where the method was called from. </param>
        /// <param name="e"> System  events associated with this method. </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        /// <summary>
        /// Called when the restore button of the window is clicked.
        /// </summary>
        /// <param name="target"> The object where the method was called from. </param>
        /// <param name="e"> System  events associated with this method. </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        /// <summary>
        /// Called when the window is determined if it can be resized.
        /// </summary>
        /// <param name="sender"> The object where the method was called from. </param>
        /// <param name="e"> System events associated with this method. </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCanResizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Leaves maximize and restore disabled for NoResize and CanMinimize. Any UI bound to
            // these commands disables itself accordingly.
            e.CanExecute = this.ResizeMode == ResizeMode.CanResize || this.ResizeMode == ResizeMode.CanResizeWithGrip;
        }

        /// <summary>
        /// Called when the window is determined if it can be minimized.
        /// </summary>
        /// <param name="sender"> The object where the method was called from. </param>
        /// <param name="e"> System events associated with this method. </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // True for every mode except NoResize, which means a CanMinimize window can minimize
            // but not maximize.
            e.CanExecute = this.ResizeMode != ResizeMode.NoResize;
        }
        #endregion
    }
}
