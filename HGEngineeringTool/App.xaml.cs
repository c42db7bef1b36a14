/*
 * Starts and ends the WPF application in one of two modes. When the first argument equals
 * AppManager.IpChange, the process only runs netsh to give an adapter a static IPv4 address and
 * then exits with 0 or 1, without showing any window. Otherwise it applies the saved display
 * language, passes the arguments to AppManager and shows the main window. On exit it ends
 * AppManager only in the normal mode, and a static flag can start the same executable again.
 */
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.View;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace HGEngineeringTool
{
    /// <summary>
    /// アプリケーションの開始と終了
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 終了後に再起動するかどうか（表示言語の変更時に設定される）
        /// </summary>
        public static bool RestartAfterExit { get; set; }

        /// <summary>
        /// IP変更用に起動されたかどうか
        /// </summary>
        private bool isIpChange;

        /// <summary>
        /// 起動処理。
        /// IP変更用（第1引数が <see cref="AppManager.IpChange"/>）ならアダプタのアドレスを変更して終了し、
        /// それ以外は保存された表示言語を適用してメイン画面を表示する。
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (e.Args.Length > 0 && e.Args[0] == AppManager.IpChange)
            {
                // Recorded so that OnExit skips AppManagerEnd in this mode, because the normal
                // start-up steps below never ran.
                isIpChange = true;
                // The exit code carries the result: 0 when netsh reported success, 1 for too few
                // arguments, a netsh failure or a start failure. Returning right after Shutdown
                // keeps the language and window set-up from running.
                Shutdown(ChangeIpAddress(e.Args) ? 0 : 1);
                return;
            }

            // 表示言語（LCID、-1は未設定）を画面の生成前に適用
            int lcid = AppSettings.Instance.DisplayLanguage;
            if (lcid != -1)
            {
                // GetCultureInfo throws for an LCID it does not recognise, so a bad saved value
                // stops start-up here, before any window exists.
                var culture = CultureInfo.GetCultureInfo(lcid);
                Thread.CurrentThread.CurrentUICulture = culture;
                // Setting the default thread cultures as well as the current thread's makes
                // threads created later use the same language. This all happens before MainWindow
                // is built, so its resources load in that language.
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                // 言語変更の判定（MainWindowVm.SetNewLanguage）は CurrentCulture を見る
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }

            AppManager.Instance.HgArgs = e.Args;

            new MainWindow().Show();
        }

        /// <summary>
        /// 終了処理。表示言語の変更時は再起動する。
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (!isIpChange)
            {
                AppManager.Instance.AppManagerEnd();
            }

            if (RestartAfterExit)
            {
                // Starts the executing assembly's file as a new process while this one is still
                // exiting. That new run reads the saved language at its own start-up.
                Process.Start(Assembly.GetExecutingAssembly().Location);
            }

            base.OnExit(e);
        }

        /// <summary>
        /// 引数（モード, MAC, アダプタ名, IP, マスク, ゲートウェイ）のとおりにアダプタのIPv4アドレスを変更する。
        /// </summary>
        /// <returns>成功したときtrue</returns>
        private static bool ChangeIpAddress(string[] args)
        {
            // Argument 0 is the mode and argument 1 the MAC, which this method does not use. With
            // fewer than five arguments there is no IP or mask, so netsh is never started.
            if (args.Length < 5)
            {
                return false;
            }

            // The gateway is optional. With exactly five arguments, or an empty sixth one, nothing
            // is appended. Any other sixth argument adds " gateway=" and that value to the netsh
            // command line.
            string gateway = args.Length > 5 && args[5].Length > 0 ? " gateway=" + args[5] : string.Empty;
            var psi = new ProcessStartInfo("netsh",
                "interface ipv4 set address name=\"" + args[2] + "\" source=static address=" + args[3] + " mask=" + args[4] + gateway)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            try
            {
                // The method waits for netsh to exit because the result is read from its exit
                // code, and only 0 counts as success.
                using (var netsh = Process.Start(psi))
                {
                    netsh.WaitForExit();
                    return netsh.ExitCode == 0;
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Win32Exception covers netsh failing to start and becomes a plain failure. Other
                // exceptions are not caught here.
                return false;
            }
        }
    }
}
