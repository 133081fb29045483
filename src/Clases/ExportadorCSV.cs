using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;

namespace Instalador.Clases
{
    /// <summary>
    /// Writes a DataTable to a semicolon-separated UTF-8 file. It is built in a temp file and then
    /// moved to the target path.
    /// </summary>
    public class ExportadorCSV
    {
        //https://www.csvreader.com/csv_format.php
        private const string DELIMITADOR = ";";
        private const string COMILLAS = "\"";
        private StringBuilder _oCsv;

        private DataTable _datos;
        private List<DefinicionCampoExportable> _definiciones;
        public string NombreFichero { get; private set; }
        private readonly string _nombreFicheroDeseado;
        public bool FilaDeEncabezados { get; set; } = true;
        public bool UsarComillas { get; set; } = true;
        private string _cRutaFicheroTemporal = string.Empty;

        public ExportadorCSV(DataTable datos
                             , List<DefinicionCampoExportable> definiciones
                             , string nombreFichero)
        {
            _datos = datos;
            _definiciones = definiciones;
            _nombreFicheroDeseado = nombreFichero;
        }

        public bool Exportar()
        {
            // With no rows, no definitions, or a definition whose source column is missing, it
            // returns false and no file is written.
            if (_datos == null || _datos.Rows.Count == 0) return false;
            if (_definiciones == null || _definiciones.Count == 0) return false;
            if (FaltanNombresOrigenEnDatos()) return false;

            _oCsv = new StringBuilder();

            ObtenerRutaTemporalParaGenerarElFichero();

            if (FilaDeEncabezados)
                AdjuntarAlCsvLosDatosDeCabecera();

            // Rows are written in table order and columns in definition order. Every field,
            // including the last, ends with ';'.
            _datos.AsEnumerable().Cast<DataRow>().ToList().ForEach(loRow => AdjuntarAlCsvLosDatosDeLaFila(loRow));

            // Write and move errors are logged and make Exportar return false. A failed write
            // leaves the target file as it was.
            if (!GrabarFicheroConLasLineasDeDatosObtenidas(_oCsv.ToString())) return false;

            return CopiarFicheroGenerado();
        }

        private bool CopiarFicheroGenerado()
        {
            try
            {
                if (File.Exists(_nombreFicheroDeseado))
                {
                    File.Delete(_nombreFicheroDeseado);
                }
                File.Move(_cRutaFicheroTemporal, _nombreFicheroDeseado);
            }
            catch (System.Exception loEx)
            {
                DB.Registrar_Error(loEx);
                return false;
            }
            return true;
        }

        private void ObtenerRutaTemporalParaGenerarElFichero()
        {
            try
            {
                // GetTempFileName creates an empty .tmp file; only the renamed .csv path is used,
                // and the .tmp file is left behind.
                _cRutaFicheroTemporal = Path.ChangeExtension(Path.GetTempFileName(), "csv");
            }
            catch (System.Exception loEx)
            {
                DB.Registrar_Error(loEx);
            }
        }

        private bool GrabarFicheroConLasLineasDeDatosObtenidas(string contenido)
        {
            try
            {
                File.WriteAllText(_cRutaFicheroTemporal, contenido, Encoding.UTF8);
            }
            catch (System.Exception loEx)
            {
                DB.Registrar_Error(loEx);
                return false;
            }
            return true;
        }

        private bool FaltanNombresOrigenEnDatos()
        {
            return _definiciones.Any(d =>
                !_datos.Columns.Contains(d.NombreOrigen));
        }

        private void AdjuntarAlCsvLosDatosDeCabecera()
        {
            string newLine = string.Empty;
            _definiciones.ForEach(d =>
                newLine += $"{TratamientoComillas(d.NombreDestino)}{DELIMITADOR}"         
             );
            _oCsv.AppendLine(newLine);
        }

        private void AdjuntarAlCsvLosDatosDeLaFila(DataRow row)
        {
            string newLine = string.Empty;
            foreach (var definicion in _definiciones)
            {
                var valor = definicion.Formateador._ToFormatedString(row[definicion.NombreOrigen]);

                var formattedValue = TratamientoComillas(valor);
                newLine += $"{formattedValue}{DELIMITADOR}";                
            }
            _oCsv.AppendLine(newLine);
        }

        private string TratamientoComillas(string texto)
        {
            if (UsarComillas)
            {
                // Quote marks inside the value are doubled, as CSV asks.
                texto = $"{COMILLAS}{texto?.Replace(COMILLAS, COMILLAS + COMILLAS)}{COMILLAS}";
            }
            return texto;
        }
    }

    public class DefinicionCampoExportable
    {
        public string NombreOrigen { get; set; }
        public string NombreDestino { get; set; }
        public CustomCSVFormatter Formateador { get; set; }

        public DefinicionCampoExportable()
        { }
        public DefinicionCampoExportable(string origen, string destino, CustomCSVFormatter formateador)
        {
            NombreOrigen = origen;
            NombreDestino = destino;
            Formateador = formateador;
        }

    }

    public abstract class CustomCSVFormatter
    {
        protected abstract string _ToFormatedStringImpl(object valor);
        public string _ToFormatedString(object valor)
        {
            // DBNull becomes null, so formatters only have to handle null.
            if (valor == DBNull.Value) valor = null;
            return _ToFormatedStringImpl(valor);
        }
    }

    public class CustomTextCSV : CustomCSVFormatter
    {
        public int _Longitud { get; set; }
        public CustomTextCSV(int longitud)
        {
            _Longitud = longitud;
            // Zero is allowed and means no fixed width. Only negatives throw, despite what the
            // message says.
            if (_Longitud.CompareTo(0) < 0)
                throw new NotSupportedException("Longitud para el campo negativa o zero");
        }

        protected override string _ToFormatedStringImpl(object valor)
        {
            var valorTratado = string.Empty;
            if (valor != null) valorTratado = Convert.ToString(valor).Trim();

            if (UsarLongitud())
            {
                // Padded, then cut: with width 5, "ab" gives "ab   " and "abcdefg" gives "abcde".
                valorTratado = valorTratado.PadRight(_Longitud, ' ');
                if (valorTratado.Length > _Longitud) valorTratado = valorTratado.Substring(0, _Longitud);
            }

            //Evitar que el separador sea la propia clave del ';'
            valorTratado = valorTratado.Replace(";", ",");

            return valorTratado;
        }

        private bool UsarLongitud()
        {
            return (_Longitud != 0);
        }
    }

    public class CustomBooleanCSV : CustomCSVFormatter
    {
        public CustomBooleanCSV()
        { }

        protected override string _ToFormatedStringImpl(object valor)
        {
            string lcValor = string.Empty;
            if (valor != null)
                lcValor = Convert.ToString(valor).Trim();

            //Evitar que el separador sea la propia clave del ';'
            lcValor = lcValor.Replace(";", ",");
            
            if (!string.IsNullOrWhiteSpace(lcValor))
            {
                // Only "True" and "False" in any case are mapped to Si and No; other text is
                // passed through.
                if (lcValor.ToLower() == "true")
                    lcValor = "Si";
                else if (lcValor.ToLower() == "false")
                    lcValor = "No";
            }

            return lcValor;

        }
    }

    public class CustomCifCSV : CustomCSVFormatter
    {
        public int _Longitud { get; set; }
        public CustomCifCSV(int longitud)
        {
            _Longitud = longitud;
            // A fixed width is required here, so zero throws as well.
            if (_Longitud.CompareTo(0) <= 0)
                throw new NotSupportedException("Longitud para el campo negativa o zero");
        }

        protected override string _ToFormatedStringImpl(object valor)
        {
            string lcValor = string.Empty;
            if (valor != null) lcValor = Convert.ToString(valor).Trim();

            lcValor = RemoveSpecialCharacters(lcValor);
            lcValor = lcValor.PadRight(_Longitud, ' ');
            if (lcValor.Length > _Longitud) 
                lcValor = lcValor.Substring(0, _Longitud);

            //Evitar que el separador sea la propia clave del ';'
            lcValor = lcValor.Replace(";", ",");

            return lcValor;
        }

        protected string RemoveSpecialCharacters(string tcTexto)
        {
            // Keeps only ASCII letters and digits, ñ and ç: "B-12.345" becomes "B12345". This is
            // done before padding.
            return System.Text.RegularExpressions.Regex.Replace(tcTexto, @"[^a-zñçA-ZÑÇ0-9]+", "");
        }
    }

    public class CustomDecimalCSV : CustomCSVFormatter
    {
        private const string _separadorDecimalDefecto = ",";
        private const int _numeroDeDecimalesDefecto = 2;
        private const int _longitudDefecto = 12;

        public int _Longitud { get; set; } = _longitudDefecto;
        public int _NumeroDeDecimales { get; set; } = _numeroDeDecimalesDefecto;
        public string _SeparadorDecimal { get; set; } = _separadorDecimalDefecto;
        public CustomDecimalCSV(int longitud = _longitudDefecto, int decimales = _numeroDeDecimalesDefecto, string separador = _separadorDecimalDefecto)
        {
            _Longitud = longitud;
            _SeparadorDecimal = separador;
            _NumeroDeDecimales = decimales;
        }

        protected override string _ToFormatedStringImpl(object valor)
        {
            var lcValor = string.Empty;
            // The empty name gives the invariant culture, then decimals and separator are set.
            // With the defaults, 1234.5 becomes "1234,50".
            var culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CreateSpecificCulture("").Clone();
            culture.NumberFormat.NumberDecimalDigits = _NumeroDeDecimales;
            culture.NumberFormat.NumberDecimalSeparator = _SeparadorDecimal;
            // Convert.ToDecimal(null) returns 0, so a NULL value is exported as "0,00". _Longitud
            // is not used.
            return Convert.ToDecimal(valor).ToString("F", culture);
        }
    }

    public class CustomDateCSV : CustomCSVFormatter
    {
        private const string _SeparadorPorDefecto = @"/";
        private const string _formatoPorDefecto = @"dd/MM/yyyy";
        public string _FormatoParaFecha { get; set; } = _formatoPorDefecto;
        public string _Separador { get; set; } = _SeparadorPorDefecto;
        public CustomDateCSV(string dateFormat = _formatoPorDefecto, string separador = _SeparadorPorDefecto)
        {
            _FormatoParaFecha = dateFormat;
            _Separador = separador;
        }

        protected override string _ToFormatedStringImpl(object valor)
        {
            var lcValor = string.Empty;
            if (valor == null || valor == DBNull.Value || (valor is string && string.IsNullOrWhiteSpace((string)valor)))
            {
                // An empty date gives 10 spaces, the width of a dd/MM/yyyy date.
                return lcValor.PadLeft(10, ' ');
            }
            var culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CreateSpecificCulture("").Clone();

            var dtfi = new System.Globalization.DateTimeFormatInfo()
            {
                DateSeparator = "/",
                ShortDatePattern = _FormatoParaFecha,
            };
            culture.DateTimeFormat = dtfi;

            if (valor is string)
                valor = Convert.ToDateTime(valor);

            lcValor = Convert.ToDateTime(valor, culture).ToString("d", culture);

            return lcValor;
        }
    }
}
