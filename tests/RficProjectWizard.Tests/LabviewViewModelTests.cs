/*
 * Drives labviewViewModel the way the page does: each test sets %ProgramW6432% and %TestStand%,
 * builds a fresh view model, then changes its properties or calls CallPcw and checks what it and
 * its ScenarioManager expose. A new empty temp folder as Program Files gives a machine with
 * neither LabVIEW nor TestStand.
 */
using System;
using System.IO;
using System.Linq;
using PlatformHandlers;
using RficProjectWizard.ViewModels;
using Xunit;

namespace RficProjectWizard.Tests
{
    /// <summary>
    /// The jobs of the LabVIEW page, through labviewViewModel with %ProgramW6432% and %TestStand%
    /// pointed at the stand-ins in stubs/.
    /// </summary>
    public class LabviewViewModelTests
    {
        private static readonly string StubProgramFiles = FindStubProgramFiles();

        /// <summary>
        /// Walks up from the test output folder until one holds a stubs folder, so the tests find
        /// it however deep the output sits.
        /// </summary>
        private static string FindStubProgramFiles()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", "ProgramFiles");
        }

        private static labviewViewModel CreatePage(string programFiles)
        {
            // These variables are process-wide and read in constructors, so each test sets both
            // before building its page.
            Environment.SetEnvironmentVariable("ProgramW6432", programFiles);
            Environment.SetEnvironmentVariable("TestStand", Path.Combine(programFiles, "National Instruments", "TestStand 2020"));
            return new labviewViewModel();
        }

        private static string NewTempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void OpenPage_ListsLabviewVersionsSpecAnScenariosAndTestStandVersions()
        {
            var page = CreatePage(StubProgramFiles);

            Assert.Equal(new[] { "LabVIEW 2021" }, page.LabviewVers);
            Assert.True(page.IsLabviewAvailable);
            Assert.Contains("LabVIEW 2021", page.VersionDescription);
            Assert.StartsWith("Press button", page.RunWizardDescription);
            // The view model appends the project name, Project1 by default, to the Documents
            // folder that ScenarioManager starts from.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\Project1", page.ScenarioTargetPath);
            Assert.Contains(page.CurrentScenarioProjects, sc => sc.Name == "SpecAn Measurement");
            // With no TestStand chosen the list holds no TestStand scenarios.
            Assert.DoesNotContain(page.CurrentScenarioProjects, sc => sc.Name.Contains("TestStand"));
            // The leading null is the no-TestStand item; the others follow in folder-name order.
            Assert.Equal(new[] { null, "TestStand 2019", "TestStand 2020" }, page.TestStandVers.Select(ts => ts.TsVersion));
            Assert.Contains("TestStand 2020", page.TsVersionDescription);
        }

        [Fact]
        public void OpenPage_WithNoLabview_SaysSoAndCannotCreate()
        {
            // A new empty folder has no National Instruments folder, so no LabVIEW is found.
            var page = CreatePage(NewTempFolder());

            Assert.False(page.IsLabviewAvailable);
            Assert.Empty(page.LabviewVers);
            Assert.StartsWith("Not able to run", page.RunWizardDescription);
            var ex = Assert.Throws<Exception>(() => page.CallPcw(0));
            Assert.StartsWith("Unable to call into LabVIEW", ex.Message);
        }

        [Fact]
        public void NameProject_PathFollowsFromNameWithParentheses_StopsOnceEditedByHand()
        {
            var page = CreatePage(StubProgramFiles);
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // Naming twice, the first time with parentheses, still lets the path follow the latest
            // name.
            page.LabviewProjectName = "Project (2)";
            page.LabviewProjectName = "Final";
            Assert.Equal(documents + @"\Final", page.ScenarioTargetPath);

            // Once the path is typed by hand, later names leave it alone.
            page.ScenarioTargetPath = @"C:\Work\Other";
            page.LabviewProjectName = "Later";
            Assert.Equal(@"C:\Work\Other", page.ScenarioTargetPath);
        }

        [Fact]
        public void ChooseTargetFolder_ScenManagerHoldsSamePath()
        {
            var page = CreatePage(StubProgramFiles);

            page.ScenarioTargetPath = @"C:\Work\Other";

            Assert.Equal(@"C:\Work\Other", page.ScenManager.ScenarioTargetPath);
        }

        [Fact]
        public void ChooseRfStandards_RebuildsListKeepingTicks()
        {
            var page = CreatePage(StubProgramFiles);
            page.CurrentScenarioProjects.Single(sc => sc.Name == "SpecAn Measurement").IsSelected = true;

            page.EnabledRfStandards.LTE = true;

            // Adding LTE rebuilds the list; SpecAn keeps its tick by name and the new LTE item
            // starts cleared, so Select all reads false.
            Assert.True(page.CurrentScenarioProjects.Single(sc => sc.Name == "SpecAn Measurement").IsSelected);
            Assert.False(page.CurrentScenarioProjects.Single(sc => sc.Name == "LTE Measurement").IsSelected);
            Assert.False(page.AllItemsChecked);

            foreach (ScenarioCheckListItem sc in page.CurrentScenarioProjects)
            {
                sc.IsSelected = true;
            }
            // With every item ticked, dropping LTE leaves only ticked items, so Select all reads
            // true.
            page.EnabledRfStandards.LTE = false;

            Assert.DoesNotContain(page.CurrentScenarioProjects, sc => sc.Name == "LTE Measurement");
            Assert.True(page.AllItemsChecked);
        }

        [Fact]
        public void SelectAll_TicksOrClearsEveryItem_ClearingOneKeepsTheOthers()
        {
            var page = CreatePage(StubProgramFiles);

            page.AllItemsChecked = true;
            Assert.All(page.CurrentScenarioProjects, sc => Assert.True(sc.IsSelected));

            // Clearing Select all after clearing one item keeps the other ticks, as
            // CheckAllScenarios only clears when every item is ticked.
            page.CurrentScenarioProjects[0].IsSelected = false;
            page.AllItemsChecked = false;
            Assert.All(page.CurrentScenarioProjects.Skip(1), sc => Assert.True(sc.IsSelected));

            page.CurrentScenarioProjects[0].IsSelected = true;
            // With all ticked again, a true then false clears every item.
            page.AllItemsChecked = true;
            page.AllItemsChecked = false;
            Assert.All(page.CurrentScenarioProjects, sc => Assert.False(sc.IsSelected));
        }

        [Fact]
        public void ChooseTestStand_ListsTestStandScenarios_ActiveVersionEnablesSearchDirs()
        {
            var page = CreatePage(StubProgramFiles);

            // Choosing a TestStand version switches the list to TestStand scenarios; the active
            // one, TestStand 2020 as %TestStand% says, enables and sets AddSearchDirs.
            page.SelectedTestStandSupport = page.TestStandVers.Single(ts => ts.TsVersion == "TestStand 2020");
            Assert.All(page.CurrentScenarioProjects, sc => Assert.Contains("TestStand", sc.Name));
            Assert.True(page.SearchDirsEnabled);
            Assert.True(page.AddSearchDirs);

            // A version that is not active disables and clears it.
            page.SelectedTestStandSupport = page.TestStandVers.Single(ts => ts.TsVersion == "TestStand 2019");
            Assert.False(page.SearchDirsEnabled);
            Assert.False(page.AddSearchDirs);

            // The first item is the no-TestStand choice and brings back the plain scenarios.
            page.SelectedTestStandSupport = page.TestStandVers[0];
            Assert.DoesNotContain(page.CurrentScenarioProjects, sc => sc.Name.Contains("TestStand"));
        }

        [Fact]
        public void CreateProject_StartsLabviewWithTheSelections()
        {
            var page = CreatePage(StubProgramFiles);
            var target = Path.Combine(NewTempFolder(), "Project1");
            page.ScenarioTargetPath = target;
            page.CurrentScenarioProjects.Single(sc => sc.Name == "SpecAn Measurement").IsSelected = true;

            page.CallPcw(0);

            // The run leaves the received arguments in Project1.lvproj, one per line: the VI path,
            // "--", then the seven values in LabviewProjectCreation's order.
            var arguments = File.ReadAllLines(Path.Combine(target, "Project1.lvproj"));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectCreationWizard.vi"), arguments[0]);
            // Defaults seen here: sequencer none, an empty TestStand version from the null item,
            // AddSearchDirs False, standards SpecAn and None.
            Assert.Equal(new[] { "--", target, "Project1", "none", "", "False", "SpecAn;None", "SpecAn Measurement" },
                         arguments.Skip(1));
        }

        [Fact]
        public void CreateProject_FailedRun_CannotCallIntoLabview()
        {
            var page = CreatePage(StubProgramFiles);
            var file = Path.GetTempFileName();
            // A path beneath an ordinary file cannot become a folder, so creation fails and
            // CallPcw must report it as a LabVIEW call failure.
            page.ScenarioTargetPath = Path.Combine(file, "Project1");

            var ex = Assert.Throws<Exception>(() => page.CallPcw(0));
            Assert.StartsWith("Unable to call into LabVIEW", ex.Message);
        }
    }
}
