/*
 * Builds the report data: GetVK02 checks that the four filter values are integers, splices them
 * into one grouped SQL query sent through the inherited Connect2Proxy, renames the result table to
 * WASTAMM and re-decodes the staff and customer names. BuildPELVEDORData wraps GetVK02 and is what
 * the screen calls. Errors are logged, and an empty DataSet is returned instead of an exception
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using ReflectionStudio.Core.Events;
using System.Data.OracleClient;
using System.Diagnostics;
using ReflectionStudio.Core.Helpers;
namespace WPFExcelReport
{
    public class PELVEDORData : BaseFunction
    {


        public PELVEDORData()
        {
        }

        /// <summary>
        /// The screen uses this constructor for export, passing the settings through to
        /// BaseFunction.
        /// </summary>
        public PELVEDORData(Dictionary<String, Object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }

        public DataSet GetVK02(DataRow dwUI)
        {
            DataSet ds;
            DataSet dmyData = new DataSet();
            String strTableName = "WASTAMM";


            // In the query, the delivery bound excludes its lower value (>) and includes its upper
            // one. The creation bound includes both ends.
            String strFROMDNDATE=dwUI["FROMDNDATE"].ToString().Trim();
            String strENDDNDATE = dwUI["ENDDNDATE"].ToString().Trim();
            String strFROMDATE = dwUI["FROMDATE"].ToString().Trim();
            String strENDDATE = dwUI["ENDDATE"].ToString().Trim();                  

            // The values are concatenated into the SQL text, so each must parse as a whole
            // integer. Any failure, including an empty string, returns a DataSet with no tables.
            if (!IsNumber(strFROMDNDATE) || !IsNumber(strENDDNDATE) || !IsNumber(strFROMDATE) || !IsNumber(strENDDATE))
            {
                return dmyData;
            }

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // The query keeps rows where VKPSA is not 'AJ' and VKPAUFKRS starts with H or Y,
                // and counts VKPPOSTYP values NEW, REG, REC and REH. NORQTY is 1 when VKPLIEFTERM
                // is today or later, or VKPVERZTERM3 is not before it. Per staff and customer,
                // ONCEQTY is NEW+REH minus REG+REC, floored at 0, and ONCERATE divides it by
                // NEW+REH ('N/A' when that sum is 0). Example: NEW 3, REH 1, REG 1 gives ONCEQTY 3
                // and ONCERATE 75%.
                orlReadCommand.CommandText =
                    "SELECT STAFF,KDKNAME,SUM(TOTQTY) AS TOTQTY,SUM(FGREQTY+FCREQTY) AS FREQTY,  SUM(NEWQTY) AS NEWQTY,SUM(CREQTY) AS CREQTY,SUM(NORQTY) AS NORQTY,  (case when SUM(FGREQTY + FCREQTY) >SUM(NEWQTY) + SUM(CREQTY) then 0   else SUM(NEWQTY) + SUM(CREQTY) - SUM(FGREQTY + FCREQTY)end) AS ONCEQTY,   ROUND(SUM(NORQTY) / SUM(TOTQTY), 2) * 100 || '%' AS NORRATE,  (case when SUM(FGREQTY + FCREQTY)>(SUM(NEWQTY) + SUM(CREQTY)) then   '0%' else (case when (SUM(NEWQTY) + SUM(CREQTY))=0 then 'N/A' ELSE   ROUND((SUM(NEWQTY) + SUM(CREQTY) - SUM(FGREQTY + FCREQTY)) /   (SUM(NEWQTY) + SUM(CREQTY)),2) * 100 || '%' END)end) AS ONCERATE  FROM (SELECT A.VKPSACHBE,TRIM(C.HRNNAME) AS STAFF,  B.KDKNAME,1 AS TOTQTY,DECODE(A.VKPPOSTYP,'NEW',1,0) AS NEWQTY,  DECODE(A.VKPPOSTYP,'REG',1,0) AS FGREQTY,DECODE(A.VKPPOSTYP,'REC',1,0) AS FCREQTY,  DECODE(A.VKPPOSTYP,'REH',1,0) AS CREQTY,  (CASE WHEN VKPLIEFTERM >= TO_CHAR(SYSDATE,'YYYYMMDD') THEN 1  ELSE (case when A.VKPVERZTERM3 - A.VKPLIEFTERM >= 0 THEN  1 ELSE 0 END) end )AS NORQTY,  DECODE(A.VKPLIEFTERM,0,'UNTIME','TIMEING') AS SCHE  FROM VKPOS A,KDSTAMM B,HRSTAMM C  WHERE A.VKPSA <>'AJ' AND (A.VKPAUFKRS LIKE 'H%' OR A.VKPAUFKRS LIKE 'Y%')  AND A.VKPMANDANT = B.KDMANDANT AND A.VKPKUNDNR = B.KDKUNDNR  AND A.VKPMANDANT = C.HRMANDANT AND A.VKPSACHBE = C.HRBENID  AND A.VKPLIEFTERM >"+ strFROMDNDATE + " AND A.VKPLIEFTERM <="+ strENDDNDATE + "  AND A.VKPNEUDAT>="+ strFROMDATE + " AND A.VKPNEUDAT <="+ strENDDATE +" )   GROUP BY STAFF,KDKNAME  order by 1,2 ";


                ds = Connect2Proxy(orlReadCommand);
                if (ds.Tables.Count > 0)
                {
                    // The rename lets both the grid and the report find the table by name.
                    ds.Tables[0].TableName = strTableName;
                    byte[] gb2312Bytes;
                    String myTranslatedString;
                    foreach (DataRow d in ds.Tables[strTableName].Rows)
                    {


                        // ISO-8859-1 maps each character 0–255 to one byte, which turns the name
                        // back into raw bytes. Decoding those bytes as GB2312 rebuilds the
                        // multi-byte text.
                        gb2312Bytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(d["STAFF"].ToString().Trim());

                        myTranslatedString = System.Text.Encoding.GetEncoding("gb2312").GetString(gb2312Bytes);
                        d["STAFF"] = myTranslatedString;

                        gb2312Bytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(d["KDKNAME"].ToString().Trim());

                        myTranslatedString = System.Text.Encoding.GetEncoding("gb2312").GetString(gb2312Bytes);
                        d["KDKNAME"] = myTranslatedString;



                    }



                }
                // If the query throws, this line is skipped and dmyData stays empty.
                dmyData.Merge(ds);

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dmyData;
        }

        private static bool IsNumber(String value)
        {
            long number;
            // With Integer style and InvariantCulture, leading and trailing whitespace and a
            // leading sign are accepted. For example, " -5" passes and "2024-01" fails.
            return long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number);
        }

        public DataSet BuildPELVEDORData(DataRow dwUI)
        {

            DataSet dmyData = new DataSet();
            DataSet vk02Ds;

            try
            {
                // The merge hands the caller a separate DataSet, which stays empty if GetVK02
                // throws.
                vk02Ds = GetVK02(dwUI);
                dmyData.Merge(vk02Ds);

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dmyData;
        }


    }
}
