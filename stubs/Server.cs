// 程序 Web 服务器的替身（stand-in）：真实服务器无法获得，授权一侧总是拒绝。
// dotnet run --project stubs -- ADDRESS LATEST [STOPPED_APP_ID...]
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

// Answers getAct posts with stop and update flags taken from the arguments, and every other path
// with is_auth "0".
HttpListener listener = new HttpListener();
listener.Prefixes.Add(args[0]);
listener.Start();
int latest = int.Parse(args[1]);
string[] stopped = args.Skip(2).ToArray();
Console.WriteLine("listening on " + args[0]);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
    var form = HttpUtility.ParseQueryString(body);
    string path = context.Request.Url!.AbsolutePath;
    Console.WriteLine(path + " " + string.Join(" ", form.AllKeys.Select(key => key + "=" + form[key])));
    object answer = path.EndsWith("getAct")
        ? new
        {
            app_id = form["app_id"],
            is_stop = stopped.Contains(form["app_id"]) ? "1" : "0",
            is_update = int.Parse(form["app_ver"]!) < latest ? "1" : "0"
        }
        : new { is_auth = "0" };
    byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
