using System.Collections.Generic;

namespace Instalador.Clases
{

    // Estructura de la clase se usará para guardar la info de ficheros a procesar tanto para copias como para borrados.
    // El Campo <Addon> solo será para borrado. campo se usará para identificar las carpetas que estarán asociadas al addon.
    //      También los vbs que controlan los datos de terminal php

    // El objetivo es poder gestionar los ficheros que pertenezcan a tratados como addon, si no lo están nunca se borrarán.
    // En una nueva instalación no tiene sentido borrar nada, porque no se habrán instalado addons,
    // en una actualización se borrarán los que haya marcados y en una desinstalación
    // siempre que se desinstale una alianza con addon es porque es el único addon que tiene instalado.

    // Cada addon creará un identificador (cadena) que será incluida a la hora de añadir los datos de los addon's.
    // Podemos usar el nombre que se desee siempre que se identifique el addon por dicho nombre.
    // Cada uno incluirá el nombre de los ficheros que pertenecen a su addon.
    // En el caso de las carpetas podemos incluir los ficheros que se instalaran, en cuyo caso no hay problema con fallo de carpetas inexistentes en la desinstalación.


    /// <summary>
    /// Control de los ficheros que se copiaran y se borrarán pues son un addon.
    /// </summary>
    public class ProcesFileInfo
    {
        /// <summary>
        /// Fields are public and unvalidated; any of them can be null when the parameterless
        /// constructor is used.
        /// </summary>
        public string _Archivo;
        public string _RutaDestino;
        public string _Origen;
        public List<string> _Destino;
        public string _CheckSum;
        public string _Addon;

        public ProcesFileInfo()
        {

        }

        /// <summary>
        /// Stores each argument as given; tcDestino is the caller's list instance, so later changes
        /// to that list show up here.
        /// </summary>
        public ProcesFileInfo(string tcArchivo, string tcRutaDestino, string tcOrigen, List<string> tcDestino, string tcChecksum, string tcAddon)
        {
            _Archivo = tcArchivo;
            _RutaDestino = tcRutaDestino;
            _Origen = tcOrigen;
            // The same list reference is kept, not a copy.
            _Destino = tcDestino;
            _CheckSum = tcChecksum;
            _Addon = tcAddon;
        }
    }
}
