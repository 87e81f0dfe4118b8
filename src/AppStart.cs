/*
 * Checks a remote service at startup and either stops the program, sends the user to an update
 * address, or lets startup continue. The constructor loads a numbered string table, and every form
 * key, message and address is then read from it through GetString. init posts the app id, version
 * and token, then acts on the stop and update flags in the JSON reply. getAppAuth separately posts
 * machine and software details to an auth address and returns the parsed reply.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace NCM文件转MP3
{
    internal partial class AppStart
    {
        /// <summary>
        /// Read from the string table once in the constructor and sent under key entry 16 in init's
        /// request.
        /// </summary>
        private object token;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppStart()
        {
            // Must run before any GetString call, including the token lookup on the next line.
            Bootstrap.HostState.LoadStrings();
            token = GetString(446);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void init(string urlString, int appId, int appVer)
        {
            netTest();

            stopAndUpdate(urlString, appId, appVer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stopAndUpdate(string urlString, int appId, int appVer)
        {
            // Three form fields, with keys taken from string entries 0, 16 and 30.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>() { { (string)GetString(0), appId.ToString() }, { (string)GetString(16), (string)token }, { (string)GetString(30), appVer.ToString() } });
            ServiceNCM serv = new ServiceNCM();
            string json = serv.getHttpApi(urlString, content);
            JsonGetAct act = JsonConvert.DeserializeObject<JsonGetAct>(json);

            // When the stop flag equals entry 48, the process exits once the message box closes,
            // so the update check is never reached.
            if (act.is_stop == (string)GetString(48))
            {
                MessageBox.Show((string)GetString(54));
                Environment.Exit(0);
            }

            // The update path is taken only when is_update equals that same entry 48; any other
            // value lets startup continue.
            if (act.is_update != (string)GetString(48))
            {
                return;
            }

            urlString = (string)GetString(68);
            MessageBox.Show((string)GetString(232));
            try
            {
                Process.Start(urlString);
            }
            catch
            {
                // If launching the address directly throws, the program named by entry 292 is
                // started with the address as its argument.
                Process.Start((string)GetString(292), urlString);
            }
            // The app never continues past the update notice.
            Environment.Exit(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void netTest()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonGetAuth getAppAuth(string url, string getAuth, string softKey, int softId, int softVer, string softName, string token)
        {
            string pcName = Environment.GetEnvironmentVariable((string)GetString(320));
            FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>() { { (string)GetString(348), softKey }, { (string)GetString(368), softId.ToString() }, { (string)GetString(386), softVer.ToString() }, { (string)GetString(406), softName }, { (string)GetString(428), pcName }, { (string)GetString(16), token } });
            ServiceNCM serv = new ServiceNCM();
            // The two parts are joined with no separator, so callers must supply any slash.
            string json = serv.getHttpApi(url + getAuth, content);
            return JsonConvert.DeserializeObject<JsonGetAuth>(json);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id)
        {
            return ResourceTable.StringTable.GetString(id);
        }
    }
}
