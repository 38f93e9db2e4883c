using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
namespace WPFExcelReport
{
    /// <summary>
    /// Common state of the Excel reports: source data, template and destination.
    /// </summary>
    public class BaseReport
    {
        public String Root;
        public ExcelAgent exAgent;
        public DataSet dsSource;
        public String PrintType;
        public String Standard;
        public String TemplatePath;
        public String destfolder;
        public String filename;
        public String year;
        public String month;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<String, Object> dicParamater)
        {
        }

        /// <summary>
        /// Creates the folder name under root and returns its path.
        /// </summary>
        public String SetFolder(String root, String name)
        {
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }

        public virtual void WriteExcelReport(String fileType)
        {
        }
    }
}
