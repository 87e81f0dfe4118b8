/*
 * Starts the app by posting a start-up check to the configured server's getAct path and then a
 * licence check to getAuth. The licence check sends the key read from setting.ini, which is empty
 * when that file is missing. The GetRegCode form opens only when the answer's is_auth is not "1";
 * otherwise Main returns without showing any window.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace NCM文件转MP3
{
    static class Program
    {
        private const int appId = 1;
        private const int appVer = 1;
        private const int softId = 1;
        private const int softVer = 1;
        private const string softName = "NCM文件转MP3";

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string url = ConfigurationManager.AppSettings["ServerUrl"];
            AppStart app = new AppStart();
            app.init(url + "getAct", appId, appVer);
            JsonGetAuth auth = app.getAppAuth(url, "getAuth", new ServiceNCM().readKey(), softId, softVer, softName, (string)AppStart.GetString(446));
            if (auth.is_auth != "1")
                Application.Run(new GetRegCode());
        }
    }
}
