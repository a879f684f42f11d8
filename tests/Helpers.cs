using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the programs and the stand-ins as processes, and drives the programs' windows on the
    /// X display with xdotool, as a user would.
    /// </summary>
    public static class Helpers
    {
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Programs.slnx")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Process Start(string file, string args, string workDir, StringBuilder output = null)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args);
            info.UseShellExecute = false;
            info.WorkingDirectory = workDir;
            info.RedirectStandardOutput = info.RedirectStandardError = info.RedirectStandardInput = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["FONTCONFIG_FILE"] = Path.Combine(Root, "stubs", "fonts.conf");
            Process process = new Process { StartInfo = info };
            StringBuilder sink = output ?? new StringBuilder();
            process.OutputDataReceived += (s, e) => { lock (sink) sink.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (sink) sink.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// Starts a stand-in from stubs/ and waits until it listens on the port.
        /// </summary>
        public static Process StartStub(string script, string args, int port, StringBuilder output)
        {
            Process process = Start("python3", Path.Combine(Root, "stubs", script) + " --port " + port + " " + args, Root, output);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return process;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("stand-in did not start: " + output);
        }

        /// <summary>
        /// Copies a program's build to the folder, with its config's real service address
        /// pointed at a stand-in, and returns the copied exe.
        /// </summary>
        public static string CopyProgram(string program, string exe, string address, string standIn, string dir)
        {
            string bin = Path.Combine(dir, "bin");
            Directory.CreateDirectory(bin);
            foreach (string file in Directory.GetFiles(Path.Combine(Root, program, "src", "bin", "Debug")))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);
            }
            string config = Path.Combine(bin, exe + ".config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(address, standIn));
            return Path.Combine(bin, exe);
        }

        public static void Stop(Process process)
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public static string Xdotool(string args)
        {
            return Output("xdotool", args);
        }

        static string Output(string file, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return text.Trim();
            }
        }

        /// <summary>
        /// Waits for a window whose title is the name and returns its id.
        /// </summary>
        public static string Window(string name)
        {
            for (int i = 0; i < 300; i++)
            {
                foreach (string line in Output("xwininfo", "-root -children").Split('\n'))
                {
                    if (line.Contains(" \"" + name + "\": "))
                    {
                        Thread.Sleep(700);
                        return line.Trim().Split(' ')[0];
                    }
                }
                Thread.Sleep(100);
            }
            throw new Exception("no window " + name);
        }

        /// <summary>
        /// Forms that scale to their font grow by this much across under stubs/fonts.conf (IPA P
        /// Gothic has 7 px wide characters against the designers' 6); the height stays.
        /// </summary>
        public const double FontScale = 7.0 / 6;

        /// <summary>
        /// Clicks a point of the window, given in the form's designer coordinates.
        /// </summary>
        public static void Click(string window, double scale, int x, int y, int count = 1)
        {
            Xdotool(string.Format("mousemove --window {0} {1} {2} click --repeat {3} --delay 80 1", window, (int)(x * scale), y, count));
            Thread.Sleep(700);
        }

        static string[] Size(string window)
        {
            return Xdotool("getwindowgeometry " + window).Split('\n')[2].Trim().Split(' ')[1].Split('x');
        }

        public static void Type(string text)
        {
            Xdotool("type --delay 50 \"" + text + "\"");
            Thread.Sleep(300);
        }

        /// <summary>
        /// Presses OK on the message box with this title.
        /// </summary>
        public static void Answer(string title)
        {
            string window = Window(title);
            string[] size = Size(window);
            Xdotool(string.Format("mousemove --window {0} {1} {2} click 1", window, int.Parse(size[0]) / 2, int.Parse(size[1]) - 23));
            Thread.Sleep(500);
        }

        public static bool Exits(Process process)
        {
            return process.WaitForExit(30000);
        }
    }
}
