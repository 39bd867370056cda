/*
 * Prepares local files through DataLoader.ScanFile, then runs WinMain as the main window until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace MasterBus
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 释放本地数据库及设置文件
            DataLoader.ScanFile();
            Application.Run(new WinMain());
        }
    }
}
