/*
 * Starts the application as a single running copy. A second launch opens no window: it hands its
 * first command-line argument to the copy already running through a registry value, then exits.
 * The first launch installs handlers for unhandled exceptions, then runs the main form, giving it
 * the first argument when there is one. Each handler, like the catch here, shows a bug report
 * dialog and then logs the error as fatal.
 */
using SpecialServices;
using System;
using System.Configuration;
using System.Windows.Forms;

using log4net;
using log4net.Config;
using System.Threading;
using SneakVault.UI;
using SneakVault.Util;
using SneakVault.Logger;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace SneakVault
{
    static class Program
    {
        private static MainUI mainUI;

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                //Log to info the program starting...

                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    // A missing Debug setting converts to false, so nothing is logged here by
                    // default.
                    Logger.Logger.Info("Entry point. Args Length=" + args.Length, MethodBase.GetCurrentMethod().DeclaringType);
                }

                //exit if the program is already running.
                if (SingleApplication.IsAlreadyRunning())
                {
                    // With no argument, a second launch does nothing and simply ends.
                    if (args.Length > 0)
                    {
                        SetTempMessage(args[0]);
                    }
                }
                else
                {
                    // Handlers are attached only in the first copy, and before any form exists.
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

                    Application.EnableVisualStyles();
                    // This must run before any window is created, or Windows Forms throws.
                    Application.SetCompatibleTextRenderingDefault(false);
                    if (args.Length == 0)
                    {
                        mainUI = new MainUI();
                    }
                    else
                    {
                        mainUI = new MainUI(args[0]);
                    }

                    Application.Run(mainUI);
                }

            }
            catch (Exception ex)
            {
                // The dialog is modal, so the fatal entry is logged only after the user closes it.
                UI.BugReport.BugReport b = new UI.BugReport.BugReport(ex);
                b.ShowDialog();

                Logger.Logger.Fatal("Fatal error in main", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            UI.BugReport.BugReport b = new UI.BugReport.BugReport(e.Exception);
            b.ShowDialog();

            Logger.Logger.Fatal("Thread exception in Main", e.Exception, MethodBase.GetCurrentMethod().DeclaringType);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A thrown object that is not an Exception is neither shown nor logged.
            if (e.ExceptionObject is Exception)
            {
                UI.BugReport.BugReport b = new UI.BugReport.BugReport((Exception)e.ExceptionObject);
                b.ShowDialog();

                Logger.Logger.Fatal("Unhandled Exception in main", (Exception)e.ExceptionObject, MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        static void SetTempMessage(string Msg)
        {
            try
            {
                // The argument is written and flushed before the running copy is notified, so the
                // value is already in place when the notification arrives. It goes under the user's
                // own key, which a user without administrator rights may write.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SneakVault");
                //set a temp value
                key.SetValue("Temp", Msg);
                key.Flush();
                key.Close();
                SharedRoutines.SendMessageToOtherInstance();

            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    // Without Debug, a failure here is silent and the argument never reaches the
                    // running copy.
                    Logger.Logger.Error("Failed to ", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
        }

    }
}
