using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Xunit;

namespace Zalsalor.SharedComponents.Utilities.Logging.Tests
{
    // One class, so the tests run one after another: UsageUploader changes the current directory.
    public sealed class UsageUploaderTests : IDisposable
    {
        /// <summary>
        /// Taken before any test runs, so Dispose can bring the process back to it.
        /// </summary>
        private readonly string _startDirectory = Directory.GetCurrentDirectory();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public UsageUploaderTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The directory is restored first, so the next test starts from the same place and the
            // folder is no longer current when it is deleted.
            Directory.SetCurrentDirectory(_startDirectory);
            Directory.Delete(_folder, true);
        }

        private void AddFiles(params string[] names)
        {
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(_folder, name), name);
            }
        }

        private string[] FilesInFolder()
        {
            // An ordinal sort gives the expected arrays a fixed order whatever the culture.
            return Directory.GetFiles(_folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        // Runs the uploader as Program.Main does, and returns what it printed.
        private string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var usageUploader = new UsageUploader(args);
                if (usageUploader.IsValid)
                {
                    usageUploader.DoUpload();
                }
            }
            finally
            {
                // Restored in finally, so a throwing constructor or DoUpload does not leave later
                // output captured.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private string SingleZip()
        {
            // Single throws unless there is exactly one zip, so calling it also asserts that
            // count.
            return Directory.GetFiles(_folder, "*.zip").Single();
        }

        [Fact]
        public void ZipsNewLogsAndDumpsAndDeletesThem()
        {
            AddFiles("a.deblog", "b.dmp", "notes.txt");

            // .deblog and .dmp files are zipped and deleted, while notes.txt is left alone.
            // -ignoreAttribute takes files whether or not their archive attribute is set.
            Run(_folder, "-silent", "-ignoreAttribute");

            using (ZipFile zip = ZipFile.Read(SingleZip()))
            {
                Assert.Equal(new[] { "a.deblog", "b.dmp" }, zip.EntryFileNames.OrderBy(n => n).ToArray());
            }
            // The logs are gone, but the zip remains because its upload failed.
            Assert.Equal(new[] { Path.GetFileName(SingleZip()), "notes.txt" }, FilesInFolder());
        }

        [Fact]
        public void KeepLeavesNamedAndMatchingFilesOutOfTheZip()
        {
            AddFiles("a.deblog", "Keep.deblog", "c.dmp");

            // -keep takes either a file name or a wildcard, and may be given more than once.
            Run(_folder, "-silent", "-ignoreAttribute", "-keep=Keep.deblog", "-keep=*.dmp");

            using (ZipFile zip = ZipFile.Read(SingleZip()))
            {
                Assert.Equal(new[] { "a.deblog" }, zip.EntryFileNames.ToArray());
            }
            Assert.True(File.Exists(Path.Combine(_folder, "Keep.deblog")));
            Assert.True(File.Exists(Path.Combine(_folder, "c.dmp")));
        }

        [Fact]
        public void FailedUploadPrintsTheMessageAndKeepsTheZip()
        {
            AddFiles("a.deblog");

            string output = Run(_folder, "-silent", "-ignoreAttribute");

            Assert.Contains("could not be uploaded", output);
            Assert.Contains(_folder, output);
            // The failure text names the folder holding the zip and the address to send it to.
            Assert.Contains("usage-logging@uploads.example", output);
            SingleZip();
        }

        [Fact]
        public void NothingToZipEndsQuietly()
        {
            AddFiles("notes.txt");

            Assert.Equal("", Run(_folder, "-silent", "-ignoreAttribute"));
            Assert.Equal(new[] { "notes.txt" }, FilesInFolder());
        }

        [Fact]
        public void WithoutIgnoreAttributeLogsThatAreNotArchivedStay()
        {
            AddFiles("a.deblog");
            // Clearing the archive attribute makes the log one that is only taken with
            // -ignoreAttribute.
            File.SetAttributes(Path.Combine(_folder, "a.deblog"), FileAttributes.Normal);

            Assert.Equal("", Run(_folder, "-silent"));
            Assert.Equal(new[] { "a.deblog" }, FilesInFolder());
        }

        [Fact]
        public void InvalidOptionsDoNothing()
        {
            AddFiles("a.deblog");

            // A missing folder, a switch in the folder's place, or no arguments at all each make
            // the options invalid. None of these changes the directory or any file.
            Assert.False(new UsageUploader(new[] { Path.Combine(_folder, "missing"), "-silent" }).IsValid);
            Assert.False(new UsageUploader(new[] { "-silent", _folder }).IsValid);
            Assert.False(new UsageUploader(new string[0]).IsValid);
            Assert.Equal(_startDirectory, Directory.GetCurrentDirectory());
            Assert.Equal(new[] { "a.deblog" }, FilesInFolder());
        }

        [Fact]
        public void OptionsAreReadFromTheSecondArgumentOn()
        {
            // Switches match regardless of case. "-keep=" with no value adds no exclusion.
            var options = new Options(new[] { _folder, "-SILENT", "-keep=", "-IgnoreAttribute" });

            Assert.True(options.OptionsValid);
            Assert.True(options.SilentMode);
            Assert.True(options.IncludeNonArchived);
            Assert.Empty(options.Exclusions);

            // The first argument is always taken as the folder, so a switch there is not read as a
            // switch, and the options are invalid.
            var switchFirst = new Options(new[] { "-silent", "-ignoreAttribute" });
            Assert.False(switchFirst.SilentMode);
            Assert.False(switchFirst.OptionsValid);
        }
    }
}
