// Stands in for the warehouse server: answers the SOAP 1.1 calls of the app's proxy
// (DrateVex.localhost.DrateVex, namespace http://tempuri.org/) over HttpListener, one request at a time.
// Usage: mono DrateVexServer.exe [prefix] [dataDir] [pid: ends when that process has ended]
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace DrateVexServer
{
    static class Program
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        static readonly XNamespace Tns = "http://tempuri.org/";

        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5171/";
            Service.Init(args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening on " + prefix);
            if (args.Length > 2)
                new System.Threading.Thread(() => WaitForExit(int.Parse(args[2]))) { IsBackground = true }.Start();
            while (true)
                Handle(listener.GetContext());
        }

        /// <summary>Ends this server once the process pid has ended (Linux: its /proc entry is gone).</summary>
        static void WaitForExit(int pid)
        {
            while (System.IO.Directory.Exists("/proc/" + pid))
                System.Threading.Thread.Sleep(1000);
            Environment.Exit(0);
        }

        static void Handle(HttpListenerContext c)
        {
            XElement body;
            try
            {
                var call = XDocument.Load(c.Request.InputStream).Descendants(Soap + "Body").First().Elements().First();
                var method = call.Name.LocalName;
                var result = Service.Call(method, name => Arg(call, name));
                body = new XElement(Tns + (method + "Response"), new XElement(Tns + (method + "Result"), result));
            }
            catch (Exception ex)
            {
                c.Response.StatusCode = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting));
            c.Response.ContentType = "text/xml; charset=utf-8";
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }

        /// <summary>The argument's text; a missing or xsi:nil element is null.</summary>
        static string Arg(XElement call, string name)
        {
            var e = call.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            return e == null || (string)e.Attribute(Xsi + "nil") == "true" ? null : e.Value;
        }
    }
}
