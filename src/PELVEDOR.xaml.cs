/*
 * Hosts a report screen that collects two date ranges, runs one grouped query through PELVEDORData
 * and shows the result in MasterDg, then can export that result to Excel through PELVEDORReport.
 * The four date pickers store their values in string fields. btnQuery_Click fills any blank field
 * with a wide default, copies all four into a single UI row and passes that row to
 * BuildPELVEDORData. SetUp must run first, because it supplies the Oracle connection and proxy and
 * builds the UI table, and Window_Loaded must run before a query, because it creates that row.
 * setUI holds the result, and both the grid and the Excel export read it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helpers;
using INTEX.DataBase.Tools;
using System.Windows.Input;
namespace WPFExcelReport
{
    /// <summary>
    /// Interaction logic for PELVEDOR.xaml
    /// </summary>
    public partial class PELVEDOR : ReflectionStudio.Components.UserControls.DocumentBase
    {
        /// <summary>
        /// Kept so the Excel export can build its helper and report from the same settings that
        /// SetUp received.
        /// </summary>
        private Dictionary<string, object> dicParamater;
        public DataSet dsResult;
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet setUI = new DataSet();
        /// <summary>
        /// m_Data serves queries and date reads. m_DataX is rebuilt on every export from the
        /// settings dictionary, and the report takes its exAgent from it.
        /// </summary>
        private PELVEDORData m_Data;
        private PELVEDORData m_DataX;
        public global::IntexReptServBLClient proxy;
        public DataSet dsParamaters;
        public DataRow dwABPOS;
        public INTEXDBC INTEXDBC;
        private DataRow dwUI;
        private DataTable tableUI;
        /// <summary>
        /// These fields are empty until a picker changes them. btnQuery_Click replaces empty values
        /// with defaults, and those defaults stay in the fields for later queries.
        /// </summary>
        private string fromdndate = "";
        private string enddndate = "";
        private string fromdate = "";
        private string enddate = "";
        public PELVEDOR()
        {
            InitializeComponent();
            this.Name = "手样统计表";
        }

        public override void SetUp(Dictionary<string, object> dicParamater)
        {

            base.SetUp(dicParamater);
            InitializeComponent();
            this.dicParamater = dicParamater;
            // The "OracleDB" and "proxy" keys must exist. A missing key throws here, because SetUp
            // has no try block.
            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            proxy = (global::IntexReptServBLClient)dicParamater["proxy"];
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
            m_Data = new PELVEDORData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = proxy;
            INTEXDBC = new INTEXDBC(OracleDB, proxy);
            // Holds one string column per date bound. GetVK02 reads these exact column names from
            // the row.
            tableUI = new DataTable("UIData");
            tableUI.Columns.Add("FROMDNDATE", typeof(string));
            tableUI.Columns.Add("ENDDNDATE", typeof(string));
            tableUI.Columns.Add("FROMDATE", typeof(string));
            tableUI.Columns.Add("ENDDATE", typeof(string));
        }

        private void InitDataBinding()
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The row is created but never added to tableUI; it only carries the four filter
            // values. If a query runs before this, dwUI is null and the resulting exception is
            // logged.
            try
            {
                //Binding instance table
                dwUI = tableUI.NewRow();
                InitDataBinding();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }



        }

        private void btnQuery_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataSet ds;
                using (LongOperation nonUiActivity = new LongOperation(this, "读取符合条件的记录"))
                {

                    // Clearing the old result and accepting the changes empties setUI, so the
                    // Merge below does not mix old rows with new ones.
                    setUI.Clear();
                    setUI.AcceptChanges();
                 

                    // With no picker set, the filter becomes delivery date > 0 and <= 99999999 and
                    // creation date >= 20000000 and <= 99999999. Rows whose delivery date is 0
                    // therefore never appear.
                    if (fromdndate == "") {
                        fromdndate = "0";                   
                    }
                    if (enddndate == "")
                    {
                        enddndate = "99999999";
                    }
                    if (fromdate == "")
                    {
                        fromdate = "20000000";
                    }
                    if (enddate == "")
                    {
                        enddate = "99999999";
                    }

                    dwUI["FROMDNDATE"] = fromdndate;
                    dwUI["ENDDNDATE"] = enddndate;
                    dwUI["FROMDATE"] = fromdate;
                    dwUI["ENDDATE"] = enddate;
                    // Returns an empty DataSet when any value is not an integer. In that case
                    // Tables["WASTAMM"] is null and the grid shows nothing.
                    ds = m_Data.BuildPELVEDORData(dwUI);
                    setUI.Merge(ds);
                    // The grid binds to the table that GetVK02 renames to WASTAMM.
                    MasterDg.DataContext = setUI.Tables["WASTAMM"];

                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnEXCEL_Click(object sender, RoutedEventArgs e)
        {

                // Exports whatever setUI holds from the last query, so a query has to run first
                // for the file to contain data.
                m_DataX = new PELVEDORData(dicParamater);
                // Keeps the Excel window hidden while the workbook is built.
                m_DataX.exAgent._app.Visible = false;
                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = proxy;
                PELVEDORReport optRpt = new PELVEDORReport(dicParamater);

                optRpt.dsSource = setUI;
                optRpt.PrintType = "OpenExcel";
                optRpt.exAgent = m_DataX.exAgent;
                optRpt.WriteExcelReport("OpenExcel");
                  
         

        }


        /// <summary>
        /// Pressing Enter runs the same query as the button. Null arguments are fine because
        /// btnQuery_Click reads neither.
        /// </summary>
        private void txtART_KeyUp(Object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            btnQuery_Click(null, null);
        }
  

        private void FROM_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Each picker handler clears its field first. If GetDate throws, the field stays
                // empty and the query falls back to that bound's default.
                fromdndate = "";
                fromdndate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void END_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                enddndate = "";
                enddndate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void END_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                enddate = "";
                enddate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void FROM_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                fromdate = "";
                fromdate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }


    }
}
