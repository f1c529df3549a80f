// A stand-in for the battery service, which in the product reads the device itself. It answers
// GET {url}battery/{handle} from a readings file, one device a line: handle percentage state.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace BatteryService
{
    /// <summary>
    /// Serves the readings file given as the second argument at the URL given as the first.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);
            while (true)
            {
                var context = listener.GetContext();
                var path = context.Request.Url.AbsolutePath;
                // The file is read again on every request, so a reading changed while the service
                // runs is what the next request gets.
                var reading = File.ReadAllLines(args[1])
                    .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .FirstOrDefault(fields => fields.Length == 3 && path.EndsWith("/battery/" + fields[0]));
                var body = Encoding.UTF8.GetBytes(reading == null ? "" : string.Format("{{\"BatteryPercentage\":{0},\"BatteryState\":\"{1}\"}}", reading[1], reading[2]));
                context.Response.StatusCode = reading == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
