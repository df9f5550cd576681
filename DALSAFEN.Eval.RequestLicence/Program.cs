/*
 * Builds a licence request from details of this machine and user, after the user confirms. The
 * user then chooses to send it by email or to save it as a text file on the desktop. The request
 * type depends on a hidden marker file that GetLicenceRequestType creates on the first run. The
 * first run reports EVAL and later runs report STANDARD. Any SystemException thrown during the
 * request is shown to the user as an error message.
 */
namespace DALSAFEN.Eval.RequestLicence;

using System;
using System.Diagnostics;
using System.IO;
using Common;

internal class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        var app = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
        // Declining returns before any data is gathered or the marker file is created.
        if (!Helper.ShowQuestion("You should only request a licence after the first evaluation. Do you want to request a licence now?", true))
        {
            return;
        }

        try
        {
            var psi = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                FileName = "nvidia-smi",
                Arguments = "-L",
            };

            // If nvidia-smi cannot be started, Process.Start throws Win32Exception, which is a
            // SystemException. The request then goes on without its output.
            string output = null;
            try
            {
                using var process = Process.Start(psi);
                // ReadToEnd blocks until nvidia-smi closes its output. If Start returns null,
                // output stays null and adds nothing when it is concatenated below.
                output = process?.StandardOutput.ReadToEnd();
            }
            catch (SystemException)
            {
            }
            // The host IDs are joined with commas, so the IDs A and B give "A,B".
            var ids = string.Join(",", Helper.GetHostIDs(true));

            // Building this text calls GetLicenceRequestType, which has a side effect. On the
            // first run it creates the marker file, so every later run reports STANDARD.
            var text = "Name:    " + Helper.GetUserDisplayName() + Environment.NewLine +
                       "SysUser: " + Environment.UserName + Environment.NewLine +
                       "Domain:  " + Environment.UserDomainName + Environment.NewLine +
                       "Drivesn: " + Helper.GetDriveSerialNumber() + Environment.NewLine +
                       "Computer:" + Environment.MachineName + Environment.NewLine +
                       "Type:    " + GetLicenceRequestType() + Environment.NewLine +
                       "Version: " + Helper.GetAssemblyVersion() + Environment.NewLine +
                       "OS:      " + $"Microsoft {Environment.OSVersion}" + Environment.NewLine;

            if (Helper.ShowQuestion(
                    "Do you want to directly send the email? Please remove any confidential information before sending.",
                    true))
            {
                if (Helper.SendAnEMail(
                        "DALSAFEN-NXG Eval",
                        "Licensing info for name: " + Helper.GetUserDisplayName(),
                        text + Environment.NewLine + ids + Environment.NewLine + output))
                {
                    Helper.ShowInformation("An email has been sent to DALSAFEN");
                }
                else
                {
                    Helper.ShowError("An error occured on sending the email!");
                }
            }
            else
            {
                // write the licensing infos to a text file and show it
                var info = "Licensing info for name: " + Helper.GetUserDisplayName() +
                           Environment.NewLine + Environment.NewLine + text + Environment.NewLine + ids + Environment.NewLine + output;
                // The file name is fixed, so each run overwrites the previous request.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "DALSAFEN-NXG-LicenseRequest.txt");
                File.WriteAllText(path, info);
                Helper.ShowInformation("made copy to your desktop", path);
            }
        }
        catch (SystemException ex)
        {
            // This also catches failures from the desktop file write and from GetFolderPath.
            Helper.ShowError(ex.Message);
        }

        app.ShutdownMode = System.Windows.ShutdownMode.OnLastWindowClose;
    }

    private static string GetLicenceRequestType()
    {
        try
        {
            // The marker's presence, not its content, decides the type. The file is created empty.
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Gardetec", "em3y3hcf5im4");
            // if the file exists, the licence has been requested before and it is the standard licence
            if (File.Exists(file))
            {
                return "STANDARD";
            }

            // if the file does not exist, this seems to be the first licence request, so it is the eval licence
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // File.Create returns an open stream. Closing it releases the handle before the
            // attributes are changed.
            File.Create(file).Close();
            // The OR keeps the existing attributes and adds Hidden.
            File.SetAttributes(file, File.GetAttributes(file) | FileAttributes.Hidden);
            return "EVAL";
        }
        catch (SystemException)
        {
            // Any file-system failure lands here.
            return "No File";
        }
    }
}
