/*
 * Starts the program in one of two modes. Main migrates saved settings once, stores the Windows
 * version and the matching UWP host name in CommonCls, and then either shows a single layout file
 * passed on the command line or, guarded by a named semaphore, runs the application. While it
 * runs, OnStartup creates the TaskBarComponent that the power, session and public methods forward
 * to, and OnExit detaches the system event handlers before disposing it.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace WindowPositionRestore
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        private TaskBarComponent taskComponent = null;

        [STAThread]
        public static void Main()
        {
            // Runs only while IsUpgrade is false; setting and saving it afterwards means Upgrade
            // happens once per settings store.
            if (WindowPositionRestore.Properties.Settings.Default.IsUpgrade == false)
            {
                WindowPositionRestore.Properties.Settings.Default.Upgrade();
                WindowPositionRestore.Properties.Settings.Default.IsUpgrade = true;
                WindowPositionRestore.Properties.Settings.Default.Save();
            }

            var managementClass = new ManagementClass("Win32_OperatingSystem");
            // Only the first WMI instance is examined, because both branches end in break. A
            // version starting with the 8.1 prefix takes the first branch and skips the DPI call
            // below. Any other version gets the other host name and, if BuildNumber parses as an
            // int, the DPI call.
            foreach (ManagementObject obj in managementClass.GetInstances())
            {
                CommonCls.CUR_WIN_VERSION = obj["Version"].ToString();
                if (CommonCls.CUR_WIN_VERSION.Substring(0, CommonCls.WIN_VERSION_81.Length) == CommonCls.WIN_VERSION_81)
                {
                    DllIM.SetExceptbWin8(false);
                    CommonCls.CUR_UWP_PROGRAM_NAME = CommonCls.CONST_UWP_PROGRAM_NAME_WIN81;
                    break;
                }
                else
                {
                    CommonCls.CUR_UWP_PROGRAM_NAME = CommonCls.CONST_UWP_PROGRAM_NAME_WIN10;
                }

                int buildNumber;
                if (int.TryParse(obj["BuildNumber"].ToString(), out buildNumber))
                {
                    DllIM.SetThreadDpi(buildNumber);
                }

                break;
            }

           var commandLineArgs = Environment.GetCommandLineArgs();
           // An existing file as the first argument opens just that file in a modal
           // InformationWindow and returns. This happens before the semaphore check, so it works
           // even while another instance is running.
           if (commandLineArgs.Length > 1 && File.Exists(commandLineArgs[1]) == true)
            {
                var viewModel = new MainViewModel(true);
                if (viewModel.LoadFile(commandLineArgs[1]))
                {
                    var window = new InformationWindow(viewModel);
                    window.Topmost = true;
                    window.ShowDialog();
                }

                return;
            }

            bool isCreated;
            // The semaphore is named, so other processes can see it. isCreated is false when one
            // of that name already exists; an error box is then shown and Main returns without
            // starting the app.
            using (var semaphore = new Semaphore(1, 1, "WindowPositionRestore", out isCreated))
            {
                try
                {
                    if (!isCreated)
                    {
                        MessageBox.Show(WindowPositionRestore.Properties.Resources.Error_02_Message_Contents, WindowPositionRestore.Properties.Resources.Error_02_Message_Title);
                        return;
                    }

                    var app = new App();
                    app.InitializeComponent();
                    // Dispatcher exceptions are only shown in a message box. Handled is not set,
                    // so default handling still follows.
                    app.DispatcherUnhandledException += (o, e) => { MessageBox.Show("Catch app unhandled exception.\r\n" + e.Exception.Message, "Window Position Restore Critical Error"); };
                    app.Run();
                }
                finally
                {
                    semaphore.Dispose();
                }
            }
        }

        private void Event_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    // Resume needs no action; only Suspend is forwarded.
                    break;

                case PowerModes.Suspend:
                    if (taskComponent != null)
                    {
                        taskComponent.SetSuspend();
                    }

                    break;
            }
        }

        private void Event_SessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    if (taskComponent != null)
                    {
                        taskComponent.SetLock();
                    }

                    break;

                case SessionSwitchReason.SessionUnlock:
                    if (taskComponent != null)
                    {
                        taskComponent.ExecUnLock();
                    }

                    break;

                default:
                    break;
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // OnExplicitShutdown keeps the application alive with no window open; it ends only
            // when Shutdown is called.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            taskComponent = new TaskBarComponent();
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(Event_PowerModeChanged);
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(Event_SessionSwitch);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Removing a freshly created delegate works because delegate equality compares target
            // and method, so these match the handlers added in OnStartup.
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(Event_PowerModeChanged);
            SystemEvents.SessionSwitch -= new SessionSwitchEventHandler(Event_SessionSwitch);

            base.OnExit(e);
            taskComponent.Dispose();
        }

        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // The null check covers a session end that arrives before OnStartup has created the
            // component.
            if (taskComponent != null)
                taskComponent.SaveXMLHistoryAndXMLPin();
        }

        public void SetXMLFileHistoryAndSetMenu(string xmlFileName)
        {
            // Both forwarding methods assume OnStartup has run, since taskComponent is null before
            // then.
            this.taskComponent.SetMenuXMLFileHistory(xmlFileName);
        }

        public void SaveLayoutLastExecPosition()
        {
            this.taskComponent.Save_Layout_LastExec_Position(null, null);
        }
    }
}
