/*
 * Checks the PELVEDOR query and Excel export against the database that the report service client
 * reads. xUnit runs the constructor before each test, so every test starts from the same seeded
 * rows. Query builds a row of date bounds and merges whatever BuildPELVEDORData returns. The tests
 * check the counts per staff and customer, the result for a bound that is not an integer, and the
 * workbook the export writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Text;
using MySqlConnector;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using WPFExcelReport;
using Xunit;

/// <summary>
/// The screen's query and export, joined as PELVEDOR joins them, on the MariaDB stand-in of the
/// report service.
/// </summary>
public class PELVEDORTests
{
    /// <summary>
    /// This is the database the client in Query runs its SQL on, so the rows inserted here are the
    /// rows the screen's SQL reads.
    /// </summary>
    private const string ConnectionString = "Server=localhost;Database=intex;User ID=intex;Password=intex";

    public PELVEDORTests()
    {
        // Emptying all three tables first means the counts below come only from this constructor's
        // inserts.
        Execute("DELETE FROM VKPOS; DELETE FROM KDSTAMM; DELETE FROM HRSTAMM");
        // The names are stored as Gb2312 text, but the assertions expect the original text back,
        // so the query path must undo that encoding.
        Execute("INSERT INTO HRSTAMM VALUES ('00', 'S1', @p0), ('00', 'S2', @p1)", Gb2312("张三"), Gb2312("李四"));
        Execute("INSERT INTO KDSTAMM VALUES ('00', 'K1', @p0), ('00', 'K2', @p1)", Gb2312("华纺"), Gb2312("丝绸"));
        // S1/K1: 4 NEW, 1 REH and 1 REG, three of them late.
        Order("K1", "S1", "", "H1", "NEW", 20240201, 20240201, 20240110);
        // Its completion date, 20240301, is later than its delivery date, 20240201; it still
        // counts as one of the six.
        Order("K1", "S1", "", "Y1", "NEW", 20240201, 20240301, 20240110);
        Order("K1", "S1", "", "H1", "NEW", 20240201, 20240201, 20240110);
        Order("K1", "S1", "", "H1", "NEW", 20240201, 20240101, 20240110);
        // The REH and REG rows add to the four NEW rows for a total of 6.
        Order("K1", "S1", "", "H1", "REH", 20240201, 20240101, 20240110);
        Order("K1", "S1", "", "H1", "REG", 20240201, 20240101, 20240110);
        // S2/K2: a single REG, on time.
        Order("K2", "S2", "", "Y2", "REG", 20240301, 20240301, 20240110);
        // Left out: delivery on the lower bound, order date outside, VKPSA AJ, order kind K.
        Order("K1", "S1", "", "H1", "NEW", 20240100, 20240100, 20240110);
        // The order date 20231231 is one day before the FROMDATE bound 20240101 set in Query, so
        // this row stays out of the total of 6.
        Order("K1", "S1", "", "H1", "NEW", 20240201, 20240201, 20231231);
        // This row is the same as a counted row except that its sa is AJ, and the total of 6 shows
        // that the query drops it.
        Order("K1", "S1", "AJ", "H1", "NEW", 20240201, 20240201, 20240110);
        // With kind K1, this row is also left out of the total of 6.
        Order("K1", "S1", "", "K1", "NEW", 20240201, 20240201, 20240110);
    }

    private static void Execute(string sql, params object[] values)
    {
        using (MySqlConnection connection = new MySqlConnection(ConnectionString))
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The GB2312 bytes of the name as Latin-1 text, as the real server keeps names.
    /// </summary>
    private static string Gb2312(string name)
    {
        // ISO-8859-1 maps each byte to one char, so the string carries the GB2312 bytes unchanged.
        return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(name));
    }

    /// <summary>
    /// Dates go in as yyyyMMdd integers, the same shape that GetDate produces.
    /// </summary>
    private static void Order(string customer, string staff, string sa, string kind, string type, int delivery, int done, int ordered)
    {
        Execute("INSERT INTO VKPOS VALUES ('00', @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
            customer, staff, sa, kind, type, delivery, done, ordered);
    }

    private static DataSet Query(string fromDelivery)
    {
        PELVEDORData data = new PELVEDORData();
        data.OracleDB = new OracleConnection();
        // The SQL built by BuildPELVEDORData goes through this client and therefore runs on the
        // rows seeded above.
        data.proxy = new IntexReptServBLClient(ConnectionString);
        DataTable tableUI = new DataTable("UIData");
        foreach (string column in new[] { "FROMDNDATE", "ENDDNDATE", "FROMDATE", "ENDDATE" })
            tableUI.Columns.Add(column, typeof(string));
        DataRow dwUI = tableUI.NewRow();
        // Only the lower delivery bound changes between tests. 20240100 is not a real date, but as
        // a number it sits just below every January delivery.
        dwUI.ItemArray = new object[] { fromDelivery, "20241231", "20240101", "20241231" };
        DataSet setUI = new DataSet();
        // Merging into a fresh DataSet lets tests look up tables by name, as they do with WASTAMM.
        setUI.Merge(data.BuildPELVEDORData(dwUI));
        return setUI;
    }

    [Fact]
    public void QueryCountsOrdersPerStaffAndCustomer()
    {
        DataTable table = Query("20240100").Tables["WASTAMM"];
        Assert.Equal(2, table.Rows.Count);
        DataRow first = table.Select("STAFF = '张三'")[0];
        // Counts come back as decimals (6m, not 6), since the client keeps the database column
        // types. Percentages come back as text with two decimals, except for the plain "0%".
        Assert.Equal(new object[] { "张三", "华纺", 6m, 1m, 4m, 1m, 3m, 4m, "50.00%", "80.00%" }, first.ItemArray);
        DataRow second = table.Select("STAFF = '李四'")[0];
        Assert.Equal(new object[] { "李四", "丝绸", 1m, 1m, 0m, 0m, 1m, 0m, "100.00%", "0%" }, second.ItemArray);
    }

    [Fact]
    public void BoundThatIsNoIntegerGivesEmptyDataSet()
    {
        // A bound that is not an integer must give a DataSet with no tables, not an exception.
        Assert.Empty(Query("2024-01-00").Tables);
    }

    [Fact]
    public void ExportWritesTheQueryIntoTheReportFolder()
    {
        // A new GUID folder as ROOTDRIVE keeps this run's files apart from other runs, and the
        // test deletes it at the end.
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Dictionary<string, object> dicParamater = new Dictionary<string, object>
        {
            { "Company", "EVBEREL" }, { "ExcelFile", "EVBERELReport.xls" }, { "ROOTDRIVE", root }
        };
        PELVEDORData dataX = new PELVEDORData(dicParamater);
        dataX.exAgent._app.Visible = false;
        PELVEDORReport report = new PELVEDORReport(dicParamater);
        report.dsSource = Query("20240100");
        report.PrintType = "OpenExcel";
        // The report writes through dataX's agent, so the Visible setting above applies to the
        // export.
        report.exAgent = dataX.exAgent;
        report.WriteExcelReport("OpenExcel");

        string file = Path.Combine(root, "手样统计", "手样统计" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
        ISheet sheet;
        using (FileStream stream = File.OpenRead(file))
            sheet = new HSSFWorkbook(stream).GetSheetAt(0);
        // Cell A1 stays empty and data starts at row index 2. The order of the two staff rows is
        // not fixed, so the row is picked by its first cell.
        Assert.Equal("", sheet.GetRow(0).GetCell(0).ToString());
        IRow row = sheet.GetRow(sheet.GetRow(2).GetCell(0).StringCellValue == "张三" ? 2 : 3);
        Assert.Equal("华纺", row.GetCell(1).StringCellValue);
        // The export reorders the DataSet's 6,1,4,1,3,4 into 4,1,1,6,3,4 and writes them as
        // numeric cells from column C.
        double[] counts = { 4, 1, 1, 6, 3, 4 };
        for (int i = 0; i < counts.Length; i++)
            Assert.Equal(counts[i], row.GetCell(2 + i).NumericCellValue);
        Assert.Equal("50.00%", row.GetCell(8).StringCellValue);
        Assert.Equal("80.00%", row.GetCell(9).StringCellValue);
        // Only indexes 2 and 3 hold data, so no row exists at index 4.
        Assert.Null(sheet.GetRow(4));
        Directory.Delete(root, true);
    }
}
