using System;
using System.Windows;
using System.Windows.Controls;
using SmartAudio.JalviLor.Client;
using SmartAudio.Core;

namespace SmartAudio.JalviLor.Handlers
{
    /// <summary>
    /// Interaction logic for JalviLorMainPage.xaml
    /// </summary>
    public partial class JalviLorMainPage : Handler
    {
        /// <summary>
        /// Set by Connect; PlaySampleButton_Click dereferences it, so a click before a successful
        /// Connect would throw.
        /// </summary>
        private JalviLorSharedClient _JalviLorSharedClient;

        public JalviLorMainPage() : base("Callario Render Main Page Handler")
        {
            InitializeComponent();
            _PlaySampleButton.Click += new RoutedEventHandler(PlaySampleButton_Click);
        }


        public override bool Connect(object objectToConnect)
        {
            try
            {
                base.Connect(objectToConnect);

                // Any other object type yields null here and the handler reports failure instead
                // of binding.
                _JalviLorSharedClient = objectToConnect as JalviLorSharedClient;
                if (_JalviLorSharedClient == null)
                {
                    // something wrong
                    return false;
                }

                // Only set data binding if JalviLor is installed
                if(JalviLorClient.IsJalviLorInstalled())
                {
                    _DescriptionTextBlock.DataContext = _JalviLorSharedClient.JalviLorClient;
                    _TitleTextBlock.DataContext = _JalviLorSharedClient.JalviLorClient;
                    
                    // Each control binds to its own sub-client, so the XAML paths IsFeatureON,
                    // ItemsCollection and SelectedItem resolve against these objects, not against
                    // JalviLorClient.
                    _EffectsEnable.DataContext = _JalviLorSharedClient.JalviLorClient.EQEnable;
                    _PresetsLabel.DataContext = _JalviLorSharedClient.JalviLorClient;
                    _PresetsDroplist.DataContext = _JalviLorSharedClient.JalviLorClient.EQProfileSelector;

                    _PlaySampleButton.DataContext = _JalviLorSharedClient.JalviLorClient.JalviLorPlaySample;
                }
                else
                {
                    // abandon this handler if JalviLor is not installed or is installed incorrectly
                    return false;
                }
            }
            catch (Exception e)
            {
                // An exception is only logged; execution falls through to return true, so a partly
                // bound page still counts as connected.
                SmartAudioLog.Log("JalviLorMainPage::Connect()", Severity.Error, "Initialization failed", e);
            }

            return true;
        }

        private void PlaySampleButton_Click(object sender, RoutedEventArgs e)
        {
            _JalviLorSharedClient.JalviLorClient.JalviLorPlaySample.OnButtonClicked();
        }
    }
}
