/*
 * Renders the Receipt object to a file. It serializes the object to a temporary receipt.xml in the
 * output folder and runs an XSLT stylesheet over it. WriteFile creates and deletes the temporary
 * file, and XsltTransform loads the stylesheet and writes the result.
 */
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Net.Security;
using SpsXmlCL.Client.Response_v1;

namespace CommonCL
{
    public class ReceiptGenerator
    {
        public ReceiptType Receipt { get; set; }

        public void WriteFile(string xsltFileName, string outputFileName)
        {
            // Create output directory if it doesn't already exist.
            if (!Directory.Exists(Path.GetDirectoryName(outputFileName)))
                Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));

            string xmlFileName = Path.GetDirectoryName(outputFileName) + Path.DirectorySeparatorChar + "receipt.xml";

            File.WriteAllText(xmlFileName, Serializer<ReceiptType>.ToString(Receipt, true));
            // If the transform throws, the delete below is skipped and receipt.xml stays in the
            // output folder.
            XsltTransform(xmlFileName, xsltFileName, outputFileName);
            File.Delete(xmlFileName);
        }

        private static void XsltTransform(string xmlFileName, string xsltFileName, string outputFileName, XsltArgumentList argList = null)
        {
            var xslt = new XslCompiledTransform();
            // The stylesheet is read with DTD processing prohibited and loaded with both the
            // document() function and embedded scripts disabled.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };

            using (XmlReader xsltReader = XmlReader.Create(xsltFileName, settings))
            {
                xslt.Load(xsltReader, new XsltSettings(false, false), null);
            }

            if (!Directory.Exists(Path.GetDirectoryName(outputFileName)))
                Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));

            using (var outputWriter = new StreamWriter(outputFileName))
            {
                xslt.Transform(new XPathDocument(xmlFileName), argList, outputWriter);
                outputWriter.Close();
            }
        }
    }
}
