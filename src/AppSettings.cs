/*
 * Reads and writes the running executable's .config file through one Configuration object, opened
 * when the class is first used and shared by every method. Connection strings are replaced by
 * removing any entry with the same name and adding a new one. appSettings values are added or
 * overwritten in place. Both setters save to disk and refresh the matching section, so later
 * ConfigurationManager reads see the change, and GetValue returns null when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Reflection;

namespace FaceCompare
{
    /// <summary>
    /// appconfig配置工具类
    /// </summary>
    class AppSettings
    {
        private static string file = Assembly.GetEntryAssembly().Location; //程序的完整路径
        /// <summary>
        /// Built from the entry assembly's location, so the file edited is the configuration beside
        /// the running executable, not one chosen by the caller.
        /// </summary>
        private static System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(file);//程序的配置文件

        /// <summary>
        /// 获取数据库连接字符串
        /// </summary>
        /// <param name="connectionName">连接名称</param>
        /// <returns></returns>
        public static string GetConnectionString(string connectionName)
        {
            // Precondition: connectionName must exist in connectionStrings, because the collection
            // indexer gives null for an unknown name before .ConnectionString is read.
            string connectionString = config.ConnectionStrings.ConnectionStrings[connectionName].ConnectionString;//获取数据库连接字符串

            return connectionString;
        }
        /// <summary>
        /// 设置数据连接字符串
        /// </summary>
        /// <param name="name">连接名称</param>
        /// <param name="conString">数据连接</param>
        /// <param name="providerName">提供程序</param>
        public static void setConnectionString(string name, string conString, string providerName)
        {
            bool exist = false;//标识是否存在该连接

            #region
            //判断是否存在转出连接字符串引用
            if (config.ConnectionStrings.ConnectionStrings[name] != null)
            {
                exist = true;
            }
            #endregion
            //如果存在，就把该节点移除
            if (exist)
            {
                // Removing first lets the Add below succeed for an existing name, which gives
                // replace-or-insert behaviour.
                config.ConnectionStrings.ConnectionStrings.Remove(name);
            }

            #region  修改节点


            ConnectionStringSettings consettings = new ConnectionStringSettings(name, conString, providerName);//创建连接节点

            config.ConnectionStrings.ConnectionStrings.Add(consettings);//将连接节点添加到配置文件中
            #endregion
            // Only modified sections are written, and RefreshSection makes the next
            // ConfigurationManager read reload connectionStrings from disk instead of the cached
            // copy.
            config.Save(ConfigurationSaveMode.Modified);//保存修该内容
            ConfigurationManager.RefreshSection("connectionStrings");//刷新指定节点
        }

        /// <summary>
        /// 根据关键字，获取指定appSettings的值（键值对，与connectionstring字符串有区别）
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetValue(string strKey)
        {
            // Linear scan comparing keys with ==, which is case-sensitive, so a key that differs
            // only in letter case falls through to null.
            foreach (string key in config.AppSettings.Settings.AllKeys)
            {
                if (key == strKey)
                {
                    return config.AppSettings.Settings[strKey].Value;
                }
            }

            return null;
        }

        /// <summary>
        ///  修改AppSettings中配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetValue(string key, string value)
        {
            // The existence test reads the ConfigurationManager view, while the write goes to
            // config; the RefreshSection call at the end keeps the two in step for the next call.
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(key))
            {
                config.AppSettings.Settings.Add(key, value);
                config.Save();
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
                config.Save();
            }

            ConfigurationManager.RefreshSection("appSettings");
        }

    }
}
