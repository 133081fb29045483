/*
 * Plain data holder whose four public string fields all start as empty strings.
 */
using System;

namespace Instalador.Clases
{
    public class Instalable
    {
        public Instalable () { }
        public String NombreEXE = "";
        public String Checskum = "";
        public string Path = "";
        public string InstalarEn = "";
        

    }

   
}
