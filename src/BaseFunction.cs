using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Windows.Controls;
namespace WPFExcelReport
{
    /// <summary>
    /// Data access shared by the report screens: queries go through the report service.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public global::IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand = new OracleCommand();
        public ExcelAgent exAgent;

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<String, Object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        /// <summary>
        /// Hands the command's text to the report service and returns its result.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand command)
        {
            return proxy.GetDataSet(command.CommandText);
        }

        /// <summary>
        /// The DatePicker's selected date as yyyyMMdd, or "" when none is selected.
        /// </summary>
        public String GetDate(object sender)
        {
            DateTime? date = ((DatePicker)sender).SelectedDate;
            return date.HasValue ? date.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : "";
        }
    }
}
