/*
 * Uninstalls each listed Windows Installer product by running MsiExec on it in turn, waiting for
 * each to finish before starting the next; if one cannot be started, it prints a message and moves
 * on.
 */
using System;
using System.Diagnostics;

namespace RemovePreviousVersions
{
    class Program
    {
        static void Main(string[] args)
        {

            /* Uninstall previous versions of Vapulator. */
            Console.WriteLine("Checking for and uninstalling any previous Vapulator versions.");
            string[] msiCodes = { "{91DE2AC0-F576-4BAC-B640-DD36567385ED}" };

            foreach (string msiCode in msiCodes)
            {
                try
                {
                    Process proc = new Process();
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.FileName = "MsiExec.exe";
                    // The /x switch uninstalls the product with this code, and /passive shows only
                    // a progress bar with no prompts.
                    proc.StartInfo.Arguments = "/x" + msiCode + " /passive";
                    proc.Start();
                    // Waiting keeps the uninstalls one at a time.
                    proc.WaitForExit();
                }
                catch
                {
                    // Only exceptions from starting or waiting land here; MsiExec's exit code is
                    // not read.
                    Console.Write("Unable to uninstall previous Vapulator version. Please uninstall from your Control Pannel.");
                }
            }
        }
    }
}
