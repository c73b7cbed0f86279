using CxHDAudioAPILib;
using Microsoft.Win32;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Shared;
using SmartAudio.Core.WinSDKHelpers;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using SmartAudio.Core.Interfaces;
using System.Windows;

namespace SmartAudio.JalviLor.Client
{
    /// <summary>
    /// Profile names are the items shown in the droplist; the name-to-ID map lives on JalviLorClient
    /// and is rebuilt on every RefreshProfiles.
    /// </summary>
    public class JalviLorEQProfileSelector : ItemSelector<string, JalviLorEQProfileSelector.eEQPresetName>
    {
        // Registry keys
        public const string EQProfileNameKey = "ProfileName";
        public const string EQProfileIDKey = "ProfileID";
        public const string CallarioEQKey = @"Software\Callario\SAEQ\1";

        // Custom Speaker profile is a special mix of Custom Headset and Default profile 
        public const string CustomHeadphoneEQProfileName = "Custom - Headphones";
        public const string CustomSpeakerEQProfileName = "Custom - Speakers";
        public const int FactoryFlatEQProfileID = 0;
        /// <summary>
        /// IDs 14 and 15 are the speaker and headphone working copies; they are mapped but never
        /// listed, and new custom presets copy from the speaker key.
        /// </summary>
        public const int CustomSpeakerEQProfileID = 14;
        public const int CustomHeadphonesEQProfileID = 15;
        /// <summary>
        /// IDs below 100 count as factory profiles: they cannot be saved over or deleted, and
        /// custom IDs start at 100.
        /// </summary>
        public const int FactoryEQProfileIDLimit = 100;

        private JalviLorClient _JalviLorClient;
        private IClientManager _ClientManager;
        private UInt16 _CurrentProfileID;

        public enum eEQPresetName { Flat, Music, Movies, Voice, Gaming };

        private CxHDAudioEqualizer _equalizer;
        
        public JalviLorEQProfileSelector(IClientManager clientManager, JalviLorClient JalviLorClient, CxHDAudioEqualizer equalizer)
            : base("JalviLorEQProfileSelector", clientManager.AudioFactory)
        {
            _JalviLorClient = JalviLorClient;
            _ClientManager = clientManager;

            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(new PropertyChangedEventHandler(JalviLorClientPropertyChanged));
            
            // Get the eq pointer 
            _equalizer = equalizer;

            RefreshProfiles();
            // The map must be filled by RefreshProfiles before this lookup, or the saved preset ID
            // resolves to an empty name.
            _CurrentProfileID = (ushort)_JalviLorClient._clientManager.Settings.CallarioRenderEqualizerPreset;
            SelectedItem = FindEQPRofileNameBasedOnEQPRofileID(_CurrentProfileID);
        }
        private void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == _JalviLorClient.EQEnable && e.PropertyName == "IsFeatureON")
            {
                // The droplist's IsEnabled and selection both depend on the enable toggle, so both
                // are re-raised when it flips.
                FirePropertyChanged("IsFeatureEnabled");
                FirePropertyChanged("SelectedItem");
            }
        }

        public override bool OnLanguageChanged(object reserved)
        {
            // Factory names are localized strings, so the map keys change with the language;
            // rebuild first, then look the name up again by the kept ID.
            RefreshProfiles();
            SelectedItem = FindEQPRofileNameBasedOnEQPRofileID(_CurrentProfileID);

            FirePropertyChanged("ItemsCollection");
            FirePropertyChanged("SelectedItem");
            
            return base.OnLanguageChanged(reserved);
        }

        public void RestoreToDefaults()
        {
        }

        /// <summary>
        /// Not only we have ItemsCollection but we also create a Hashmap fo - EQProfileName , EQProfileID
        /// Now whoever uses this client  for querying the selected EQ profile name will use SelectedItem which will use the _currentProfileID to fetch the EQ value from hashmap
        /// itemscollection is used by control (Droplist) to fetch the availble items
        /// </summary>
        public void RefreshProfiles()
        {
            String sEQProfileName;
            UInt32 EQProfileID;
            // The list and the map are cleared together so they never disagree; if the equalizer
            // is null both stay empty.
            Clear();
            _JalviLorClient._EQProfileMap.Clear();
            try
            {
                if (_equalizer != null)
                {
                    UInt32 NumberOfEQChildKeys = _equalizer.NumberOfEQs;

                    for (UInt16 idx = 0; idx < NumberOfEQChildKeys; idx++)
                    {
                        _equalizer.EQProfileNameAndID(idx, out sEQProfileName, out EQProfileID);
                        

                        // Factory IDs 1 to 4 get localized names; other factory IDs keep the
                        // driver-supplied name.
                        if (IsFactoryEQProfile((int)EQProfileID))
                        {
                            // For factory profiles, use our own loc string
                            switch (EQProfileID)
                            {
                                case 1:
                                    sEQProfileName = JalviLorLocalizableStrings.NamedStrings.MusicLabel;
                                    break;
                                case 2:
                                    sEQProfileName = JalviLorLocalizableStrings.NamedStrings.MovieLabel;
                                    break;
                                case 3:
                                    sEQProfileName = JalviLorLocalizableStrings.NamedStrings.VoiceLabel;
                                    break;
                                case 4:
                                    sEQProfileName = JalviLorLocalizableStrings.NamedStrings.GameLabel;
                                    break;
                            }
                        }

                        // Flat, speaker and headphone profiles are left out of the droplist but
                        // still go into the map so ID lookups for them work.
                        switch(EQProfileID )
                        {
                            case FactoryFlatEQProfileID:
                            case CustomSpeakerEQProfileID:
                            case CustomHeadphonesEQProfileID:
                                // Don't add these to list of available profiles
                                break;
                            default:
                                AddItem(sEQProfileName);
                                break;
                        }

                        // Two profiles ending up with the same name make Add throw; the catch
                        // below then stops the whole enumeration, leaving the list partly built.
                        _JalviLorClient._EQProfileMap.Add(sEQProfileName, (UInt16)EQProfileID);
                    }
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("JalviLorEQProfileSelector::RefreshProfiles()", Severity.Error, "Threw exception while trying to enumerate and refresh EQ preset", ex);
            }
        }

        public void OnEQSaveSettings()
        {
            try
            {
                // Seed of 99 means the first free custom ID found is 100, the first ID outside the
                // factory range.
                UInt16 custProfileIDEQSet = 99;
                bool match = false;
                List<string> currentprofilenames = new List<string>();
                currentprofilenames.AddRange(ItemsCollection);
                CustomProfileClient profileClient = new CustomProfileClient(_ClientManager, currentprofilenames, true);


                profileClient.ProfileName = SelectedItem;

                SAProfileNameEntryWindow nameEntryDialog = new SAProfileNameEntryWindow(profileClient);
                bool? dialogResult = nameEntryDialog.ShowDialog();
                // Cancel or closing the dialog returns false or null and nothing is saved.
                if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
                {
                    // Check if the entered name matches any of the existing profile names
                    match = false;
                    string strSelProfileName = "";
                    foreach (String name in currentprofilenames)
                    {
                        // Names are compared without case or surrounding spaces, so "rock "
                        // overwrites "Rock" under that existing ID.
                        if (name.Trim().ToUpper() == profileClient.ProfileName.Trim().ToUpper())
                        {
                            match = true;
                            strSelProfileName = name;
                            break;
                        }
                    }
                    if (match)
                    {
                        custProfileIDEQSet = FindEQPRofileIDBasedOnEQPRofileName(strSelProfileName);
                    }
                    else
                    {
                        // From factory Flat profile ->  custom profiles serially increment.
                        // But if a custom profile is deleted, attempting to add a new custom profile should fill the gap.
                        // This will need to be revisited if/when custom profile naming scheme is revisited.                        
                        foreach (KeyValuePair<string, UInt16> kvp in _JalviLorClient._EQProfileMap)
                        {
                            // skip Factory profiles
                            if(IsFactoryEQProfile(kvp.Value))
                            {
                                continue;
                            }

                            // stop as soon as this profile's value doesn't directly follow our current value,
                            // it means we have an available gap (or the map is out of order)
                            if (custProfileIDEQSet >= kvp.Value || kvp.Value - custProfileIDEQSet != 1)
                            {
                                break;
                            }

                            // the value is taken, move on to it
                            custProfileIDEQSet = kvp.Value;
                        }

                        // we've found some new value that doesn't exist so we can just add one to it
                        custProfileIDEQSet++;
                    }


                    // Finally check that the generated Profile ID is not in the factory profile range
                    // if it is, show an error

                    if (IsFactoryEQProfile(custProfileIDEQSet))
                    {
                        // Show a message to user that he can not save this profile as it matches a factory profile name
                        SAMessageBox.Show(Application.Current.MainWindow, JalviLorLocalizableStrings.NamedStrings.JalviLorCannotSaveFactoryPreset);
                        return;
                    }
                    else
                    {
                        // modifying existing profile, no need to add map again
                        _CurrentProfileID = custProfileIDEQSet;
                        if(!match)
                        {
                            // Only a new name needs a map entry; an overwrite reuses the existing
                            // name and ID.
                            _JalviLorClient._EQProfileMap.Add(profileClient.ProfileName, _CurrentProfileID);
                        }

                        // Create sub key for custom eq profiles
                        // Default speaker and default headset profile cannot be deleted or saved under, so we will make copy of these as per requirement

                        string DefaultCustomizedSpeakerSubKeyNameforCopy = CallarioEQKey + "\\" + CustomSpeakerEQProfileID.ToString() + "\\";
                        string CustomizedEQSubKeyName = CallarioEQKey + "\\" + _CurrentProfileID.ToString() + "\\";

                        // Finally if everything checks out, go ahead and save it to the registry
                        RegistryUtils.AddCustomEQ(RegistryHive.LocalMachine, RegistryHive.CurrentUser, 
                            DefaultCustomizedSpeakerSubKeyNameforCopy, 
                            CustomizedEQSubKeyName, 
                            profileClient.ProfileName, 
                            _CurrentProfileID);

                        // Tell Driver to reload the EQ registry
                        _equalizer.UpdateEQProfiles();
                        
                        RefreshProfiles();
                        SelectedItem = profileClient.ProfileName;

                        FirePropertyChanged("SelectedItem");
                    }
                }
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("JalviLorEQProfileSelector::OnEQSaveSettings", Severity.Error, e);
            }
        }

        public void OnEQDeletePreset()
        {
            try
            {
                UInt16 custProfileIDEQSet = 0;                
                List<string> currentprofilenames = new List<string>();
                currentprofilenames.AddRange(ItemsCollection);
                CustomProfileClient profileClient = new CustomProfileClient(_ClientManager, currentprofilenames, true);


                profileClient.ProfileName = SelectedItem;

                // An unknown name resolves to 0 (Flat), which counts as factory, so nothing is
                // deleted.
                custProfileIDEQSet = FindEQPRofileIDBasedOnEQPRofileName(profileClient.ProfileName);


                // Finally at last check if the EQ Preset is a factory preset, donot allow user to delete factory presets
                if (IsFactoryEQProfile(custProfileIDEQSet))
                {
                    return;
                }
                else
                {
                    // Show an yes / no confirmation dialog to delete item effective Windows 10                                        
                    MessageBoxResult messageBoxResult = SAMessageBoxYesNo.Show(Application.Current.MainWindow, 
                        JalviLorLocalizableStrings.NamedStrings.JalviLorDeleteSettingsLabel, 
                        SmartAudioLocalizableStrings.NamedStrings.Yes, 
                        SmartAudioLocalizableStrings.NamedStrings.No, 
                        profileClient.ProfileName);

                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        // Remove it from hashmap
                        _JalviLorClient._EQProfileMap.Remove(profileClient.ProfileName);

                        // Call DeleteCustomEQ to delete the customizable profile containing the eq profile id
                        _equalizer.DeleteCustomEQ(profileClient.ProfileName, custProfileIDEQSet);

                        // pick profile as first profile available in EQ profile list scanned from registry
                        RefreshProfiles();

                        // set the first EQ profile as the Music which is the first one configured in AudioCodec.ini after Flat.                        
                        SelectedItem = JalviLorLocalizableStrings.NamedStrings.MusicLabel;
                        
                        FirePropertyChanged("SelectedItem");
                    }
                }
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("JalviLorEQProfileSelector::OnEQDeletePreset", Severity.Error, e);
            }
        }

        public override string SelectedItem
        {
            get
            {
                try
                {
                    string sCurProfileName = "";
                    if (_equalizer != null)
                    {
                        // ID 0 is treated as "not yet known", so the getter reads the driver's
                        // current preset; Flat therefore always triggers a driver read.
                        if(FactoryFlatEQProfileID == _CurrentProfileID)
                        {
                            UInt16 curEQPresetID = _equalizer.EQProfileAsUshort;

                            // An active speaker or headphone working copy is never reported; the
                            // saved setting's preset is shown instead.
                            if (curEQPresetID == CustomSpeakerEQProfileID || curEQPresetID == CustomHeadphonesEQProfileID)
                            {
                                // Speaker and Headphone profiles are special, they should not be active unless user selects the other one through CECP. Change this to default when user switches back from CECP to Audio Control Panel
                                curEQPresetID = (UInt16)_JalviLorClient._clientManager.Settings.CallarioRenderEqualizerPreset;
                            }

                            _CurrentProfileID = curEQPresetID;
                        }

                        sCurProfileName = FindEQPRofileNameBasedOnEQPRofileID(_CurrentProfileID);
                    }

                    return sCurProfileName;
                }
                catch (Exception e)
                {
                    SmartAudioLog.Log("JalviLorEQProfileSelector::SelectedItem:get", Severity.Error, e);
                    return "";
                }
            }

            set
            {
                if (value != null)
                {
                    try
                    {
                        UInt16 EQPRofileIDSelected = 0;
                        EQPRofileIDSelected = FindEQPRofileIDBasedOnEQPRofileName(value);

                        // Before a custom preset becomes active, its values are copied into the
                        // speaker and headphone subkeys under its ID.
                        if (!IsFactoryEQProfile(EQPRofileIDSelected))
                        {
                            // If it's a custom profile, we need to make sure Speaker and Headphone profiles are saved as values too
                            if (RegistryUtils.IsAvailable())
                            {
                                String sRegKey = EQPRofileIDSelected.ToString();
                                UInt32 CopyStatus = 0;

                                // Copy HKCU values for Speakers
                                RegistryUtils.CopyTree(RegistryHive.CurrentUser, RegistryHive.LocalMachine, 
                                    CallarioEQKey + "\\" + CustomSpeakerEQProfileID.ToString(), 
                                    CallarioEQKey + "\\1\\" + sRegKey, 
                                    sRegKey, 
                                    out CopyStatus);

                                // Copy HKCU values for Headphones
                                RegistryUtils.CopyTree(RegistryHive.CurrentUser, RegistryHive.LocalMachine, 
                                    CallarioEQKey + "\\" + CustomHeadphonesEQProfileID.ToString(), 
                                    CallarioEQKey + "\\1\\" + sRegKey, 
                                    sRegKey, 
                                    out CopyStatus);
                            }
                        }

                        if (_equalizer != null)
                        {
                            _equalizer.EQProfileAsUshort = EQPRofileIDSelected;
                        }

                        _CurrentProfileID = EQPRofileIDSelected;
                        // Reading the getter here re-syncs from the driver when the ID is 0; the
                        // result itself is not used.
                        string sCurProfileName = SelectedItem;

                        // No SelectedItem change is raised for Flat (ID 0).
                        if (EQPRofileIDSelected != FactoryFlatEQProfileID)
                        {
                            FirePropertyChanged("SelectedItem");
                        }

                        FirePropertyChanged("NotifyDriver");

                        // The saved setting is updated last, so a throw earlier leaves the
                        // previous preset saved.
                        _JalviLorClient.ClientManager.Settings.CallarioRenderEqualizerPreset = EQPRofileIDSelected;
                    }
                    catch (Exception e)
                    {
                        SmartAudioLog.Log("JalviLorEQProfileSelector::SelectedItem:set", Severity.Error, e);
                    }
                }
            }
        }

        /// <summary>Check against user settings for whether EQ is enabled.</summary>
        public override bool IsFeatureEnabled
        {
            get { return _JalviLorClient.EQEnable.IsFeatureON; }
        }
        public void CopySpeakerCustomProfileToHP()
        {
            UInt32 CopyStatus = 0;

            // Copy Custom Speaker EQ registry values to Custom Headphone
            if (RegistryUtils.IsAvailable())
            {                
                RegistryUtils.CopyTree(RegistryHive.LocalMachine, RegistryHive.LocalMachine,
                    CallarioEQKey, 
                    CallarioEQKey + "\\" + CustomHeadphonesEQProfileID.ToString(), 
                    CustomSpeakerEQProfileID.ToString(), 
                    out CopyStatus);                
            }
        }

        public bool IsFactoryEQProfile(int ProfileID)
        {
            // Any ID below 100, including 14, 15 and negatives, counts as factory.
            if (ProfileID >= FactoryEQProfileIDLimit)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Linear search; returns "" when the ID is not mapped, and the first match if more than
        /// one name shares an ID.
        /// </summary>
        public string FindEQPRofileNameBasedOnEQPRofileID(UInt16 EQProfileID)
        {
            string sEQProfileName = "";

            foreach (KeyValuePair<string, UInt16> profPair in _JalviLorClient._EQProfileMap)
            {
                if (profPair.Value == EQProfileID)
                {
                    sEQProfileName = profPair.Key;
                    break;
                }
            }

            return sEQProfileName;

        }

        /// <summary>
        /// Case-sensitive exact match, unlike the save dialog; an unknown name returns 0, the Flat
        /// ID.
        /// </summary>
        public UInt16 FindEQPRofileIDBasedOnEQPRofileName(String EQProfileName)
        {
            UInt16 EQProfileID = FactoryFlatEQProfileID;

            foreach (KeyValuePair<string, UInt16> profValue in _JalviLorClient._EQProfileMap)
            {
                if (profValue.Key == EQProfileName)
                {
                    EQProfileID = profValue.Value;
                    break;
                }
            }

            return EQProfileID;
        }
        public void UpdateFeatureToggle(bool bFeatureToggle)
        {
            // Defaults to 1 only when SelectedItem is null; the getter returns "" rather than
            // null, so an unmapped name gives 0.
            UInt16 selectedEQProfileId = 1;

            if (SelectedItem != null)
            {
                selectedEQProfileId = FindEQPRofileIDBasedOnEQPRofileName(SelectedItem);
            }

            if (!bFeatureToggle)
            {
                // Turning the feature off selects Flat (0) on the driver rather than a separate
                // off switch.
                selectedEQProfileId = FactoryFlatEQProfileID;
            }

            try
            {

                AudioFactory.EQProfile.EQProfileAsUshort = selectedEQProfileId;
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("JalviLorEQProfileSelector::UpdateFeatureToggle", Severity.Error, "Failed to " + (bFeatureToggle ? "enable" : "disable") + " JalviLor APO", e);
            }

            if (bFeatureToggle)
            {
                // Going back through the setter restores the preset and also runs the registry
                // copy and settings save.
                SelectedItem = FindEQPRofileNameBasedOnEQPRofileID(selectedEQProfileId);
            }
        }
    }
}
