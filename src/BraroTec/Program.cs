/*
 * Reads the firmware file named by the first argument, summarises its name, size and the port
 * named by the second, and runs FormUpdate with the summary, port and bytes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BraroTec
{
    static class Program
    {
        // Usage: Update.exe <firmware file> <port name>
        [STAThread]
        static void Main(string[] args)
        {
            byte[] bin = File.ReadAllBytes(args[0]);
            string info = "File: " + Path.GetFileName(args[0]) + "\r\n"
                + "Size: " + bin.Length + " bytes\r\n"
                + "Port: " + args[1] + "\r\n"
                + "Press START Upgrade.";
            Application.EnableVisualStyles();
            Application.Run(new FormUpdate(info, args[1], bin));
        }
    }
}
