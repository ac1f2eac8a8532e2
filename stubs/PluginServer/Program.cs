// Stand-in for the plug-in server, which can't be had here. It offers the data extensions of a
// folder, one subfolder per id, on http://127.0.0.1:<port>/:
//   PluginServer <port> <data extensions folder>
//   GET /install/data extensions/list.xml         the plug-ins: DataSet table DataExtension (Id, Name,
//                                                  from the folder's name.txt, else the id)
//   GET /install/data extensions/<id>/<id>.xml.gz  the package, built on request: gzipped DataSet
//                                                  XML, one row a file (FileName, base64 FileData)
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace PluginServer
{
    static class Program
    {
        const string ROOT = "/install/data extensions/";

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: PluginServer <port> <data extensions folder>");
                return 2;
            }
            string folder = Path.GetFullPath(args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("PluginServer listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                byte[] answer = null;
                if (path == ROOT + "list.xml")
                {
                    answer = Encoding.UTF8.GetBytes(List(folder));
                }
                else if (path.StartsWith(ROOT) && path.EndsWith(".xml.gz"))
                {
                    string[] parts = path.Substring(ROOT.Length).Split('/');
                    string extension = Path.Combine(folder, parts[0]);
                    if (parts.Length == 2 && parts[1] == parts[0] + ".xml.gz" && Directory.Exists(extension))
                    {
                        answer = Package(extension);
                    }
                }
                if (answer == null)
                {
                    context.Response.StatusCode = 404;
                    answer = new byte[0];
                }
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        static string List(string folder)
        {
            var list = new DataSet("DataExtensions");
            DataTable table = list.Tables.Add("DataExtension");
            table.Columns.Add("Id");
            table.Columns.Add("Name");
            foreach (string extension in Directory.GetDirectories(folder))
            {
                string name = Path.Combine(extension, "name.txt");
                table.Rows.Add(Path.GetFileName(extension), File.Exists(name) ? File.ReadAllText(name).Trim() : Path.GetFileName(extension));
            }
            var writer = new StringWriter();
            list.WriteXml(writer);
            return writer.ToString();
        }

        static byte[] Package(string extension)
        {
            var package = new DataSet("Package");
            DataTable files = package.Tables.Add("File");
            files.Columns.Add("FileName");
            files.Columns.Add("FileData");
            foreach (string file in Directory.GetFiles(extension))
            {
                files.Rows.Add(Path.GetFileName(file), Convert.ToBase64String(File.ReadAllBytes(file)));
            }
            var zipped = new MemoryStream();
            using (var gzip = new GZipStream(zipped, CompressionMode.Compress))
            {
                package.WriteXml(gzip);
            }
            return zipped.ToArray();
        }
    }
}
