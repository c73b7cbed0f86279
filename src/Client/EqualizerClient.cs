/*
 * Exposes the equalizer's bands as an observable collection of band clients, each built from one
 * driver band plus the factory and render client passed to the constructor. The collection fills
 * lazily: the first read of ExistingBands calls RefrehBands. A refresh clears and refills the same
 * collection instance, so bound views see the change. If no equalizer was given, or it reports no
 * bands, the collection stays empty and every read retries the refresh.
 */
using CxHDAudioAPILib;
using SmartAudio.Core.Client;
using System.Collections.ObjectModel;
using SmartAudio.Core;
using SmartAudio.Localization;
using System;

namespace SmartAudio.JalviLor.Client
{
    public class EqualizerClient : AudioClient
    {
        
        public CxHDAudioEqualizerClass _customEqualizer;
        public delegate void GetEqualizers();
        
        private JalviLorClient _renderClient;
        private CxHDAudioEqualizer _equalizer;
        private System.Collections.ObjectModel.ObservableCollection<EqualizerBandClient> _existingEQs = new ObservableCollection<EqualizerBandClient>();
        public EqualizerClient(CxHDAudioFactory audioFactory, JalviLorClient renderClient, CxHDAudioEqualizer equalizer)
            : base("Audio Equalizer Client", audioFactory)
        {
            IsRootItem = true;
            HeaderText = "Equalizer";

            _renderClient = renderClient;
            _equalizer = equalizer;
        }

        
        /// <summary>
        /// Reads Bands ,their Frequency and Gain values from driver to UI
        /// </summary>
        public void RefrehBands()
        {
            try
            {
                // Clearing first means a partial failure leaves only the bands added before the
                // exception.
                _existingEQs.Clear();

                if (_equalizer != null)
                {
                    foreach (CxEQBand EQ in _equalizer.EQBands)
                    {
                        _existingEQs.Add(new EqualizerBandClient(AudioFactory, EQ, _renderClient));
                    }

                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so callers always get the collection back.
                SmartAudioLog.Log("EqualizerClient::RefrehBands()", Severity.Error, "Threw exception while trying to refresh EQ bands", e);
            }
        }

        public ObservableCollection<EqualizerBandClient> ExistingBands
        {
            get
            {
                // An empty collection is treated as not loaded, so zero bands triggers a driver
                // read on each access.
                if (_existingEQs.Count == 0)
                {
                    RefrehBands();
                }
                return _existingEQs;
            }
        }

        public CxHDAudioEqualizer Equalizer
        {
            get { return _equalizer; }
        }
    }
}
