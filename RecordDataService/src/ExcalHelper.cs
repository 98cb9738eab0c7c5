/*
 * Converts between DataTable objects and .xls workbooks using NPOI's HSSF classes. Export builds a
 * sheet in memory: a header row of column names, then one row per DataRow with every value written
 * as text. The public overload then sends the bytes to the current HTTP response as an attachment
 * and ends the response. Import reads a named sheet, takes column names from a chosen header row,
 * and copies each later row as strings.
 */
using System.Linq;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using System.Web;
namespace RecordDataService
{
    public class ExcalHelper
    {
        #region 导出Excal方法
        /// <summary>
        /// Cell index equals the DataColumn ordinal, and data rows start at sheet row 1, under the
        /// header.
        /// </summary>
        static Stream ExportDataTableToExcel(DataTable sourceTable, string sheetName)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            MemoryStream ms = new MemoryStream();
            HSSFSheet sheet = (HSSFSheet)workbook.CreateSheet(sheetName);
            HSSFRow headerRow = (HSSFRow)sheet.CreateRow(0);

            // handling header.
            foreach (DataColumn column in sourceTable.Columns)
                headerRow.CreateCell(column.Ordinal).SetCellValue(column.ColumnName);

            // handling value.
            int rowIndex = 1;

            foreach (DataRow row in sourceTable.Rows)
            {
                HSSFRow dataRow = (HSSFRow)sheet.CreateRow(rowIndex);

                foreach (DataColumn column in sourceTable.Columns)
                {

                    // Every value is stored through ToString, so numbers and dates become text
                    // cells and DBNull becomes an empty string.
                    dataRow.CreateCell(column.Ordinal).SetCellValue(row[column].ToString());
                }

                rowIndex++;
            }
            workbook.Write(ms);
            ms.Flush();
            // The stream is rewound so readers start at the first byte; ToArray, used by the
            // caller, copies the whole buffer regardless of position.
            ms.Position = 0;

            sheet = null;
            headerRow = null;
            workbook = null;

            return ms;
        }


        #endregion

        #region 导出
        public static void ExportDataTableToExcel(DataTable sourceTable, string fileName, string sheetName)
        {

            MemoryStream ms = ExportDataTableToExcel(sourceTable, sheetName) as MemoryStream;
            // ".xls" is appended to fileName, so callers pass the name without an extension.
            HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment;filename=" + fileName + ".xls");
            HttpContext.Current.Response.BinaryWrite(ms.ToArray());
            HttpContext.Current.Response.End();
            ms.Close();
            ms = null;



        }
        #endregion



        #region 导入
        public static DataTable RenderDataTableFromExcel(Stream ExcelFileStream, string SheetName, int HeaderRowIndex)
        {
            HSSFWorkbook workbook = new HSSFWorkbook(ExcelFileStream);
            HSSFSheet sheet = (HSSFSheet)workbook.GetSheet(SheetName);

            DataTable table = new DataTable();

            HSSFRow headerRow = (HSSFRow)sheet.GetRow(HeaderRowIndex);
            // LastCellNum is one past the last cell index. For header cells 0 to 4, FirstCellNum
            // is 0 and LastCellNum is 5, which gives five columns.
            int cellCount = headerRow.LastCellNum;
            int i = headerRow.FirstCellNum;
            for (; i < cellCount; i++)
            {
                // A missing header cell becomes an empty column name, which DataTable replaces
                // with a default name such as "Column1".
                DataColumn column = new DataColumn(headerRow.GetCell(i) == null ? string.Empty : headerRow.GetCell(i).StringCellValue);
                table.Columns.Add(column);
            }
            int rowCount = sheet.LastRowNum;
            i = (HeaderRowIndex + 1);
            // LastRowNum is the zero-based index of the last row, hence <=; rows that were never
            // written come back null and are skipped.
            for (; i <= sheet.LastRowNum; i++)
            {
                HSSFRow row = (HSSFRow)sheet.GetRow(i);
                if (row == null)
                    continue;
                DataRow dataRow = table.NewRow();
                for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                    if (row.GetCell(j) != null)
                        dataRow[j - headerRow.FirstCellNum] = row.GetCell(j).ToString();

                table.Rows.Add(dataRow);
            }

            // The caller's stream is closed here, so it cannot be read again after import.
            ExcelFileStream.Close();
            workbook = null;
            sheet = null;
            return table;


        }
        #endregion




    }
}
