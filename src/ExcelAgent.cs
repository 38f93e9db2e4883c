using System;
using System.Globalization;
using System.IO;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
namespace WPFExcelReport
{
    /// <summary>
    /// Builds .xls workbooks from a template with NPOI; Excel itself is only started to open the
    /// finished file.
    /// </summary>
    public class ExcelAgent
    {
        public class ExcelApplication
        {
            public Boolean Visible;
        }

        public ExcelApplication _app = new ExcelApplication();
        public String Company;
        public String strExcelFile;
        public String FileName = "";
        private IWorkbook workbook;
        private ISheet sheet;

        public void Open(String template)
        {
            using (FileStream stream = File.OpenRead(template))
                workbook = new HSSFWorkbook(stream);
            sheet = workbook.GetSheetAt(0);
        }

        /// <summary>
        /// Names the template's sheet after the report and sets FileName to a temporary path for
        /// the file.
        /// </summary>
        public void CreateNewSheet(String fileName, String standard, String sheetName, String x, String y)
        {
            workbook.SetSheetName(0, sheetName);
            FileName = Path.Combine(Path.GetTempPath(), fileName);
        }

        public void SetCurrentSheet(int index)
        {
            sheet = workbook.GetSheetAt(index - 1);
        }

        private ICell GetCell(int row, int column)
        {
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            return sheetRow.GetCell(column - 1) ?? sheetRow.CreateCell(column - 1);
        }

        /// <summary>
        /// Writes the table's rows, without a header, from the 1-based row and column on.
        /// </summary>
        public void DataTableToExcel(DataTable table, int row, int column)
        {
            for (int r = 0; r < table.Rows.Count; r++)
                for (int c = 0; c < table.Columns.Count; c++)
                    GetCell(row + r, column + c).SetCellValue(table.Rows[r][c].ToString());
        }

        public void SetCellValue(int row, int column, object value, Boolean format)
        {
            if (value is String)
                GetCell(row, column).SetCellValue((String)value);
            else
                GetCell(row, column).SetCellValue(Convert.ToDouble(value));
        }

        /// <summary>
        /// Turns the numeric text in the range into numbers.
        /// </summary>
        public void BatchConvert2Number(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            double number;
            for (int r = firstRow; r <= lastRow; r++)
                for (int c = firstColumn; c <= lastColumn; c++)
                {
                    ICell cell = GetCell(r, c);
                    if (cell.CellType == CellType.String && double.TryParse(cell.StringCellValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        cell.SetCellValue(number);
                }
        }

        public void Save(String file)
        {
            using (FileStream stream = File.Create(file == "" ? FileName : file))
                workbook.Write(stream);
        }

        public void Close()
        {
            workbook.Close();
            workbook = null;
            sheet = null;
        }

        /// <summary>
        /// Lets go of a workbook of that name that is still held, so a new report can take its
        /// place.
        /// </summary>
        public void CheckWorkBook(String name)
        {
            if (workbook != null && Path.GetFileNameWithoutExtension(FileName) == name)
                Close();
        }
    }
}
