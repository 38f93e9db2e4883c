/*
 * Starts the PELVEDOR screen: Main puts an Oracle connection, a report service client and three
 * app settings from App.config into one parameter dictionary, passes it to SetUp, then runs a WPF
 * application whose window shows the screen.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.Windows;
namespace WPFExcelReport
{
    /// <summary>
    /// The host of the screen: hands it the parameters from App.config and shows it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs its UI thread to be a single-threaded apartment, so the window cannot be
        /// created without this attribute.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection(ConfigurationManager.ConnectionStrings["OracleDB"].ConnectionString);
            dicParamater["proxy"] = new IntexReptServBLClient(ConfigurationManager.ConnectionStrings["proxy"].ConnectionString);
            foreach (string key in new[] { "Company", "ExcelFile", "ROOTDRIVE" })
                dicParamater[key] = ConfigurationManager.AppSettings[key];
            PELVEDOR screen = new PELVEDOR();
            screen.SetUp(dicParamater);
            new Application().Run(new Window { Title = screen.Name, Content = screen });
        }
    }
}
