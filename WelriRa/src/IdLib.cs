using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace WelriRa
{
    /// <summary>
    /// This machine's hardware print, read once from what the machine exposes.
    /// </summary>
    public static class IdLib
    {
        /// <summary>
        /// CPU, BIOS, HDD, MOBO, VGA and MAC, in SystemLib's column order. One the machine does
        /// not expose is an empty string.
        /// </summary>
        public static readonly string[] SystemID = new string[]
        {
            ReadKey("/proc/cpuinfo", "model name"),
            ReadFile("/sys/class/dmi/id/bios_version"),
            ReadFirst("/sys/block", "serial"),
            ReadFile("/sys/class/dmi/id/board_serial"),
            ReadFirst("/sys/class/drm", "device/device"),
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(NI => NI.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .OrderByDescending(NI => NI.OperationalStatus == OperationalStatus.Up)
                .Select(NI => NI.GetPhysicalAddress().ToString())
                .FirstOrDefault(MAC => MAC.Trim('0') != "") ?? ""
        };

        static string ReadFile(string Path)
        {
            try
            {
                return File.ReadAllText(Path).Trim();
            }
            catch (IOException)
            {
                return "";
            }
            catch (UnauthorizedAccessException)
            {
                return "";
            }
        }

        static string ReadKey(string Path, string Key)
        {
            return ReadFile(Path).Split('\n')
                .Where(Line => Line.StartsWith(Key))
                .Select(Line => Line.Substring(Line.IndexOf(':') + 1).Trim())
                .FirstOrDefault() ?? "";
        }

        /// <summary>
        /// The first non-empty File in the sub folders of Folder, sorted by name.
        /// </summary>
        static string ReadFirst(string Folder, string File)
        {
            return !Directory.Exists(Folder) ? "" : Directory.GetDirectories(Folder)
                .OrderBy(Sub => Sub)
                .Select(Sub => ReadFile(Sub + "/" + File))
                .FirstOrDefault(Value => Value != "") ?? "";
        }
    }
}
