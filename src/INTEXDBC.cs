using System.Data.OracleClient;
namespace INTEX.DataBase.Tools
{
    /// <summary>
    /// The database access of the INTEX tables, on the screen's connection and report service.
    /// </summary>
    public class INTEXDBC
    {
        public OracleConnection OracleDB;
        public global::IntexReptServBLClient proxy;

        public INTEXDBC(OracleConnection OracleDB, global::IntexReptServBLClient proxy)
        {
            this.OracleDB = OracleDB;
            this.proxy = proxy;
        }
    }
}
