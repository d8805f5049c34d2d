/*
 * Turns command-line arguments into upload settings. The first argument names the log directory
 * unless it starts with a dash. Later arguments can turn on silent mode, add keep patterns, or let
 * files without the archive attribute be included. OptionsValid ends true only when args is
 * non-null and non-empty and the directory is named and exists.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zalsalor.SharedComponents.Utilities.Logging
{
    public class Options
    {
        public string SourceDirectory { get; private set; }
        public IList<string> Exclusions { get; private set; }
        public bool SilentMode { get; private set; }
        public bool OptionsValid { get; private set; }
        public bool IncludeNonArchived { get; private set; }

        public Options(IList<string> args)
        {
            // Created before the null check, so Exclusions is never null, even when args is null
            // or empty.
            Exclusions = new List<string>(); 

            if (args != null)
            {
                // OptionsValid defaults to false, is set true here only for a non-empty list, and
                // may be cleared by the directory checks below.
                OptionsValid = args.Count > 0;

                if (OptionsValid)
                {
                    // Check the specified usage logs directory.
                    if (!args[0].StartsWith("-", StringComparison.OrdinalIgnoreCase))
                    {
                        // A leading dash means no directory was given, so SourceDirectory stays
                        // null and the checks below mark the options invalid.
                        SourceDirectory = args[0];
                    }

                    // Index 0 is kept for the directory, so a flag placed first is never applied.
                    // Each later argument is tested against all three flags on its own, and
                    // unknown ones are ignored.
                    for (int i = 1; i < args.Count; i++)
                    {
                        string option = args[i];
                        if (string.Equals(option, "-silent", StringComparison.OrdinalIgnoreCase))
                        {
                            SilentMode = true;
                        }

                        // "-keep=" alone has length 6 and is skipped. "-keep=a.log" stores
                        // "a.log" as typed, so it finds the file on a case-sensitive file system.
                        if (option.StartsWith("-keep=", StringComparison.OrdinalIgnoreCase) && 
                            option.Length > 6)
                        {
                            Exclusions.Add(option.Substring(6));
                        }

                        if (string.Equals(option, "-ignoreAttribute", StringComparison.OrdinalIgnoreCase))
                        {
                            IncludeNonArchived = true;
                        }
                    }

                    if (string.IsNullOrEmpty(SourceDirectory))
                    {
                        OptionsValid = false;
                    }

                    // Directory.Exists returns false for null, so a missing directory name also
                    // fails here.
                    if (!Directory.Exists(SourceDirectory))
                    {
                        OptionsValid = false;
                    }
                }
            }
        }
    }
}
