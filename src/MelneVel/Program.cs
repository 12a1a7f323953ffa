/*
 * Runs a configured installer and turns its exit code into one of three return codes. Main reads
 * every setting from the app configuration first. It then runs an optional pre-launch program and
 * deletes any existing copy of the installer file. Next it picks silent or normal arguments and
 * pulls an install log path out of them. After the installer exits, a matching success code can
 * start an optional follow-up program. Every failure in Main ends in its catch block, which
 * returns 259.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Configuration;

namespace MelneVel
{
    class Program
    {

        static String AppName;
        static String silentArgs;
        static String normalArgs;
        static Int32 cancelCode;
        static Int32 successCode;
        static String launchApp;
        static String launchAppArgs;
        static String preLaunchApp;
        static String preLaunchAppArgs;

        [STAThread()]
        static Int32 Main(string[] Args)
        {

            try
            {

                // A missing key makes AppSettings return null, so ToString throws and the catch
                // returns 259; every key must therefore exist, even if empty.
                AppName = ConfigurationManager.AppSettings["appName"].ToString();
                silentArgs = ConfigurationManager.AppSettings["silentArgs"].ToString();
                normalArgs = ConfigurationManager.AppSettings["normalArgs"].ToString();
                cancelCode = Convert.ToInt32(ConfigurationManager.AppSettings["cancelCode"].ToString());
                successCode = Convert.ToInt32(ConfigurationManager.AppSettings["successCode"].ToString());
                launchAppArgs = ConfigurationManager.AppSettings["runOnSuccessAppArgs"].ToString();
                launchApp = ConfigurationManager.AppSettings["runOnSuccessApp"].ToString();
                preLaunchApp = ConfigurationManager.AppSettings["preLaunchApp"].ToString();
                preLaunchAppArgs = ConfigurationManager.AppSettings["preLaunchAppArgs"].ToString();

                Boolean silent = false;

                String Arguments;

                Arguments = "";
                if (Args.Length > 0)
                {

                    // Only the first argument is checked, case-insensitively, for /s or -s; any
                    // other arguments are ignored.
                    if ((Args[0].ToLower() == "/s") || (Args[0].ToLower() == "-s"))
                    {
                        silent = true;
                    }

                }

                // The pre-launch program is run and waited for before the installer starts.
                if (preLaunchApp != "")
                {
                    preLaunchApplication();
                }

                deleteExisting();

                if (silent)
                {

                    Arguments = silentArgs;

                }
                else
                {

                    // An empty or null normalArgs leaves Arguments as "", which then fails the
                    // split lookup below and ends in the catch.
                    if (normalArgs != null)
                    {

                        if (normalArgs.Length > 0)
                        {
                            Arguments = normalArgs;
                        }

                    }

                }

                String[] argsSplit;

                // Splitting on double quotes puts the text between the second and third quote at
                // index 2, which is taken as the log path. Fewer than two quotes throws an index
                // error that leads to 259.
                argsSplit = Arguments.Split('"');

                String installLog;

                installLog = argsSplit[2];

                String [] subSplit;

                subSplit = installLog.Split('\\');

                String folderPath;

                // Drops the text after the last backslash, leaving the folder with its trailing
                // backslash; for example, C:\logs\a.log gives C:\logs\.
                folderPath = installLog.Substring(0, installLog.Length - subSplit[subSplit.Length - 1].Length);

                // The log file is created empty when its folder exists; otherwise the chosen
                // arguments are replaced by a fixed literal.
                if (Directory.Exists(folderPath))
                {

                    if (!File.Exists(installLog))
                    {
                        StreamWriter SW = File.CreateText(installLog);
                        SW.Close();
                    }

                }
                else
                {
                    Arguments = "/s /v\"/qn\"";
                }

                ProcessStartInfo PSI = new ProcessStartInfo();
                Process P = new Process();
                P.StartInfo = PSI;
                PSI.FileName = AppName;
                // The installer is started by name relative to the executable's startup folder.
                PSI.WorkingDirectory = Application.StartupPath;
                PSI.Arguments = Arguments;
                PSI.CreateNoWindow = true;
                P.Start();
                P.WaitForExit();

                Int32 exitCode;

                exitCode = P.ExitCode;

                // The raw installer exit code is written to the console before it is mapped.
                Console.Write(exitCode.ToString());

                // A success code maps to 0, after the optional follow-up program has run. The
                // cancel code maps to 1602 and anything else to 259. If both settings hold the
                // same value, the success branch wins.
                if (exitCode.Equals(successCode))
                {
                    if (launchApp != "")
                    {
                        postLaunchApplication();
                    }
                    return 0;
                }
                else if (exitCode.Equals(cancelCode))
                {
                    return 1602;
                }
                else
                {
                    return 259;
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message + ex.Source + ex.StackTrace);
                return 259;
            }
 
        }

        /// <summary>
        /// Runs the pre-launch program from the startup folder and blocks until it exits; its
        /// exceptions reach Main's catch.
        /// </summary>
        private static void preLaunchApplication()
        {

            try
            {

                ProcessStartInfo PSI = new ProcessStartInfo();
                Process P = new Process();
                P.StartInfo = PSI;
                PSI.FileName = Application.StartupPath + "\\" + preLaunchApp;
                PSI.Arguments = preLaunchAppArgs;
                PSI.CreateNoWindow = true;
                P.Start();
                P.WaitForExit();

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Runs the follow-up program the same way, after a successful install, before Main returns
        /// 0.
        /// </summary>
        private static void postLaunchApplication()
        {

            try
            {

                ProcessStartInfo PSI = new ProcessStartInfo();
                Process P = new Process();
                P.StartInfo = PSI;
                PSI.FileName = Application.StartupPath + "\\" + launchApp;
                PSI.Arguments = launchAppArgs;
                PSI.CreateNoWindow = true;
                P.Start();
                P.WaitForExit();
            
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// The path is built by joining the current directory and AppName directly. Any error from
        /// the check or the delete is ignored.
        /// </summary>
        private static void deleteExisting()
        {

            try
            {

                if (File.Exists(Environment.CurrentDirectory + AppName))
                {
                    File.Delete(Environment.CurrentDirectory + AppName);
                }

            }
            catch
            {

            }
        
        }

    }
}
