/*
 * Starts the application: unless Form1.ShowPrevProcess returns true, it refuses to run when
 * another process with the same name exists, and otherwise runs Form1 as the main form.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace GSyncCalendar
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        public static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Util.debugout2("Main_01");


            if (!Form1.ShowPrevProcess())
            {
                //  ここに通常のプロセッシング
                Util.debugout2("Main_02");
                String appName =
                        Process.GetCurrentProcess().ProcessName;
                // The count includes this process, so more than one means another copy is running.
                if (Process.GetProcessesByName(appName).Length > 1)
                {
                    //  起動禁止
                    MessageBox.Show("多重起動はできません。");
                }
                else
                {
                    //  通常の起動
                    Util.debugout2("Main_03");
                    Application.Run(new Form1());

                }
            }
            
        }
    }

}
