/*
 * Keeps a key in setting.ini in the current working directory and posts forms to a server.
 * buildIniFile writes a fresh key, which readKey then returns; a missing file or a file with no
 * key= line gives an empty string.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace NCM文件转MP3
{
    class ServiceNCM
    {
        /// <summary>
        /// 向服务器提交表单，返回应答正文
        /// </summary>
        public string getHttpApi(string url, FormUrlEncodedContent content)
        {
            using (HttpClient client = new HttpClient())
            {
                // Both .Result calls block, so the caller waits for the whole answer body; a
                // failed request comes back as an AggregateException.
                return client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// 生成配置文件，以本机的机器码为授权码
        /// </summary>
        public void buildIniFile()
        {
            // Format N gives 32 hex digits without hyphens; the value is a new random GUID on each
            // call.
            string code = Guid.NewGuid().ToString("N").ToUpper();
            // Overwrites any existing setting.ini, so an earlier key is lost.
            File.WriteAllText(Directory.GetCurrentDirectory() + @"\setting.ini", "[setting]\r\nkey=" + code + "\r\n", Encoding.UTF8);
        }

        /// <summary>
        /// 读取配置文件中的授权码，没有则为空
        /// </summary>
        public string readKey()
        {
            if (!File.Exists(Directory.GetCurrentDirectory() + @"\setting.ini"))
                return "";
            foreach (string line in File.ReadAllLines(Directory.GetCurrentDirectory() + @"\setting.ini", Encoding.UTF8))
            {
                // The first key= line wins, and the key is everything after those four characters,
                // so key=AB gives AB.
                if (line.StartsWith("key="))
                    return line.Substring(4);
            }
            return "";
        }
    }
}
