/*
 * Runs the start-up and licence calls against a one-shot local HTTP server and checks the exact
 * path and form they send. Serve picks a free port, answers a single request with a fixed body,
 * and returns what that request sent. The binding test runs GetRegCode inside a temporary working
 * directory, so its setting.ini is isolated from other runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace NCM文件转MP3.Tests
{
    public class StartAndBindingTests
    {
        // 在 127.0.0.1 上应答一次 answer，返回收到的路径与表单
        private static string Serve(string answer, Action<string> call)
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // Binding to port 0 lets the system choose a free port; that listener is stopped so
            // HttpListener can take the same port.
            string address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(address);
                listener.Start();
                // GetContext blocks until a request arrives, so it runs on a separate task while
                // call sends the request from this thread.
                Task<string> got = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string sent = context.Request.Url.AbsolutePath + "?" + new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    return sent;
                });
                call(address);
                // The task serves one request only, so call is expected to make exactly one
                // request.
                return got.Result;
            }
        }

        [Fact]
        public void StartUpCheckPostsAppAndGoesOnWhenNeitherStoppedNorUpdated()
        {
            string sent = Serve("{\"app_id\":\"7\",\"is_stop\":\"0\",\"is_update\":\"0\"}",
                address => new AppStart().init(address + "getAct", 7, 3));

            // Fields must arrive in this order, with the token taken from the string table.
            Assert.Equal("/getAct?app_id=7&token=" + AppStart.GetString(446) + "&app_ver=3", sent);
        }

        [Fact]
        public void LicenceCheckPostsKeyAndMachineAndReturnsTheAnswer()
        {
            // pc_name is taken from this variable, so setting it makes the expected form fixed.
            Environment.SetEnvironmentVariable("COMPUTERNAME", "DESK-01");
            JsonGetAuth auth = null;

            string sent = Serve("{\"is_auth\":\"0\"}",
                address => auth = new AppStart().getAppAuth(address, "getAuth", "KEY1", 2, 5, "NCM", "TOKEN"));

            Assert.Equal("/getAuth?soft_key=KEY1&soft_id=2&soft_ver=5&soft_name=NCM&pc_name=DESK-01&token=TOKEN", sent);
            Assert.Equal("0", auth.is_auth);
        }

        [Fact]
        public void BindingFormBuildsSettingAndReplacesTheKeyButNotAnEmptyOne()
        {
            string before = Directory.GetCurrentDirectory();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // setting.ini is resolved against the current directory, so switching here keeps the
            // real file untouched.
            Directory.SetCurrentDirectory(folder);
            string setting = Directory.GetCurrentDirectory() + @"\setting.ini";
            // ReplaceText is a private instance method, so it is reached by reflection.
            MethodInfo replaceText = typeof(GetRegCode).GetMethod("ReplaceText", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                GetRegCode form = new GetRegCode();
                // The form's constructor is expected to create setting.ini and show the same key
                // in txtReg.
                string code = form.Controls["txtReg"].Text;
                Assert.NotEqual("", code);
                Assert.Equal(code, new ServiceNCM().readKey());

                Assert.True((bool)replaceText.Invoke(form, new object[] { "NEWKEY" }));
                Assert.Equal("NEWKEY", new ServiceNCM().readKey());

                // Leaves an empty key= line, and a new form's ReplaceText must then return false.
                File.WriteAllText(setting, File.ReadAllText(setting).Replace("NEWKEY", ""));
                Assert.False((bool)replaceText.Invoke(new GetRegCode(), new object[] { "NEWKEY" }));
            }
            finally
            {
                // Restores the working directory first, then removes the test file and folder.
                Directory.SetCurrentDirectory(before);
                File.Delete(setting);
                Directory.Delete(folder);
            }
        }
    }
}
