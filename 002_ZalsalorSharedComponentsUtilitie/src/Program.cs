/*
 * Entry point that builds an uploader from the command-line arguments and runs the upload only
 * when they were valid. Any exception is caught, and the process then exits with no output.
 */
using System;
using System.Windows.Forms;

namespace Zalsalor.SharedComponents.Utilities.Logging
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                UsageUploader usageUploader = new UsageUploader(args);
                if (usageUploader.IsValid)
                {
                    usageUploader.DoUpload();
                }
            }
            catch (System.Exception)
            {}
        }
    }
}
