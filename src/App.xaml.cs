/*
 * Wires the application's startup, exit and unhandled-exception events and shows MainPage as the
 * root visual on startup. When no debugger is attached, unhandled exceptions are marked handled
 * and their message and stack trace are rethrown as a JavaScript error in the hosting page. That
 * report is queued on the dispatcher, so it runs after the exception handler has returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightApplication1
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // Marking the exception handled keeps the application running; with a debugger
                // attached it is left unhandled.
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                                                              {
                                                                  ReportErrorToDOM(e);
                                                              });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message
                                  + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF pairs become a backslash followed by
                // n, so the text cannot end the JavaScript string literal built below or split it
                // across lines.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", "\\n");

                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application "
                                                            + errorMsg + "\");");
            }
            catch (System.Exception)
            {
            }
        }
    }
}
