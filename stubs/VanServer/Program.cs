// Stand-in for the payment gateway ("VAN"), which can't be had here. It answers every call that
// CommonCL.Van makes, in the format Van writes, on http://127.0.0.1:<port>/:
//   VanServer <port> <data extensions folder, one subfolder per extension id> [<feature id> ...]
// Registration grants every module the features named on the command line.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using CommonCL;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;

namespace VanServer
{
    class SessionKey
    {
        public string KeyIndex;
        public string MacSequence;
    }

    static class Program
    {
        static string _extensions;
        static int _keyIndex;
        static int[] _features;
        static readonly HashSet<string> _applications = new HashSet<string>();
        static readonly Dictionary<string, SessionKey> _sessionKeys = new Dictionary<string, SessionKey>();
        static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: VanServer <port> <data extensions folder> [<feature id> ...]");
                return 2;
            }
            _extensions = args[1];
            _features = args.Skip(2).Select(int.Parse).ToArray();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("VanServer listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    lock (_applications)
                    {
                        answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), body);
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 400;
                    answer = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Answer(string operation, string body)
        {
            if (operation == "ProcessRequest")
            {
                return Serializer<VanResponse_v1>.ToString(Register(Serializer<VanRequest_v1>.FromString(body)));
            }
            NameValue[] arguments = Serializer<NameValue[]>.FromString(body);
            Func<string, string> arg = name => arguments.Where(a => a.Name == name).Select(a => a.Value).FirstOrDefault() ?? "";
            switch (operation)
            {
                case "GetApplicationProfile":
                    if (!_applications.Contains(arg("applicationId")))
                        throw new ArgumentException("Unknown application " + arg("applicationId"));
                    var profile = new ApplicationProfileResposeType { Application = new ApplicationType { ApplicationID = arg("applicationId") } };
                    return Serializer<ApplicationProfileResposeType>.ToString(profile);
                case "GetIsoCountries":
                    using (var reader = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream("iso_3166.xml")))
                        return reader.ReadToEnd();
                case "GetCanadaDebitSessionKey":
                    return Results(SessionKeys(arg("merchantId"), arg("merchantKey"), arg("serialNumber")));
                case "CanadaDebitMacReversal":
                    return Results("Result", MacReversal(arg) ? "true" : "false");
                case "GetDataExtensionManifest":
                    return Manifest(ExtensionFolder(arg("id")));
                case "GetDataExtensionFile":
                    string file = Path.Combine(ExtensionFolder(arg("id")), arg("path").Replace('\\', Path.DirectorySeparatorChar));
                    if (!File.Exists(file))
                        throw new FileNotFoundException("No such file " + arg("path"));
                    return Results("Content", Convert.ToBase64String(File.ReadAllBytes(file)));
                default:
                    throw new NotSupportedException("Unknown operation " + operation);
            }
        }

        /// <summary>
        /// Registers a module: it must name itself and its application, whose key is a GUID.
        /// </summary>
        static VanResponse_v1 Register(VanRequest_v1 request)
        {
            CytaNixModuleType module = request.CytaNixModule;
            Guid key;
            if (module == null || string.IsNullOrEmpty(module.ModuleID) || string.IsNullOrEmpty(module.ApplicationName)
                || !Guid.TryParse(module.ApplicationKey, out key))
            {
                throw new ArgumentException("Invalid module data");
            }
            _applications.Add(module.ApplicationKey);
            return new VanResponse_v1
            {
                AccessToken = Hex(16),
                ModuleFeatures = _features.Select(id => new CytaNixModuleFeeatureType { FeatureID = id, Active = true }).ToArray()
            };
        }

        static string[] SessionKeys(string merchantId, string merchantKey, string serialNumber)
        {
            if (merchantId == "" || merchantKey == "" || serialNumber == "")
                return new[] { "Result", "false" };
            var key = new SessionKey { KeyIndex = (++_keyIndex).ToString(), MacSequence = (BitConverter.ToUInt32(Bytes(4), 0) % 1000000).ToString("D6") };
            _sessionKeys[serialNumber] = key;
            return new[] { "Result", "true", "pinKey", Hex(16), "macKey", Hex(16), "macSequence", key.MacSequence, "keyIndex", key.KeyIndex };
        }

        static bool MacReversal(Func<string, string> arg)
        {
            SessionKey key;
            return _sessionKeys.TryGetValue(arg("serialNumber"), out key)
                && key.KeyIndex == arg("keyIndex")
                && Regex.IsMatch(arg("track2"), @"^\d{12,19}=\d{4,}$")
                && Regex.IsMatch(arg("pinBlock"), @"^[0-9A-Fa-f]{16}$")
                && Regex.IsMatch(arg("amount"), @"^\d+(\.\d{1,2})?$");
        }

        static string ExtensionFolder(string id)
        {
            string folder = Path.GetFullPath(Path.Combine(_extensions, id));
            if (id == "" || !Directory.Exists(folder))
                throw new DirectoryNotFoundException("Unknown data extension " + id);
            return folder;
        }

        static string Manifest(string folder)
        {
            var manifest = new DataSet("Manifest");
            DataTable files = manifest.Tables.Add("File");
            files.Columns.Add("Path");
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                files.Rows.Add(file.Substring(folder.Length + 1).Replace(Path.DirectorySeparatorChar, '\\'));
            var writer = new StringWriter();
            manifest.WriteXml(writer, XmlWriteMode.WriteSchema);
            return writer.ToString();
        }

        static string Results(params string[] namesAndValues)
        {
            var results = new List<NameValue>();
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
                results.Add(new NameValue { Name = namesAndValues[i], Value = namesAndValues[i + 1] });
            return Serializer<NameValue[]>.ToString(results.ToArray());
        }

        static byte[] Bytes(int count)
        {
            var bytes = new byte[count];
            _random.GetBytes(bytes);
            return bytes;
        }

        static string Hex(int count)
        {
            return BitConverter.ToString(Bytes(count)).Replace("-", "");
        }
    }
}
