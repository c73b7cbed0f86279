// Stand-in for the host program's WPF parts (SmartAudio.Core): the page base class, the controls
// that the plug-in's XAML names, the message boxes and the window sizer. They build here; WPF does
// not run on this machine.
using System.Windows;
using System.Windows.Controls;

namespace SmartAudio.Core
{
    /// <summary>
    /// A page that the host shows for the client items whose Handler is its name.
    /// </summary>
    public class Handler : UserControl
    {
        public Handler(string handlerName)
        {
            HandlerName = handlerName;
        }

        public string HandlerName { get; private set; }

        public virtual bool Connect(object objectToConnect)
        {
            DataContext = objectToConnect;
            return true;
        }
    }

    public class SmartAudioComboBox : ComboBox
    {
    }

    public class FormattedSlider : Slider
    {
    }

    public class RangeSlider : FormattedSlider
    {
    }
}

namespace SmartAudio.Core.Shared
{
    public static class SAMessageBox
    {
        public static MessageBoxResult Show(Window owner, string message)
        {
            return MessageBox.Show(owner, message);
        }
    }

    /// <summary>
    /// WPF's message box keeps its own Yes and No texts.
    /// </summary>
    public static class SAMessageBoxYesNo
    {
        public static MessageBoxResult Show(Window owner, string caption, string yesText, string noText, string message)
        {
            return MessageBox.Show(owner, message, caption, MessageBoxButton.YesNo);
        }
    }
}

namespace SmartAudio.Core.WinSDKHelpers
{
    public delegate void ScalingResolutionChangedHandler(double oldScalingFactor, double newScalingFactor, bool screenResolutionChanged);

    /// <summary>
    /// Display scaling, as the host reads it; 1 until the host sets it.
    /// </summary>
    public static class AutoWindowSizer
    {
        public static event ScalingResolutionChangedHandler OnSclaingResolutionChanged;

        public static double OldScalingResolution { get; set; } = 1;
        public static double NewScalingResolution { get; set; } = 1;

        public static void ForceAdjustWindowSize(FrameworkElement content, Window window, double defaultWidth, double defaultHeight, double oldScalingFactor, double newScalingFactor, bool screenResolutionChanged)
        {
            window.Width = defaultWidth * newScalingFactor / oldScalingFactor;
            window.Height = defaultHeight * newScalingFactor / oldScalingFactor;
        }
    }
}
