/*
 * Tests the static DB helper: T-SQL literals and qualified names, connection strings with SQL or
 * Windows login, and a failed connection that leaves a readable message. DbComunes and DbGestion
 * are static and are set during a test, which is one reason the class runs in the shared
 * collection.
 */
using System;
using System.Data.SqlClient;
using Instalador.Clases;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class DBTests
    {
        [Fact]
        public void LiteralesYNombresDeTsql()
        {
            // Embedded single quotes are doubled inside the quoted literal.
            Assert.Equal("'O''Brien'", DB.SQLString("O'Brien"));
            Assert.Equal("12", DB.SQLString(12));
            Assert.Equal("1.5", DB.SQLString(1.5m));
            Assert.Equal("1", DB.SQLString(true));
            Assert.Equal("0", DB.SQLString(false));
            // Booleans become 1 and 0, and null becomes the bare keyword NULL.
            Assert.Equal("NULL", DB.SQLString(null));
            // Dates become 'yyyyMMdd HH:mm:ss', the unseparated form that SQL Server reads the
            // same whatever its language setting.
            Assert.Equal("'20241231 23:59:00'", DB.SQLString(new DateTime(2024, 12, 31, 23, 59, 0)));
            // With length 0 and the trim flag, " 2024 " is trimmed to "2024" and not padded. The
            // next two lines show that a positive length pads "AB" to 4 and cuts "ABCDEF" to 3.
            Assert.Equal("'2024'", DB.SQLString(" 2024 ", 0, ' ', true));
            Assert.Equal("'AB  '", DB.SQLString("AB", 4, ' ', false));
            Assert.Equal("'ABC'", DB.SQLString("ABCDEF", 3, ' ', false));
            Assert.Equal("CASE WHEN a = 1 THEN 1 ELSE 0 END", DB.SQLIif("a = 1", DB.SQLTrue(), DB.SQLFalse()));
            Assert.Equal("ISNULL(LTRIM(RTRIM(x)), '')", DB.SQLNvl(DB.SQLAlltrim("x"), DB.SQLString("")));

            // The database name is trimmed, and both it and the table are bracketed.
            Assert.Equal("[COMU0001].dbo.[VARIABLE]", DB.SQLDatabaseReal(" COMU0001 ", "VARIABLE"));
            DB.DbComunes = "COMU0001";
            DB.DbGestion = "2024AA";
            // The logical names "COMUNES" and "gestion" (case-insensitive) resolve to DbComunes
            // and DbGestion. Any other name is used as written.
            Assert.Equal("[COMU0001].dbo.[MODULOS]", DB.SQLDatabase("COMUNES", "MODULOS"));
            Assert.Equal("[2024AA].dbo.[empresa]", DB.SQLDatabase("gestion", "empresa"));
            Assert.Equal("[ZALLAVIASYS].dbo.[GRUPOSEMP]", DB.SQLDatabase("ZALLAVIASYS", "GRUPOSEMP"));
        }

        [Fact]
        public void CadenaDeConexionConUsuarioSqlOAutenticacionWindows()
        {
            // With port 0 the server stays as given, an empty database falls back to master, and
            // false selects SQL login.
            var loSql = new SqlConnectionStringBuilder(DB._CadenaConexion("PC\\INSTANCIA", "sa", "clave", "", 0, "zallavia", false));
            Assert.Equal("PC\\INSTANCIA", loSql.DataSource);
            Assert.Equal("master", loSql.InitialCatalog);
            Assert.Equal("sa", loSql.UserID);
            Assert.Equal("clave", loSql.Password);
            Assert.False(loSql.IntegratedSecurity);

            // A nonzero port is appended after a comma, and Windows authentication leaves the user
            // id empty.
            var loWin = new SqlConnectionStringBuilder(DB._CadenaConexion("PC", "sa", "clave", "COMU0001", 1433, "zallavia", true));
            Assert.Equal("PC,1433", loWin.DataSource);
            Assert.Equal("COMU0001", loWin.InitialCatalog);
            Assert.True(loWin.IntegratedSecurity);
            Assert.Equal("", loWin.UserID);
        }

        [Fact]
        public void SinServidorLaConexionFallaConElMensajeDeSqlClient()
        {
            Assert.False(DB.SQLConnect("127.0.0.1,1", "sa", "x", "COMU0001", "master"));
            Assert.NotEqual("", DB.Error_Message);
            // After a failed connect, executing a statement also fails, and the message mentions
            // the connection.
            Assert.False(DB.SQLExec("select 1"));
            Assert.Contains("conexión", DB.Error_Message);
        }
    }
}
