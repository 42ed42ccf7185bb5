// Stand-in for the game's server: `GameServer PORT FOLDER` listens on 127.0.0.1:PORT. A POST to
// /api/soc/index.php with mode=save and key=bottle writes the json field to a new numbered file in
// FOLDER and answers "OK"; anything else is 404 Not Found.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

public static class GameServer
{
    public static void Main(string[] args)
    {
        Directory.CreateDirectory(args[1]);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            string answer = "OK";
            if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/api/soc/index.php" && form["mode"] == "save" && form["key"] == "bottle")
            {
                File.WriteAllText(Path.Combine(args[1], (Directory.GetFiles(args[1]).Length + 1) + ".json"), form["json"]);
            }
            else
            {
                context.Response.StatusCode = 404;
                answer = "404 Not Found";
            }
            byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(answerBytes, 0, answerBytes.Length);
            Console.WriteLine(context.Request.Url.AbsolutePath + " " + context.Response.StatusCode);
            context.Response.Close();
        }
    }
}
