/*
 * Writes the screen's query result into a copy of an Excel template, saves it in a report folder
 * and can open it. WriteExcelReport sets the template, company and target folder. ServerShareFile
 * then has CreateFile build and save the workbook through the inherited exAgent, and moves that
 * file to its final name. CreateFile fills the sheet from dsSource through FillInExcelData, so the
 * caller must set dsSource before WriteExcelReport. The printing methods log exceptions and
 * swallow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows;
using ReflectionStudio.Core.Events;
using System.IO;
using System.Data.OracleClient;
namespace WPFExcelReport
{
    class PELVEDORReport : BaseReport
    {
        #region declare variables

        private Dictionary<String, Object> dicParamater;
        public DataSet dsResult;
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet setUI = new DataSet();
        public global::IntexReptServBLClient proxy;
        private String ABPAUFFKRS;
        private String ABPAUFFLFD;
        private String ABPAUFFPOS;
        private String CellName = "";
        private String CellValue = "";
        private String DocType;
        private String strCompany;
        private String strExcelFile;
        private Dictionary<string, int> qpplan = new Dictionary<string, int>();

        #endregion

        #region Customized constructor 
        public PELVEDORReport()
        {

        }


        public PELVEDORReport(Dictionary<String, Object> dicParamater)
            : base(dicParamater)
        {

            // The "Company" and "ExcelFile" keys are required, and a missing one throws from the
            // constructor. "ROOTDRIVE" is optional and sets the base of the output folder.
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            if (dicParamater.ContainsKey("ROOTDRIVE"))
            {
                Root = dicParamater["ROOTDRIVE"].ToString();
            }
            else
            {
                Root = @"C:\IntexReport";
            }

        }


        #endregion
        #region Customized Print method for all class

        public void FillInExcelData(DataSet setSource, Int32 xStart = 2, Int32 yStart = 1)
        {
            try
            {
                DataTable table = setSource.Tables["WASTAMM"];
                DataTable excelTable = new DataTable();        
     



                // These columns fix the sheet's column order. All of them are strings, so numeric
                // query values arrive as text.
                excelTable.Columns.Add("STAFF", typeof(string));
                excelTable.Columns.Add("KDKNAME", typeof(string));
                excelTable.Columns.Add("NEWQTY", typeof(string));
                excelTable.Columns.Add("CREQTY", typeof(string));
                excelTable.Columns.Add("FREQTY", typeof(string));
                excelTable.Columns.Add("TOTQTY", typeof(string));                
                excelTable.Columns.Add("NORQTY", typeof(string));
                excelTable.Columns.Add("ONCEQTY", typeof(string));
                excelTable.Columns.Add("NORRATE", typeof(string));
                excelTable.Columns.Add("ONCERATE", typeof(string));


                // MissingSchemaAction.Ignore copies only the columns declared above and drops any
                // other result column. The declared order is kept, not the query's order.
                excelTable.Merge(table, false, MissingSchemaAction.Ignore);
                // The arguments start the data at row 3, column 1.
                exAgent.DataTableToExcel(excelTable, 3, 1);
                int rowCount = excelTable.Rows.Count;
                
                exAgent.SetCellValue(1,1, 1 , false);
                // The arguments span rows 3 to rowCount+2 and columns 3 to 8, which in the order
                // above are NEWQTY through ONCEQTY; the two rate columns lie outside. With 5 rows,
                // the rows run from 3 to 7.
                this.exAgent.BatchConvert2Number(3, 3, rowCount + 2, 8);
                exAgent.SetCellValue(1, 1, "", false);
 
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        public override void WriteExcelReport(String fileType)
        {

            try
            {

                // These values replace what the constructor read, so every export uses this
                // template and company.
                strCompany = "EVBEREL";
                strExcelFile = @"EVBEREL\EVBERELReport.xls";
                this.Standard = "HLSTA";
                TemplatePath = Path.Combine(ReflectionStudio.Core.PathHelper.ApplicationPath, @"Report\EVBEREL\EVBERELReport.xls");
                // ServerShareFile builds the final path from destfolder, so this has to be set
                // first.
                destfolder = SetFolder(Root, @"手样统计");

                
                // yyyyMMdd keeps the names of different days apart.
                string xdate = System.DateTime.Now.ToString("yyyyMMdd");

                // The name is a fixed prefix plus the eight-digit day, so a second export on the
                // same day replaces the first.
                string orderno = "手样统计"+xdate;



                //Draw Out Excel-layout and Range-size 
                exAgent.CheckWorkBook(orderno);
                //Fill In Report-data into Excel-layout
                ServerShareFile("", year, month, orderno, fileType);

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }



        private void ServerShareFile(String KRS, String year, String month, String ordernumber, String fileType)
        {

            // Starts empty so the finally block can test it even when CreateFile never returns.
            String xTempFileName = "";
            try
            {
                //destfolder IS define at WriteExcelReport Method

                    String FinalDestfilename = "";
                filename = destfolder + @"\" + ordernumber + ".xls";

                    FinalDestfilename = filename;
                    //Localfilename--Temp XlsFile to Serversfolder-Filename
                    xTempFileName = CreateFile(ordernumber);
                // File.Move throws when the target exists, so the old report is deleted first,
                // but only once the new workbook has been built.
                if (File.Exists(xTempFileName) && File.Exists(FinalDestfilename))
                {
                    File.Delete(FinalDestfilename);
                }
                    // If CreateFile failed it returns an empty name, and this move throws. The
                    // catch then logs the error, so Excel is not started.
                    File.Move(xTempFileName, FinalDestfilename);
                if (fileType == "OpenExcel")
                {
 
                    Process.Start("EXCEL.EXE", filename);

                
                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
                // After a successful move the temp file no longer exists. It only needs deleting
                // when something failed between creating and moving it.
                if (File.Exists(xTempFileName))
                {
                    File.Delete(xTempFileName);
                }
            }
        }

        /// <summary>
        /// Runs in a fixed order: open the template, set company and file, create the sheet, record
        /// its FileName, select sheet 1, fill, save and close. The recorded name is returned for
        /// ServerShareFile to move, or "" if any step throws.
        /// </summary>
        private String CreateFile(String orderno)
        {
            String FullPathFilename = "";

            try
            {
                exAgent.Open(TemplatePath);
                exAgent.Company = strCompany;
                exAgent.strExcelFile = strExcelFile;
                exAgent.CreateNewSheet(orderno + ".xls", Standard, orderno, "", "");
                FullPathFilename = exAgent.FileName;
                exAgent.SetCurrentSheet(1);
                FillInExcelData(dsSource, 3, 1);
                exAgent.Save("");

                exAgent.Close();



            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return FullPathFilename;
        }

        #endregion
    }


}
