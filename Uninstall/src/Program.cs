/*
 * Asks the user to confirm, then runs MsiExec to remove an installed package by its product code
 * and reports success or failure in a message box. Choosing Cancel ends the process without
 * running anything.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Uninstall
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Closing this box with its close button also returns Cancel, so only an explicit OK
            // starts the removal.
            DialogResult dr = MessageBox.Show("Are you sure you want to uninstall Vapulator?", "Uninstall Vapulator", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (dr == DialogResult.OK)
            {
                try
                {
                    Process uninstall = new Process();
                    // Shell execute is off so CreateNoWindow takes effect; /passive still shows
                    // MsiExec's progress bar but asks no questions.
                    uninstall.StartInfo.UseShellExecute = false;
                    uninstall.StartInfo.CreateNoWindow = true;
                    uninstall.StartInfo.FileName = "MsiExec.exe";
                    uninstall.StartInfo.Arguments = "/x{2FADA641-50FA-4ED6-8513-1734900F0581} /passive";
                    uninstall.Start();
                    // Blocks until MsiExec ends, because ExitCode can only be read after the
                    // process has exited.
                    uninstall.WaitForExit();
                    // 0 is success, and 3010 and 1641 are success with a restart needed or begun;
                    // any other code (1602 cancelled, 1605 not installed, ...) means nothing was removed.
                    if (uninstall.ExitCode != 0 && uninstall.ExitCode != 3010 && uninstall.ExitCode != 1641)
                    {
                        // Routes a bad exit code to the same failure message as an error starting
                        // MsiExec.
                        throw new Exception("MsiExec exited with code " + uninstall.ExitCode);
                    }
                    MessageBox.Show("Vapulator V2.0.2 Uninstalled successfully, Good bye!", "Successfully Uninstalled", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch
                {
                    MessageBox.Show("Unable to uninstall Vapulator v2.0.2.\n\nPlease try uninstalling via your control pannel.", "Failed to Uninstall", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                // Exits with code 0 even though the user cancelled.
                System.Environment.Exit(0);
            }
        }
    }
}
