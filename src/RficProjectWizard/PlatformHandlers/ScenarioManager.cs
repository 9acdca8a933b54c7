/*
 * Loads the scenario catalog once, keeping the entries of one platform and sequencer, and builds
 * the TestStand choices from folders under %ProgramW6432%. Update_StandardScenarioProjects returns
 * check-list items ticked as in CurrentScenarioProjects, so a caller storing its result there
 * keeps ticks across rebuilds; CheckAllScenarios serves Select all. Two events announce a new
 * ScenarioTargetPath and properties to re-read, and LabviewProjectCreation hands the selections to
 * LabVIEW as arguments and waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using RficProjectWizard.ViewModels;

namespace PlatformHandlers
{
    /// <summary>
    /// Holds the page's selections, lists the catalog scenarios (Scenarios.xml beside the program)
    /// and the installed TestStand versions, and starts LabVIEW to create the project.
    /// </summary>
    public class ScenarioManager
    {
        /// <summary>
        /// Both enums are compared by name with the catalog's Platform and Sequencer attributes, so
        /// those must read exactly "labview", "none" or "teststand"; all only turns the sequencer
        /// test off.
        /// </summary>
        public enum Platform { labview }
        public enum Sequencer { none, teststand, all }

        private string _scenarioTargetPath;
        /// <summary>
        /// Filtered once by the constructor's platform and sequencer; later queries can only narrow
        /// it, so a manager built with Sequencer.none never lists a teststand scenario.
        /// </summary>
        private List<XElement> scenarioCatalog;

        public event EventHandler<TargetProjectPathChangedEventArgs> TargetProjectPathChanged;
        public event EventHandler<ScenPropEventArgs> ScenPropChangedEvent;

        public string LabviewProjectName { get; set; }
        public TestStandVersionItem SelectedTestStandSupport { get; set; }
        public bool AddSearchDirs { get; set; }
        public List<ScenarioCheckListItem> CurrentScenarioProjects { get; set; }
        public List<TestStandVersionItem> TestStandVers { get; private set; }
        public string TsVersionDescription { get; private set; }

        public string ScenarioTargetPath
        {
            get { return _scenarioTargetPath; }
            set
            {
                if (value != _scenarioTargetPath)
                {
                    _scenarioTargetPath = value;
                    TargetProjectPathChanged?.Invoke(this, new TargetProjectPathChangedEventArgs());
                }
            }
        }

        public ScenarioManager(Platform platform, Sequencer sequencer)
        {
            var catalogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlatformHandlers", "Scenarios.xml");
            // Root.Elements takes only direct Scenario children of the root; a missing or
            // malformed file makes XDocument.Load throw here.
            scenarioCatalog = XDocument.Load(catalogPath).Root.Elements("Scenario")
                                       .Where(sc => IsOf(sc, platform, sequencer)).ToList();
            CurrentScenarioProjects = new List<ScenarioCheckListItem>();

            // The "no TestStand" choice, then every installed version; the active one is where
            // %TestStand% points.
            TestStandVers = new List<TestStandVersionItem> { new TestStandVersionItem() };
            var activeFolder = Environment.GetEnvironmentVariable("TestStand");
            var programFiles = Environment.GetEnvironmentVariable("ProgramW6432");
            var niFolder = string.IsNullOrEmpty(programFiles) ? "" : Path.Combine(programFiles, "National Instruments");
            if (Directory.Exists(niFolder))
            {
                foreach (string tsFolder in Directory.GetDirectories(niFolder, "TestStand *").OrderBy(f => f))
                {
                    // IsActive is true only for the folder %TestStand% names, e.g. %TestStand% set
                    // to the TestStand 2020 folder marks that item.
                    TestStandVers.Add(new TestStandVersionItem
                    {
                        TsVersion = Path.GetFileName(tsFolder),
                        IsActive = !string.IsNullOrEmpty(activeFolder) && IsSameFolder(tsFolder, activeFolder)
                    });
                }
            }
            var active = TestStandVers.FirstOrDefault(ts => ts.IsActive);
            // With no match the first item, the no-TestStand choice, is inactive too, so the
            // description says none was found.
            TsVersionDescription = active == null ? "No active TestStand version found." : active.TsVersion + " is the active TestStand version.";

            // No one can have subscribed yet, so this first set raises the event to nobody.
            ScenarioTargetPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        private static bool IsOf(XElement scenario, Platform platform, Sequencer sequencer)
        {
            // A missing attribute casts to null and never matches; with Sequencer.all only
            // Platform is checked.
            return (string)scenario.Attribute("Platform") == platform.ToString()
                   && (sequencer == Sequencer.all || (string)scenario.Attribute("Sequencer") == sequencer.ToString());
        }

        private static bool IsSameFolder(string folder, string otherFolder)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Full paths with trailing separators trimmed and case ignored, so "C:\NI\TestStand
            // 2020\" matches "c:\ni\teststand 2020".
            return string.Equals(Path.GetFullPath(folder).TrimEnd(separators),
                                 Path.GetFullPath(otherFolder).TrimEnd(separators),
                                 StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A new list of the catalog scenarios of these standards, platform and sequencer; a
        /// scenario keeps its tick from CurrentScenarioProjects. Then hands the TestStand
        /// versions on to the page.
        /// </summary>
        public List<ScenarioCheckListItem> Update_StandardScenarioProjects(List<string> standards, Platform platform, Sequencer sequencer)
        {
            // Ticks are remembered by name, so a scenario kept across the rebuild stays ticked and
            // one dropped loses its tick.
            var ticked = CurrentScenarioProjects.Where(sc => sc.IsSelected).Select(sc => sc.Name).ToList();
            // Each scenario needs a Standard attribute equal to one of the names; an empty
            // standards list yields an empty result.
            var scenarios = scenarioCatalog.Where(sc => IsOf(sc, platform, sequencer) && standards.Contains((string)sc.Attribute("Standard")))
                                           .Select(sc => (string)sc.Attribute("Name"))
                                           .Select(name => new ScenarioCheckListItem { Name = name, IsSelected = ticked.Contains(name) })
                                           .ToList();
            // The returned list is not announced; the events only ask the listener to re-read the
            // two TestStand properties.
            ScenPropChangedEvent?.Invoke(this, new ScenPropEventArgs { PropertyName = "TestStandVers" });
            ScenPropChangedEvent?.Invoke(this, new ScenPropEventArgs { PropertyName = "TsVersionDescription" });
            return scenarios;
        }

        /// <summary>
        /// A new list of the same items. true ticks every item; false clears them only when every
        /// item is ticked, so clearing Select all after one item was cleared keeps the others.
        /// </summary>
        public List<ScenarioCheckListItem> CheckAllScenarios(bool allChecked, List<ScenarioCheckListItem> scenarios)
        {
            // For items A ticked and B cleared, false changes nothing, while true ticks both; with
            // both ticked, false clears both.
            if (allChecked || scenarios.All(sc => sc.IsSelected))
            {
                foreach (ScenarioCheckListItem sc in scenarios)
                {
                    sc.IsSelected = allChecked;
                }
            }
            return new List<ScenarioCheckListItem>(scenarios);
        }

        public Sequencer GetTestStandSequencerFromString(string tsVersion)
        {
            // A null or empty version means no TestStand; any other text, even an unknown one,
            // gives teststand, and all is never returned.
            return string.IsNullOrEmpty(tsVersion) ? Sequencer.none : Sequencer.teststand;
        }

        /// <summary>
        /// Runs ProjectCreationWizard.vi (beside the program) in the given LabVIEW with the
        /// selections and waits for it. Throws when LabVIEW cannot start or fails.
        /// </summary>
        public void LabviewProjectCreation(string exePath, List<string> standards, Sequencer sequencer)
        {
            var wizardVi = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectCreationWizard.vi");
            var scenarios = CurrentScenarioProjects.Where(sc => sc.IsSelected).Select(sc => sc.Name);
            // These seven values arrive after "--" in this order; a null TsVersion, as in the
            // no-TestStand item, becomes an empty string.
            var arguments = new[]
            {
                ScenarioTargetPath,
                LabviewProjectName,
                sequencer.ToString(),
                SelectedTestStandSupport.TsVersion,
                AddSearchDirs.ToString(),
                string.Join(";", standards),
                string.Join(";", scenarios)
            };
            // Each value is wrapped in double quotes so paths with spaces stay one argument, e.g.
            // "...\ProjectCreationWizard.vi" -- "...\Project1" "Project1" "none" "" "False"
            // "SpecAn;None" "SpecAn Measurement".
            var startInfo = new ProcessStartInfo(exePath, "\"" + wizardVi + "\" -- \"" + string.Join("\" \"", arguments) + "\"")
            {
                UseShellExecute = false
            };
            // Process.Start throws when the executable cannot be started, and WaitForExit blocks
            // the calling thread until LabVIEW closes.
            using (Process labview = Process.Start(startInfo))
            {
                labview.WaitForExit();
                if (labview.ExitCode != 0)
                {
                    throw new Exception("LabVIEW exited with code " + labview.ExitCode);
                }
            }
        }
    }
}
