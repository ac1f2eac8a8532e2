/*
 * Sends each gateway operation as an XML POST and turns the XML reply into typed results. Every
 * public method goes through Post, which builds the address from the VanUrl setting. Operations
 * with no message class of their own build their body with Arguments, a flat NameValue[] made from
 * name/value pairs, and read the reply with Value or ReadDataSet. No state is kept between calls,
 * so they can be made in any order.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;

namespace CommonCL
{
    /// <summary>
    /// Client of the payment gateway ("VAN"). Each call posts XML to {VanUrl}/{operation}, where
    /// VanUrl comes from the application settings, and reads the XML answer. A call with no
    /// message class of its own sends its arguments as NameValue[] and gets its results as
    /// NameValue[], or as DataSet XML for the country list and the data-extension manifest.
    /// </summary>
    public static class Van
    {
        const int TIMEOUT = 30000;

        static string Post(string operation, string xml)
        {
            // When the setting is absent, url is null and TrimEnd throws NullReferenceException
            // before anything is sent.
            string url = ConfigurationManager.AppSettings["VanUrl"];
            // TrimEnd('/') leaves exactly one slash before the operation, whether or not the
            // setting ends in '/'.
            return Http.Post(url.TrimEnd('/') + "/" + operation, xml, "text/xml", TIMEOUT);
        }

        static string Arguments(params string[] namesAndValues)
        {
            // Integer division pairs the arguments: ("id", "7", "path") gives one NameValue, and
            // the unpaired trailing name is dropped. No arguments give an empty array, as
            // GetIsoCountries sends.
            var arguments = new NameValue[namesAndValues.Length / 2];
            for (int i = 0; i < arguments.Length; i++)
            {
                arguments[i] = new NameValue { Name = namesAndValues[2 * i], Value = namesAndValues[2 * i + 1] };
            }
            return Serializer<NameValue[]>.ToString(arguments);
        }

        static NameValue[] Call(string operation, params string[] namesAndValues)
        {
            // Serializes the pairs, posts them, and deserializes the reply as NameValue[] as well.
            return Serializer<NameValue[]>.FromString(Post(operation, Arguments(namesAndValues)));
        }

        static string Value(NameValue[] results, string name)
        {
            // Matching is exact and case-sensitive, and the first of duplicate names wins. A
            // missing name gives null.
            return results.Where(r => r.Name == name).Select(r => r.Value).FirstOrDefault();
        }

        static DataSet ReadDataSet(string xml)
        {
            var ds = new DataSet();
            // ReadXml takes its tables and columns from the reply itself, so the shape of the
            // DataSet is whatever the gateway returns.
            ds.ReadXml(new StringReader(xml));
            return ds;
        }

        public static VanResponse_v1 ProcessRequest(VanRequest_v1 request)
        {
            // Unlike the other operations, the whole request class is serialized as the body
            // rather than a NameValue list.
            return Serializer<VanResponse_v1>.FromString(Post("ProcessRequest", Serializer<VanRequest_v1>.ToString(request)));
        }

        public static ApplicationProfileResposeType GetApplicationProfile(string applicationId)
        {
            // The argument goes out as a NameValue list, but the reply is read as its own message
            // class.
            return Serializer<ApplicationProfileResposeType>.FromString(Post("GetApplicationProfile", Arguments("applicationId", applicationId)));
        }

        public static DataSet GetIsoCountries()
        {
            return ReadDataSet(Post("GetIsoCountries", Arguments()));
        }

        public static DataSet GetDataExtensionManifest(string id)
        {
            return ReadDataSet(Post("GetDataExtensionManifest", Arguments("id", id)));
        }

        /// <summary>
        /// Downloads one file of a data extension's manifest and writes it to filePath.
        /// </summary>
        public static void GetDataExtensionFile(string id, string path, string filePath)
        {
            var results = Call("GetDataExtensionFile", "id", id, "path", path);
            // Content is base64. If it is missing, Value returns null and FromBase64String throws,
            // so no file is written. An existing file at filePath is replaced.
            File.WriteAllBytes(filePath, Convert.FromBase64String(Value(results, "Content")));
        }

        public static bool GetCanadaDebitSessionKey(string merchantId, string merchantKey, string serialNumber,
            ref string pinKey, ref string macKey, ref string macSequence, ref string keyIndex)
        {
            var results = Call("GetCanadaDebitSessionKey", "merchantId", merchantId, "merchantKey", merchantKey, "serialNumber", serialNumber);
            // Only the exact string "true" counts as success. Any other value, or no Result,
            // returns false and leaves every ref argument unchanged.
            if (Value(results, "Result") != "true")
            {
                return false;
            }
            // Each key is read on its own, so one missing from the reply comes back as null.
            pinKey = Value(results, "pinKey");
            macKey = Value(results, "macKey");
            macSequence = Value(results, "macSequence");
            keyIndex = Value(results, "keyIndex");
            return true;
        }

        public static bool CanadaDebitMacReversal(string merchantId, string merchantKey, string track2, string pinBlock, string keyIndex,
            string accountType, string serialNumber, string vanReference, string amount)
        {
            var results = Call("CanadaDebitMacReversal", "merchantId", merchantId, "merchantKey", merchantKey, "track2", track2,
                "pinBlock", pinBlock, "keyIndex", keyIndex, "accountType", accountType, "serialNumber", serialNumber,
                "vanReference", vanReference, "amount", amount);
            // True only when Result is exactly "true".
            return Value(results, "Result") == "true";
        }
    }
}
