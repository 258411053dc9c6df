using System.Configuration;
using System.IO;
using X.CommLib.Miscellaneous;

namespace X.CommLib.Securities
{
    /// <summary>
    /// 应用程序的Section节点加密或者解密帮助
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// <connectionStrings>
    ///  <add name="TumblrDbContext" connectionString="Data Source=(LocalDB)\v11.0;AttachDbFilename=D:\Microsoft Visual Studio 12.0\CodeRecords\EntityFrameworkTest\EntityFrameworkTest\App_Data\TumblrDb.mdf;Integrated Security=True" providerName="System.Data.SqlClient" />
    ///</connectionStrings>
    ///]]>
    /// </example>
    public static class SqlConnectionProtector
    {
        /// <summary>
        /// 登记保护方式枚举
        /// </summary>
        public enum ProviderType:int
        {
            /// <summary>
            /// 另外一个公钥加密的加密方式
            /// </summary>
            Rsa = 0,

            /// <summary>
            /// Dpapi是系统提供的之于当前机器相关的加密方式，具有不可迁移性，需要谨慎使用
            /// </summary>
            /// <remarks>
            /// 只有当前机器，当前用户才能解密
            /// </remarks>
            Dpapi = 1
        }

        /// <summary>
        /// 解密connectionStrings节点
        /// </summary>
        /// <param name="sectionName">节点名称</param>
        /// <param name="configpath">appconfig地址</param>
        public static void Decrypt(string sectionName = "connectionStrings",string configpath = null)
        {
            var config = AppConfigReader.LoadConfiguration(configpath);

            //Get the section entry
            var section = config.GetSection(sectionName);
            // An unknown section name is reported as FileNotFoundException, with the section name
            // as the file name.
            if (section == null)
                throw new FileNotFoundException("没有找到对应节点", sectionName);
            //Get config section info
            var info = section.SectionInformation;
            //Check if it's encrypted
            if (!info.IsProtected)
                return;
            info.UnprotectSection();
            // ForceSave makes Save write the section even when the configuration does not see it
            // as modified.
            info.ForceSave = true;
            //Save the current configuration
            config.Save();
        }

        /// <summary>
        /// 加密connectionStrings节点
        /// </summary>
        /// <param name="sectionName">节点名称</param>
        /// <param name="type">加密类型</param>
        /// <param name="configpath">appconfig地址</param>
        public static void Encrypt(string sectionName = "connectionStrings", ProviderType type = ProviderType.Rsa, string configpath = null)
        {
            var config = AppConfigReader.LoadConfiguration(configpath);
            //Get section to protect
            var section = config.GetSection(sectionName);
            //Check for existence
            if (section == null)
                throw new FileNotFoundException("没有找到对应节点", sectionName);
            // These strings must match protected configuration providers registered in the
            // configuration. The mapping runs before the IsProtected check, so an unsupported type
            // throws even when the section is already protected.
            string provider;
            switch (type)
            {
                case ProviderType.Rsa:
                    provider = "RSAProtectedConfigurationProvider";
                    break;
                case ProviderType.Dpapi:
                    provider = "DataProtectionConfigurationProvider";
                    break;
                default:
                    throw new System.NotSupportedException($"未提供支持的加密类型：{type}");
            }
            var info = section.SectionInformation;
            // An already protected section is left unchanged, even if it was protected with the
            // other provider type.
            if (info.IsProtected)
                return;
            info.ProtectSection(provider);
            //Always save
            info.ForceSave = true;
            //Save changes
            config.Save();
        }
    }
}
