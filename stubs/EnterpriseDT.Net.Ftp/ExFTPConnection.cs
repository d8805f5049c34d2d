// Stand-in for EnterpriseDT.Net.Ftp.ExFTPConnection, a commercial FTP library that needs a licence
// and cannot be had here. It holds only the members UsageUploader uses. It can validate no licence
// key, so Connect() always refuses, and a connection is never made.
using System;
using System.ComponentModel;

namespace EnterpriseDT.Net.Ftp
{
    public enum FTPTransferType
    {
        ASCII,
        BINARY
    }

    public class ExFTPConnection : IDisposable
    {
        public string LicenseOwner { get; set; }
        public string LicenseKey { get; set; }
        public bool AutoLogin { get; set; }
        public string ServerAddress { get; set; }
        public int Timeout { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public FTPTransferType TransferType { get; set; }

        public void Connect()
        {
            throw new LicenseException(typeof(ExFTPConnection), this,
                "The licence key for owner '" + LicenseOwner + "' is not valid.");
        }

        public void ChangeWorkingDirectory(string directory)
        {
            throw new InvalidOperationException("Not connected.");
        }

        public void UploadMultiple(string localDirectory, string wildcard)
        {
            throw new InvalidOperationException("Not connected.");
        }

        public void Dispose()
        {
        }
    }
}
