/*
 * View model for the LabVIEW project wizard. On construction it reads the 64-bit LabVIEW versions
 * from a LabviewVersionManager, creates a ScenarioManager, and seeds the target path, project
 * name, TestStand choice and RF standards. Several setters skip unchanged values, copy the new
 * value into ScenManager and raise PropertyChanged, so ScenManager must exist before they run.
 * Changes to the standards, the TestStand choice or the select-all flag rebuild or re-mark
 * CurrentScenarioProjects through ScenManager, while ScenManager events flow back in through
 * UpdateTargetProjectPath and UpdateProperty. CallPcw hands the chosen LabVIEW executable,
 * standards and sequencer to ScenManager to create the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using PlatformHandlers;

namespace RficProjectWizard.ViewModels
{
    public class labviewViewModel : INotifyPropertyChanged
    {

        public ScenarioManager ScenManager;
        /// <summary>
        /// While true, renaming the project also renames the last folder of ScenarioTargetPath. It
        /// is set true only in the constructor and is cleared for good once that folder no longer
        /// matches the project name.
        /// </summary>
        private bool updatePathWProjectName;
        private string _scenarioTargetPath;
        private bool _allItemsChecked;
        private LabviewVersionManager LvPlatform;
        private string _versionDescription;
        private string _labviewProjectName;
        private TestStandVersionItem _selectedTestStandSupport;
        private List<TestStandVersionItem> _testStandVers;

        private List<ScenarioCheckListItem> _currentScenarioProjects = new List<ScenarioCheckListItem>();
        private RFStandards _enabledRfStandards = new RFStandards();
        private List<string> _labviewVers = new List<string>();
        private bool _isLabviewAvailable;
        private bool _addSearchDirs;
        private bool _searchDirsEnabled;
        private string _tsVersionDescription;
        private string _runWizardDescription;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied into a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This property, VersionDescription, IsLabviewAvailable and EnabledRfStandards raise no
        /// PropertyChanged, so bindings are not told of assignments made after they first read
        /// them.
        /// </summary>
        public List<string> LabviewVers
        {
            get { return _labviewVers; }
            set
            {
                if (!ReferenceEquals(value, _labviewVers))
                {
                    _labviewVers = value;
                }
            }
        }

        public string VersionDescription
        {
            get { return _versionDescription; }
            set
            {
                if (value != _versionDescription)
                {
                    _versionDescription = value;
                }
            }
        }

        public string LabviewProjectName
        {
            get { return _labviewProjectName; }
            set
            {
                if (value != _labviewProjectName)
                {

                    // Before any name has been set, the folder test is skipped; after that, the
                    // last folder of the current path is compared with the old name.
                    var lastFolderName = string.IsNullOrEmpty(_labviewProjectName) ? "" : new DirectoryInfo(ScenarioTargetPath).Name;
                    // The old name, escaped so that ( ) . + are taken literally, is matched as the
                    // whole folder name, or after a backslash where Name keeps them (Mono), so this
                    // matches only while the folder still carries that name.
                    var oldNamePattern = @"(^|\\)" + Regex.Escape(_labviewProjectName ?? "") + "$";
                    var parentPath = "";
                    if (string.IsNullOrEmpty(_labviewProjectName) || Regex.IsMatch(lastFolderName, oldNamePattern))
                    {
                        if (updatePathWProjectName)
                        {
                            // For example, with path C:\Work\Project1 and a rename from Project1
                            // to Lab2, the suffix \Project1 is stripped and the path becomes
                            // C:\Work\Lab2. On the first set the old name is empty, so only a
                            // trailing backslash is stripped: C:\Work\ becomes C:\Work\Project1,
                            // and an empty path becomes \Project1.
                            var oldNameSuffix = @"\\" + Regex.Escape(_labviewProjectName ?? "") + "$";
                            if (!string.IsNullOrEmpty(ScenarioTargetPath))
                            {
                                parentPath = Regex.Replace(ScenarioTargetPath, oldNameSuffix, "");
                            }
                            ScenarioTargetPath = parentPath + @"\" + value;
                        }
                        else
                        {
                            updatePathWProjectName = false;
                        }
                    }
                    else
                    {
                        // The last folder no longer carries the old name, so from here on renames
                        // leave the path as it is.
                        updatePathWProjectName = false;
                    }
                    // ScenManager gets the name after the path update has already been pushed to
                    // it through the ScenarioTargetPath setter.
                    _labviewProjectName = value;
                    ScenManager.LabviewProjectName = value;
                    OnPropertyChanged("LabviewProjectName");
                }
            }
        }
        public string ScenarioTargetPath
        {
            get { return _scenarioTargetPath; }
            set
            {
                // The value is mirrored into ScenManager. Because of the inequality check,
                // UpdateTargetProjectPath writing back an equal path raises nothing.
                if (value != _scenarioTargetPath)
                {
                    _scenarioTargetPath = value;
                    ScenManager.ScenarioTargetPath = value;
                    OnPropertyChanged("ScenarioTargetPath");
                }
            }
        }

        public RFStandards EnabledRfStandards
        {
            get { return _enabledRfStandards; }
            set
            {
                if (!ReferenceEquals(value, _enabledRfStandards))
                {
                    _enabledRfStandards = value;
                }
            }
        }

        public bool AllItemsChecked
        {
            get { return _allItemsChecked; }
            set
            {
                if (value != _allItemsChecked)
                {
                    // The field is stored before CheckAllScenarios runs, because that method reads
                    // AllItemsChecked.
                    _allItemsChecked = value;
                    CheckAllScenarios();
                    OnPropertyChanged("AllItemsChecked");
                }
            }
        }

        public List<ScenarioCheckListItem> CurrentScenarioProjects
        {
            get { return _currentScenarioProjects; }
            set
            {
                // The comparison is by reference: a new list object, even with equal items, is
                // pushed to ScenManager and announced, while edits inside the same list are not.
                if (!ReferenceEquals(value, _currentScenarioProjects))
                {
                    _currentScenarioProjects = value;
                    ScenManager.CurrentScenarioProjects = value;
                    OnPropertyChanged("CurrentScenarioProjects");
                }
            }
        }

        public List<TestStandVersionItem> TestStandVers 
        {
            get { return _testStandVers; }
            set
            {
                if (!ReferenceEquals(value, _testStandVers))
                {
                    _testStandVers = value;
                    OnPropertyChanged("TestStandVers");
                }
            }
        }

        public bool IsLabviewAvailable
        {
            get { return _isLabviewAvailable; }
            set
            {
                if (value != _isLabviewAvailable)
                {
                    _isLabviewAvailable = value;
                }
            }
        }

        public string RunWizardDescription
        {
            get { return _runWizardDescription; }
            set
            {
                if (value != _runWizardDescription)
                {
                    _runWizardDescription = value;
                    OnPropertyChanged("RunWizardDescription");
                }
            }
        }

        public TestStandVersionItem SelectedTestStandSupport
        {
            get { return _selectedTestStandSupport; }
            set
            {
                // A null value and the already selected item are ignored, so the selection can
                // never be cleared through this setter.
                if (!ReferenceEquals(value, _selectedTestStandSupport) && value != null)
                {
                    _selectedTestStandSupport = value;
                    ScenManager.SelectedTestStandSupport = value;
                    UpdateScenarioList();
                    // An active TestStand item enables and ticks the search-directory option; any
                    // other item disables and unticks it, and both go through setters that notify.
                    if (_selectedTestStandSupport.IsActive) 
                    {
                        SearchDirsEnabled = true;
                        AddSearchDirs = true;
                    }
                    else
                    {
                        SearchDirsEnabled = false;
                        AddSearchDirs = false;
                    }
                }
            }
        }

        public bool AddSearchDirs
        {
            get { return _addSearchDirs; }
            set
            {
                if (value != _addSearchDirs)
                {
                    _addSearchDirs = value;
                    ScenManager.AddSearchDirs = value;
                    OnPropertyChanged("AddSearchDirs");
                }
            }
        }

        public bool SearchDirsEnabled
        {
            get { return _searchDirsEnabled; }
            set
            {
                if (value != _searchDirsEnabled)
                {
                    _searchDirsEnabled = value;
                    OnPropertyChanged("SearchDirsEnabled");
                }
            }
        }

        public string TsVersionDescription
        {
            get { return _tsVersionDescription; }
            set
            {
                if (value != _tsVersionDescription)
                {
                    _tsVersionDescription = value;
                    OnPropertyChanged("TsVersionDescription");
                }
            }
        }

        public labviewViewModel() 
        {

            // Any failure in this block is caught below and only shown in a message box, which
            // leaves later fields unset; for example, if LabviewVersionManager throws, ScenManager
            // stays null.
            try {
                LvPlatform = new LabviewVersionManager("64bit");               
                VersionDescription = LvPlatform.VersionDescription;
                LabviewVers = LvPlatform.LabviewVers;
				IsLabviewAvailable = LvPlatform.IsLabviewAvailable;

                if (IsLabviewAvailable)
                {
                    RunWizardDescription = "Press button to run the project creation procedure based on the selections above.";
                }
                else
                {
                    RunWizardDescription = "Not able to run the project creation. No supported LabVIEW version found.";
                }

                // The standard flags are set only further down, after ScenManager exists, because
                // this handler calls UpdateScenarioList, which uses ScenManager.
                EnabledRfStandards.PropertyChanged += OnStandardPropertyChangedEvent;


                ScenManager = new ScenarioManager(ScenarioManager.Platform.labview, ScenarioManager.Sequencer.all);
                // This is set before the first LabviewProjectName, so that name is appended as a
                // folder to the manager's default path.
                updatePathWProjectName = true;
                ScenarioTargetPath = ScenManager.ScenarioTargetPath;
                // Selecting a fresh TestStandVersionItem already builds a first scenario list and
                // sets the search-directory flags from its IsActive.
                SelectedTestStandSupport = new TestStandVersionItem();
                LabviewProjectName = "Project1";
                // These handlers are attached only after the initial path and name are set, so any
                // manager events raised by those assignments reach no handler here.
                ScenManager.TargetProjectPathChanged += UpdateTargetProjectPath;
                ScenManager.ScenPropChangedEvent += UpdateProperty;
                EnabledRfStandards.SpecAn = true;
                EnabledRfStandards.NR5G = false;
                EnabledRfStandards.LTE = false;
                EnabledRfStandards.WLAN = false;
                EnabledRfStandards.None = true;

                // The initial list uses Sequencer.none, whereas UpdateScenarioList takes the
                // sequencer from the selected TestStand version.
                CurrentScenarioProjects = ScenManager.Update_StandardScenarioProjects(EnabledRfStandards.GetStandardList,
                                                                                      ScenarioManager.Platform.labview,
                                                                                      ScenarioManager.Sequencer.none);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Not able to initialize correctly: \n" + ex.Message);
            }
        }

        /// <summary>
        /// lvVerIdx indexes LvPlatform.LabviewVersions. A bad index or any failure during creation
        /// is rethrown as a new Exception that carries VersionDescription and the original message,
        /// but not the original exception or its stack trace.
        /// </summary>
        public void CallPcw(int lvVerIdx)
        {
            try
            {
                ScenManager.LabviewProjectCreation
                    (LvPlatform.LabviewVersions[lvVerIdx].exePath,
                    EnabledRfStandards.GetStandardList,
                    ScenManager.GetTestStandSequencerFromString(SelectedTestStandSupport.TsVersion));

            }
            catch (Exception ex)
            {
                throw new Exception("Unable to call into LabVIEW\n" + VersionDescription + "\n" + ex.Message);
            }
        }

        public void CheckAllScenarios()
        {
            // ScenManager returns the list marked according to the flag, and the
            // CurrentScenarioProjects setter publishes it only if it is a different list object.
            CurrentScenarioProjects = ScenManager.CheckAllScenarios(AllItemsChecked, CurrentScenarioProjects);
        }

        public void UpdateScenarioList()
        {
            // The list is rebuilt from the enabled standards and the sequencer named by the
            // selected TestStand version; it is used by the TestStand setter and by the standards
            // handler.
            CurrentScenarioProjects = ScenManager.Update_StandardScenarioProjects(EnabledRfStandards.GetStandardList,
                                                                                  ScenarioManager.Platform.labview,
                                                                                  ScenManager.GetTestStandSequencerFromString(SelectedTestStandSupport.TsVersion));
        }

        public void OnStandardPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            // After the rebuild, the select-all flag is made to match the new list: it is cleared
            // when any item is unselected and set when all are, so an empty list ends with it set.
            // A change goes through the AllItemsChecked setter and so also runs CheckAllScenarios.
            UpdateScenarioList();

            if (AllItemsChecked)
            {
                foreach (ScenarioCheckListItem sc in CurrentScenarioProjects)
                {
                    if (!sc.IsSelected)
                    {
                        AllItemsChecked = false;
                        return;
                    }
                }
            }
            else
            {
                bool allChecked = true;
                foreach (ScenarioCheckListItem sc in CurrentScenarioProjects)
                {
                    if (!sc.IsSelected)
                    {
                        allChecked = false;
                        break;
                    }
                }
                AllItemsChecked = allChecked;
            }
        }

        public void UpdateTargetProjectPath(object sender, TargetProjectPathChangedEventArgs e)
        {
            // The path is read back from ScenManager when it reports a change, so the view follows
            // paths changed there.
            ScenarioTargetPath = ScenManager.ScenarioTargetPath;
        }

        public void UpdateProperty(object sender, ScenPropEventArgs e)
        {
            // Only TestStandVers and TsVersionDescription are relayed from ScenManager; any other
            // property name is ignored.
            if (e.PropertyName == "TestStandVers")
            {
                TestStandVers = ScenManager.TestStandVers;
            }
            if (e.PropertyName == "TsVersionDescription")
            {
                TsVersionDescription = ScenManager.TsVersionDescription;
            }
        }

    }
}
