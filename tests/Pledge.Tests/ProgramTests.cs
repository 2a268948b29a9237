/*
 * Runs the built program as a separate process under mono and inspects its windows with xdotool.
 * It also runs Main inside the test process to check that exiting saves the settings. CopyProgram
 * puts a renamed copy of the build, with a settings file pointing at the test database, into a
 * temporary folder for each start. Xdotool waits for windows by exact title and clicks at
 * window-relative positions. Each test kills its processes or restores the shipped settings file
 * in a finally block so that later tests start clean.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace Pledge.Tests
{
    /// <summary>The program started as a user starts it, and its settings file.</summary>
    public class ProgramTests : DbTest
    {
        /// <summary>
        /// Runs xdotool under a 30 second timeout, so a --sync search for a window that never
        /// appears fails the test instead of hanging it, and returns the trimmed output.
        /// </summary>
        private static string Xdotool(string args)
        {
            Process process = Process.Start(new ProcessStartInfo("timeout", "30 xdotool " + args)
                { UseShellExecute = false, RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.Trim();
        }

        /// <summary>
        /// Starts the copied program with the given folder as its working directory; the help
        /// viewer is passed through MONO_HELP_VIEWER.
        /// </summary>
        private static Process Start(string dir, string helpViewer = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "Pledges.exe") { WorkingDirectory = dir, UseShellExecute = false };
            info.EnvironmentVariables["MONO_HELP_VIEWER"] = helpViewer;
            return Process.Start(info);
        }

        /// <summary>A copy of the built program, with settings pointing at the test database.</summary>
        private static string CopyProgram()
        {
            // Path from the test output folder back to the built program's output folder.
            string build = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../Pledge/bin/Debug/net48");
            string dir = Path.Combine(Path.GetTempPath(), "pledge-start");
            Directory.CreateDirectory(dir);
            // The copy runs as Pledges.exe: this test process has PledgeForm.exe loaded itself, and
            // a module of that name would count as a running copy.
            foreach (string file in Directory.GetFiles(build))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file).Replace("PledgeForm.exe", "Pledges.exe")), true);
            // Settings beside the copy name only the test database connection.
            File.WriteAllText(Path.Combine(dir, "PledgeForm.xml"),
                "<settings><DBConnect>" + Connect + "</DBConnect></settings>");
            return dir;
        }

        [Test]
        public void StartOpensTheWindowsAndASecondCopyIsRefused()
        {
            string dir = CopyProgram();
            Process first = Start(dir);
            Process second = null;
            try
            {
                // The main window, the donations list and the currency display all open on start.
                Assert.That(Xdotool("search --sync --name ^Pledges$"), Is.Not.Empty);
                Assert.That(Xdotool("search --sync --name ^Donations$"), Is.Not.Empty);
                Assert.That(Xdotool("search --sync --name ^Currency$"), Is.Not.Empty);

                second = Start(dir);
                // A second start in the same folder shows a warning and still leaves a single main
                // window.
                Assert.That(Xdotool("search --sync --name ^Warning$"), Is.Not.Empty);
                Assert.That(Xdotool("search --name ^Pledges$").Split('\n').Length, Is.EqualTo(1));
            }
            finally
            {
                first.Kill();
                if (second != null)
                    second.Kill();
            }
        }

        [Test]
        public void HelpHandsTheHelpFileBesideTheProgramToTheViewer()
        {
            string dir = CopyProgram();
            string viewer = Path.Combine(dir, "viewer"), seen = Path.Combine(dir, "viewer.txt");
            File.Delete(seen);
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > \"" + seen + "\"\n");
            Process.Start("chmod", "+x \"" + viewer + "\"").WaitForExit();
            Process program = Start(dir, viewer);
            try
            {
                string window = Xdotool("search --sync --name ^Pledges$");
                // The two clicks open help from the menu at fixed positions in the window, so a
                // menu layout change moves them.
                Xdotool("mousemove --window " + window + " 170 8 click 1");
                Xdotool("mousemove --window " + window + " 191 46 click 1");
                // Polls up to 100 times at 100 ms, about ten seconds, for the viewer to run.
                for (int i = 0; i < 100 && !File.Exists(seen); i++)
                    System.Threading.Thread.Sleep(100);
                string file = File.ReadAllText(seen).Trim();
                Assert.That(Path.GetFullPath(file), Is.EqualTo(Path.GetFullPath(Path.Combine(dir, "PledgeForm.chm"))));
                // The file's opening bytes show it is the compiled help file itself and not just a
                // path.
                Assert.That(File.ReadAllText(file), Does.StartWith("ITSF"));
            }
            finally
            {
                program.Kill();
            }
        }

        [Test]
        public void ExitWritesTheSettingsFile()
        {
            string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "PledgeForm.xml");
            string shipped = File.ReadAllText(file);
            ConfigFile.Year = "2031";
            try
            {
                // A Windows Forms timer ticks on the UI thread once Main's message loop runs,
                // finds the main window and exits through its menu handler; without it Main would
                // never return.
                Timer exit = new Timer();
                exit.Interval = 200;
                exit.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form is PledgeForm)
                        {
                            exit.Stop();
                            Click(form, "exitMenItm_Click");
                            return;
                        }
                };
                exit.Start();
                // Main runs on this thread and blocks until the exit handler ends the program.
                typeof(PledgeForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                // The year set before start must survive the save on exit and a fresh read of the
                // file.
                ReadSettingsAgain();
                Assert.That(ConfigFile.Year, Is.EqualTo("2031"));
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }
    }
}
