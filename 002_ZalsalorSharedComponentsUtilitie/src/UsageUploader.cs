/*
 * Collects log and dump files from a directory, compresses them into a randomly named zip there
 * and deletes the originals. It then tries to send the zip files by FTP and, if that fails, opens
 * a mail draft. The constructor parses the options and makes the source directory current, and the
 * later relative paths (zip entries, the zip name, exclusion paths) depend on that. DoUpload
 * drives the sequence: CreateZipFile uses GetFilesToInclude, which drops the results of
 * GetFilesToExclude. TryFtpUpload and TryEmailUpload follow in turn, and ShowMessage reports the
 * outcome as a dialog or a console line.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;

namespace Zalsalor.SharedComponents.Utilities.Logging
{
    /// <summary>
    /// This class encapsulates the routines for uploading Usage logs.
    /// </summary>
    public sealed class UsageUploader
    {
        // Attempt FTP upload to following location
        private const string UploadEmail = "usage-logging@uploads.example";
        private const string FtpServer = "ftp.uploads.example";
        private const string FtpUsername = "ftpuser";
        private const string FtpPassword = "YOUR_FTP_PASSWORD";
        private const string FtpUploadFolder = "/pub/incoming/usageLogs";
        /// <summary>
        /// Set by CreateZipFile to a name relative to the current directory; it stays null until a
        /// zip is created.
        /// </summary>
        private string _zipFileName;
        
        /// <summary>
        /// Applied one at a time in GetFilesToInclude; a file that matches more than one pattern is
        /// kept once.
        /// </summary>
        private static readonly string[] InclusionFilters = new string[] { "*.deblog", "*.dmp" };
        private readonly Options _options;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="args">The command-line arguments without the application name.</param>
        public UsageUploader(string[] args)
        {
            // Parse command-line arguments.
            _options = new Options(args);
            // The current directory changes only for valid options. Program calls DoUpload only
            // when IsValid is true, so the relative paths used later resolve inside
            // SourceDirectory.
            if (_options.OptionsValid)
            {
                // Change to the specified directory.
                Directory.SetCurrentDirectory(_options.SourceDirectory);
            }
        }

        /// <summary>
        /// In silent mode the dialog becomes a console line, and the title is dropped.
        /// </summary>
        private void ShowMessage(string message, string title)
        {
            if (!_options.SilentMode)
            {
                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
            else
            {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object was constructed to a valid state.
        /// </summary>
        public bool IsValid
        {
            get { return _options.OptionsValid; }
        }

        /// <summary>
        /// Builds the uppercase full paths of files to skip. Each exclusion is first tried as a
        /// file path relative to the current directory. If no such file exists, it is used as a
        /// search pattern in SourceDirectory, so -keep=*.dmp skips every dump file. Invariant
        /// uppercasing matches the uppercased comparison in GetFilesToInclude.
        /// </summary>
        private List<string> GetFilesToExclude()
        {
            var ignoreFiles = new List<string>();

            foreach (string exclusion in _options.Exclusions)
            {
                if (!string.IsNullOrEmpty(exclusion))
                {
                    // Access, argument or I/O errors drop only the current exclusion, so one
                    // invalid pattern does not stop the rest.
                    try
                    {
                        if (File.Exists(exclusion))
                        {
                            ignoreFiles.Add(Path.GetFullPath(exclusion).ToUpperInvariant());
                        }
                        else
                        {
                            string[] ignoreNames = Directory.GetFiles(_options.SourceDirectory, exclusion);
                            foreach (string fileName in ignoreNames)
                            {
                                ignoreFiles.Add(Path.GetFullPath(fileName).ToUpperInvariant());
                            }
                        }
                    }
                    catch (UnauthorizedAccessException) {}
                    catch (ArgumentException) {}
                    catch (IOException) {}
                }
            }

            return ignoreFiles;
        }
        
        /// <summary>
        /// Returns the full paths of files in SourceDirectory that match InclusionFilters and are
        /// not excluded. A file must carry the archive attribute, or lack it while
        /// IncludeNonArchived is set. The list is empty when nothing qualifies.
        /// </summary>
        private IList<string> GetFilesToInclude()
        {
            List<string> ignoreFiles = GetFilesToExclude();
            
            // Using a dictionary to prevent duplicated for entries because of the multiple inclusion filters
            var includeFiles = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            
            foreach (string inclusionFilter in InclusionFilters)
            {
                var dir = new DirectoryInfo(_options.SourceDirectory);
                foreach (FileInfo file in dir.GetFiles(inclusionFilter))
                {
                    // A file without the archive bit and no -ignoreAttribute gives false for both
                    // isArchived and includeNonArchived, so it is skipped.
                    bool isArchived = (file.Attributes & FileAttributes.Archive) == FileAttributes.Archive;
                    bool isNonArchived = !isArchived;
                    bool includeNonArchived = _options.IncludeNonArchived && isNonArchived;

                    // Archive attribute will be set to off when logs are copied.
                    // Only interested in new log files.
                    if ((isArchived || includeNonArchived) && !ignoreFiles.Contains(file.FullName.ToUpperInvariant()))
                    {
                        // Keys are full paths as on disk, so the zip can open them again; the
                        // dictionary ignores case, so a file matched by both filters is added once.
                        includeFiles[file.FullName] = null;
                    }
                }
            }

            return new List<string>(includeFiles.Keys);
        }

        /// <summary>
        /// Returns true after the zip is saved and its source files deleted. Returns null when no
        /// files qualify, and then no zip is written. Returns false when any step throws, including
        /// a delete after the save, in which case the zip already exists.
        /// </summary>
        private bool? CreateZipFile()
        {
            try
            {
                using (var zip = new ZipFile())
                {                 
                    IList<string> includedFiles = GetFilesToInclude();
                    if (includedFiles != null && includedFiles.Count > 0)
                    {
                        // Create a random file name.
                        do { _zipFileName = Guid.NewGuid().ToString() + ".zip";}
                        while (File.Exists(_zipFileName));

                        // Add selected usage log files and dmp files to zip file.
                        foreach (string fileName in includedFiles)
                        {
                            // Entries are added by bare file name, which resolves against the
                            // current directory set in the constructor, so the zip holds a flat
                            // list.
                            zip.AddFile(Path.GetFileName(fileName));
                        }
                        
                        zip.Save(_zipFileName);

                        // Delete all zipped dmp and usage log files.
                        foreach (string fileName in includedFiles)
                        {
                            // Deletion runs only after Save returns, so the files are not removed
                            // if the archive could not be written.
                            File.Delete(fileName);
                        }

                        return true;
                    }

                    return null;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns a logged-in connection in binary mode inside the upload folder. If any setup
        /// step throws, the connection is disposed and null is returned.
        /// </summary>
        static ExFTPConnection GetFtpConnection()
        {
            var ftpConn = new ExFTPConnection();
            try
            {
                ftpConn.LicenseOwner = "YOUR_LICENSE_OWNER";
                ftpConn.LicenseKey = "YOUR_LICENSE_KEY";

                ftpConn.AutoLogin = true;
                ftpConn.ServerAddress = FtpServer;
                ftpConn.Timeout = 0;
                ftpConn.UserName = FtpUsername;
                ftpConn.Password = FtpPassword;
                ftpConn.Connect();
                ftpConn.TransferType = FTPTransferType.BINARY;
                ftpConn.ChangeWorkingDirectory(FtpUploadFolder);
            }
            catch (System.Exception)
            {
                ftpConn.Dispose();
                ftpConn = null;
            }

            return ftpConn;
        }

        /// <summary>
        /// Uploads every .zip in SourceDirectory, not only the one just made, so zips left by
        /// earlier failed runs are sent too; all of them are then deleted locally. Returns false
        /// when no connection was made or any step throws. The using block accepts a null
        /// connection and skips Dispose.
        /// </summary>
        private bool TryFtpUpload()
        {
            try
            {
                using (ExFTPConnection ftpConn = GetFtpConnection())
                {
                    if (ftpConn != null)
                    {
                        ftpConn.UploadMultiple(_options.SourceDirectory, "*.zip");
                        
                        // Delete all zip files
                        string[] fileNames = Directory.GetFiles(_options.SourceDirectory, "*.zip");
                        foreach (string fileName in fileNames)
                        {
                            File.Delete(fileName);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false at once in silent mode. Otherwise it opens a mailto link through the
        /// shell, so the default mail handler shows a draft. True means only that the handler was
        /// launched, not that anything was sent.
        /// </summary>
        private bool TryEmailUpload()
        {   
            if (!_options.SilentMode)
            {
                try
                {
                    // Write the email address.
                    var emailString = new StringBuilder();
                    emailString.AppendFormat("mailto:{0}", UploadEmail);
                    emailString.Append("?subject=Usage%20logs");
                    // EscapeDataString percent-encodes the body, including spaces and the
                    // directory path, so the URI stays well formed.
                    emailString.AppendFormat("&body={0}", Uri.EscapeDataString("Please attach all zip files in the directory " + _options.SourceDirectory + " to this email and press send."));
                
                    // Launch the editor.
                    using(Process process = new Process())
                    {
                        process.StartInfo.FileName = emailString.ToString();
                        process.StartInfo.UseShellExecute = true;
                        process.StartInfo.RedirectStandardOutput = false;
                        process.Start();
                    }
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Perform the upload.
        /// </summary>
        public bool DoUpload()
        {
            // zipSuccess is reused to hold each later step's result. The return is true when FTP
            // succeeded or the mail draft was launched, and false otherwise.
            bool? zipSuccess = CreateZipFile();

            if (!zipSuccess.HasValue)
            {
                // Nothing to zip counts as success and shows no message.
                return true;
            }

            if (zipSuccess.Value)
            {
                zipSuccess = TryFtpUpload();

                if (!zipSuccess.Value)
                {
                    // Mail is tried only after FTP fails, and the zips then remain in the
                    // directory.
                    zipSuccess = TryEmailUpload();

                    if (!zipSuccess.Value)
                    {
                        ShowMessage(String.Format( CultureInfo.InvariantCulture, Properties.Resources.Message_ErrorUploadingLogs, _options.SourceDirectory, UploadEmail),
                            Properties.Resources.Caption_UploadFailed);
                    }
                }
                else
                {
                    ShowMessage(Properties.Resources.Message_UpoadSuccessful,
                        Properties.Resources.Caption_UploadSuccessful);
                }
            }
            else
            {
                // Compression failed, so no upload is tried; the message is formatted with the
                // directory and the mail address.
                ShowMessage(String.Format( CultureInfo.InvariantCulture, Properties.Resources.Message_ErrorCompressingLogs, _options.SourceDirectory, UploadEmail),
                    Properties.Resources.Caption_UploadFailed);
            }

            return zipSuccess.Value;
        }
    }
}
