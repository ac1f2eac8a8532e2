using System.IO;

namespace CommonCL
{
    /// <summary>
    /// The console's settings, kept as XML in the user's data folder.
    /// </summary>
    public class Settings
    {
        public bool FenrerixLogoCached { get; set; }
        public string AccessToken { get; set; }
        public string CreditCardDeviceAssemblyPath { get; set; }
        public string CheckDeviceAssemblyPath { get; set; }
        /// <summary>
        /// The console's folder, ending with a separator.
        /// </summary>
        public string ApplicationPath { get; set; }
        public string GatewayAccounts { get; set; }
        public string ModuleID { get; set; }
        public bool AllowPublishing { get; set; }
        public bool Trace { get; set; }
        public bool AutomaticallyStartCheckDevice { get; set; }

        public void Save()
        {
            File.WriteAllText(Path.Combine(Utils.UserDataDirectory, "Settings.xml"), Serializer<Settings>.ToString(this));
        }
    }

    public interface ISettings
    {
        Settings Settings { get; set; }
        void Save();
    }

    public enum PAYMENT_TYPE
    {
        PAYMENT_CARD,
        VIRTUAL_CHECK,
        CHECK21
    }
}
