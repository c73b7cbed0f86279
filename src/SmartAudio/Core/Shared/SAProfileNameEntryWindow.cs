/*
 * Dialog that edits a custom profile's name and either commits or reverts it. Typing writes only
 * ProfileNameEntered. OK or Enter copies that into ProfileName and closes with DialogResult true.
 * Cancel or Escape restores the name captured at open and closes with false. The window can be
 * dragged by a 10-pixel strip at the top and selects all text on focus or click. It also resizes
 * for display scaling, subscribing to scaling changes on Loaded and unsubscribing on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation;
using SmartAudio.Core;
using SmartAudio.JalviLor.Client;
using SmartAudio.Core.Localization;
using SmartAudio.Core.Shared;
using SmartAudio.Core.WinSDKHelpers;

namespace SmartAudio.Core.Shared
{
    public partial class SAProfileNameEntryWindow : Window
    {
        /// <summary>
        /// Drag area in window coordinates, set in Window_Loaded to a 10-pixel-high strip across
        /// the full width.
        /// </summary>
        private Rect _titleRect;
        /// <summary>
        /// The name as it was when the dialog opened, written back into ProfileName on Cancel or
        /// Escape.
        /// </summary>
        private String _currentProfileName;
        CustomProfileClient _currentProfileSettings;
        #region Public Properties
        public CommandBinding CancelWindowDefaultBinding { get; private set; }
        public RoutedUICommand EscapeCommand { get; private set; }

        public CommandBinding EnterWindowDefaultBinding { get; private set; }
        public RoutedUICommand EnterCommand { get; private set; }

        #endregion

        #region Public Methods
        public SAProfileNameEntryWindow(CustomProfileClient currentProfileSettings)
        {
            InitializeComponent();
            MouseLeftButtonDown += this.SAProfileNameEntryWindow_MouseLeftButtonDown;

            // All five controls bind to the same profile object.
            _header.DataContext = currentProfileSettings;
            _entryMessage.DataContext = currentProfileSettings;
            _profileName.DataContext = currentProfileSettings;
            _Okay.DataContext = currentProfileSettings;
            _Cancel.DataContext = currentProfileSettings;
            _currentProfileName = currentProfileSettings.ProfileName;
            _currentProfileSettings = currentProfileSettings;
            // Set only now: TextChanged writes to _currentProfileSettings.
            _profileName.Text = _currentProfileName;
           
            // Escape routes through EscapeCommand to CloseWindowExecute, which reverts the name
            // just as Cancel does.
            InputGestureCollection inputs1 = new InputGestureCollection();
            inputs1.Add(new KeyGesture(Key.Escape));
            EscapeCommand = new RoutedUICommand("Close Window", "CloseWindow", this.GetType(), inputs1);
            CancelWindowDefaultBinding = new CommandBinding(EscapeCommand, CloseWindowExecute, CloseWindowCanExecute);

            InputGestureCollection inputs = new InputGestureCollection();
            inputs.Add(new KeyGesture(Key.Return));
            // Return routes to AcceptChangesExecute, and only while the OK button is enabled.
            EnterCommand = new RoutedUICommand("Accept Changes", "AcceptChanges", this.GetType(), inputs);
            EnterWindowDefaultBinding = new CommandBinding(EnterCommand, AcceptChangesExecute, AcceptChangesCanExecute);

            this.CommandBindings.Add(CancelWindowDefaultBinding);
            this.CommandBindings.Add(EnterWindowDefaultBinding);
            
            // Focusing and selecting all means the first keystroke replaces the old name.
            _profileName.Focus();
            _profileName.SelectAll();
    
            _profileName.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_profileName_PreviewMouseLeftButtonDown);

            //Setting the owner of the window to the MainWindow - 24/03/2017
            if (Application.Current.MainWindow != null && Application.Current.MainWindow != this)
            {
                // A window cannot own itself, so the main window becomes Owner only when it exists
                // and is a different window. CenterOwner then centres the dialog over it.
                Owner = Application.Current.MainWindow;
            }
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _profileName.GotFocus += new RoutedEventHandler(_profileName_GotFocus);

            // The static scaling event is attached on Loaded and removed on Unloaded, so it stops
            // calling this window once it is unloaded.
            this.Loaded += SAProfileNameEntryWindow_Loaded;
            this.Unloaded += SAProfileNameEntryWindow_Unloaded;
        }
        #endregion

        private void SAProfileNameEntryWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            SmartAudio.Core.WinSDKHelpers.AutoWindowSizer.OnSclaingResolutionChanged -= this.AutoWindowSizer_OnSclaingResolutionChanged;
        }

        double DefaultWidth;
        double DefaultHeigth;
        private void SAProfileNameEntryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The size at load is the base that every later rescale starts from.
            DefaultWidth = this.ActualWidth;
            DefaultHeigth = this.ActualHeight;

            // Adjusts at once if the scaling already differs, for example old 1.0 and new 1.5,
            // without waiting for a change event.
            if (AutoWindowSizer.OldScalingResolution != AutoWindowSizer.NewScalingResolution)
            { 
                AutoWindowSizer.ForceAdjustWindowSize(this.Content as FrameworkElement, this, DefaultWidth, DefaultHeigth, AutoWindowSizer.OldScalingResolution, AutoWindowSizer.NewScalingResolution, false);           
            }

            AutoWindowSizer.OnSclaingResolutionChanged += new ScalingResolutionChangedHandler(AutoWindowSizer_OnSclaingResolutionChanged);
        }

        void AutoWindowSizer_OnSclaingResolutionChanged(double oldScalingFactor, double newScalingFactor, bool screenResolutionChanged)
        {
            // Compares the static old and new values held by AutoWindowSizer, not the handler's
            // arguments.
            if (AutoWindowSizer.OldScalingResolution != AutoWindowSizer.NewScalingResolution)
            {
                AutoWindowSizer.ForceAdjustWindowSize(this.Content as FrameworkElement, this, DefaultWidth, DefaultHeigth, AutoWindowSizer.OldScalingResolution, AutoWindowSizer.NewScalingResolution, false);
            }
        }

        void SAMessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(sender as UIElement);
            if (p.X >= _titleRect.X && p.X <= _titleRect.Right)
                if (p.Y >= _titleRect.Y && p.Y <= _titleRect.Bottom)
                {
                    this.DragMove();
                }
        }

        void _profileName_GotFocus(object sender, RoutedEventArgs e)
        {
            _profileName.SelectAll();
        }

        void _profileName_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _profileName.SelectAll();
        }

        void SAProfileNameEntryWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(sender as UIElement);
            // In a 300-wide window, a press at (120, 6) lies inside the strip and starts DragMove,
            // while (120, 14) is below it and does nothing.
            if (p.X >= _titleRect.X && p.X <= _titleRect.Right)
                if (p.Y >= _titleRect.Y && p.Y <= _titleRect.Bottom)
                {
                    this.DragMove();
                }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Width is taken once at load; a later resize does not widen or narrow the strip.
            _titleRect = new Rect(0, 0, this.ActualWidth, 10);
        }

        private void Okay_Click(object sender, RoutedEventArgs e)
        {
            // Commits the text that TextChanged has been copying into ProfileNameEntered.
            _currentProfileSettings.ProfileName = _currentProfileSettings.ProfileNameEntered;
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // TextChanged writes only ProfileNameEntered; ProfileName takes it only on OK or Enter.
            _currentProfileSettings.ProfileName = _currentProfileName;
            DialogResult = false;
            this.Close();
        }

        private void _profileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit updates only the pending name; ProfileName stays unchanged until a commit.
            _currentProfileSettings.ProfileNameEntered = _profileName.Text;
        }

       

        #region private event handlers

        private void CloseWindowCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Allowed only when the sender is a Window. Handled stops the query from routing
            // further.
            e.CanExecute = sender != null && sender is Window;
            e.Handled = true;
        }

        private void CloseWindowExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The same revert as Cancel_Click.
            _currentProfileSettings.ProfileName = _currentProfileName;
            DialogResult = false;
            (sender as Window).Close();
        }

        private void AcceptChangesCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Tied to _Okay.IsEnabled, so Enter is refused whenever the OK button is disabled.
            e.CanExecute = sender != null && sender is Window && _Okay.IsEnabled;
            e.Handled = true;
        }

        private void AcceptChangesExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The same commit as Okay_Click; the window is closed through the sender cast to
            // Window.
            _currentProfileSettings.ProfileName = _currentProfileSettings.ProfileNameEntered;
            DialogResult = true;
            (sender as Window).Close();
        }

        #endregion private event handlers
    }
}
