/*
 * Looks once, in the constructor, for LabVIEW folders under National Instruments in one Program
 * Files location and publishes the result four ways: items pairing each folder name with its
 * LabVIEW.exe, the bare names, a found flag and a one-line description for the page. LabviewVers
 * is projected from LabviewVersions, so an index into one names the same version in the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PlatformHandlers
{
    /// <summary>
    /// An installed LabVIEW version: its folder name, e.g. "LabVIEW 2021", and its LabVIEW.exe.
    /// </summary>
    public class LabviewVersionItem
    {
        public string LvVersion { get; set; }
        public string exePath { get; set; }
    }

    /// <summary>
    /// Finds the LabVIEW versions of one bitness: "64bit" under %ProgramW6432%, "32bit" under
    /// %ProgramFiles(x86)%.
    /// </summary>
    public class LabviewVersionManager
    {
        public List<LabviewVersionItem> LabviewVersions { get; private set; }
        public List<string> LabviewVers { get; private set; }
        public bool IsLabviewAvailable { get; private set; }
        public string VersionDescription { get; private set; }

        public LabviewVersionManager(string bitness)
        {
            // Any bitness other than "64bit" reads %ProgramFiles(x86)%.
            var programFiles = Environment.GetEnvironmentVariable(bitness == "64bit" ? "ProgramW6432" : "ProgramFiles(x86)");
            // An unset variable gives an empty path, which Directory.Exists rejects, leaving the
            // list empty.
            var niFolder = string.IsNullOrEmpty(programFiles) ? "" : Path.Combine(programFiles, "National Instruments");
            LabviewVersions = new List<LabviewVersionItem>();
            if (Directory.Exists(niFolder))
            {
                foreach (string lvFolder in Directory.GetDirectories(niFolder, "LabVIEW *").OrderBy(f => f))
                {
                    var exePath = Path.Combine(lvFolder, "LabVIEW.exe");
                    // A folder without LabVIEW.exe is left out of every list and of the
                    // description.
                    if (File.Exists(exePath))
                    {
                        LabviewVersions.Add(new LabviewVersionItem { LvVersion = Path.GetFileName(lvFolder), exePath = exePath });
                    }
                }
            }
            LabviewVers = LabviewVersions.Select(lv => lv.LvVersion).ToList();
            IsLabviewAvailable = LabviewVers.Count > 0;
            if (IsLabviewAvailable)
            {
                // For example "64bit LabVIEW versions found: LabVIEW 2019, LabVIEW 2021".
                VersionDescription = bitness + " LabVIEW versions found: " + string.Join(", ", LabviewVers);
            }
            else
            {
                VersionDescription = "No " + bitness + " LabVIEW version found.";
            }
        }
    }
}
