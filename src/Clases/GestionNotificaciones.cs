/*
 * Writes update notifications into the notifica table of the database named by
 * Params._ComunesPripal, and does nothing when that name is empty. Notifications start from one of
 * two templates, a fixed start notice and a base one that callers fill in, and are saved through
 * main_s50._AddNotificacion, with failures only logged. Before a custom notification is saved, the
 * nombre column is widened to 70 characters if it is shorter. _EliminarNotificaciones removes the
 * start notices again by matching their text.
 */
using System;
using System.Linq;

namespace Instalador.Clases
{
    public class GestionNotificaciones
    {
        public GestionNotificaciones()
        {
        }

        /// <summary>
        /// Unlike _AddNotificacionMensaje, this does not run CheckTable before saving.
        /// </summary>
        public void _AddNotificacionInicio()
        {
            if (string.IsNullOrWhiteSpace(Params._ComunesPripal))
                return;

            if(!main_s50._AddNotificacion(this.NotificacionInicio(), Params._ComunesPripal))
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al crear la notificación de actualización master");
            }
        }

        /// <summary>
        /// Empty or whitespace arguments keep the template defaults, which are empty strings and
        /// "info" for the icon. Notifications built this way have _Presentar false.
        /// </summary>
        public void _AddNotificacionMensaje(string tcMessage, string tcNombre = "", bool tlAccion = false, string tcDatos = "", 
                                string tcLibreria = "", string tcClase = "", 
                                string tcImagen = "", string tcIcono = "")
        {
            if (!Comprobar())
                return;

            Notificacion oNotifica = this.NotificacionBase();
            oNotifica._Descrip = !string.IsNullOrWhiteSpace(tcMessage) ? tcMessage : oNotifica._Descrip;
            oNotifica._Nombre = !string.IsNullOrWhiteSpace(tcNombre) ? tcNombre : oNotifica._Nombre;
            oNotifica._Accion = tlAccion ? true : false;
            oNotifica._Datos = !string.IsNullOrWhiteSpace(tcDatos) ? tcDatos : oNotifica._Datos;
            oNotifica._Libreria = !string.IsNullOrWhiteSpace(tcLibreria) ? tcLibreria : oNotifica._Libreria;
            oNotifica._Clase = !string.IsNullOrWhiteSpace(tcClase) ? tcClase : oNotifica._Clase;
            oNotifica._Imagen = !string.IsNullOrWhiteSpace(tcImagen) ? tcImagen : oNotifica._Imagen;
            oNotifica._Icono = !string.IsNullOrWhiteSpace(tcIcono) ? tcIcono : oNotifica._Icono;
            
            this.AddNotificacion(oNotifica);
        }

        public void _EliminarNotificaciones()
        {
            // These LIKE patterns match the start notice's name and description. The category only
            // matches when Params._NombreProducto begins with "Sage 50".
            string lcWhere = " where categoria like 'Actualización Sage 50%' and " +
                                       "nombre like 'Actualizando Sage 50 a la versión%' and " +
                                       "descrip like 'Proceso de actualización - actualizando Sage 50%'";
            DB.SQLExec("delete from " + DB.SQLDatabaseReal(Params._ComunesPripal, "notifica") +
                                  " " + lcWhere);
        }

        private bool Comprobar()
        {
            if (string.IsNullOrWhiteSpace(Params._ComunesPripal))
                return false;
            return true;
        }

        private void AddNotificacion(Notificacion toNotifica)
        {
            if (toNotifica == null)
                return;

            this.CheckTable();

            if (!main_s50._AddNotificacion(toNotifica, Params._ComunesPripal))
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al crear la notificación de actualización master");
            }
        }

        private Notificacion NotificacionInicio()
        {
            Notificacion oNotificacion = new Notificacion();
            oNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            oNotificacion._Nombre = "Actualizando Sage 50 a la versión " + Params._versionCd;
            oNotificacion._Icono = "info";
            oNotificacion._Datos = "";
            oNotificacion._Permanente = false;
            oNotificacion._Visto = false;
            oNotificacion._Usuario = "";
            oNotificacion._Descrip = "Proceso de actualización - actualizando Sage 50 a la nueva versión";
            oNotificacion._Libreria = "";
            oNotificacion._Clase = "";
            oNotificacion._Accion = false;
            oNotificacion._Imagen = "";
            oNotificacion._Presentar = true;
            oNotificacion._Reiniciar = "";
            return oNotificacion;
        }
        
        private Notificacion NotificacionBase()
        {
            Notificacion oNotificacion = new Notificacion();
            oNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            oNotificacion._Nombre = "Actualizando Sage 50 a la versión " + Params._versionCd;
            oNotificacion._Icono = "info";
            oNotificacion._Datos = "";
            oNotificacion._Permanente = false;
            oNotificacion._Visto = false;
            oNotificacion._Usuario = "";
            oNotificacion._Descrip = "";
            oNotificacion._Libreria = "";
            oNotificacion._Clase = "";
            oNotificacion._Accion = false;
            oNotificacion._Imagen = "";
            oNotificacion._Presentar = false;
            oNotificacion._Reiniciar = "";
            return oNotificacion;
        }

        /// <summary>
        /// The column is widened only when its reported maximum length parses to a value from 1 to
        /// 69. For example, 50 triggers the change, while 70, 80, an empty value or an unparsable
        /// one do not.
        /// </summary>
        private void CheckTable()
        {
            string lcValueInfoColumn = DB._GetInfoColumn(Params._ComunesPripal, "notifica", "nombre", "CHARACTER_MAXIMUM_LENGTH");

            if (string.IsNullOrWhiteSpace(lcValueInfoColumn))
                return;

            int lnInfoColumn = 0;
            int.TryParse(lcValueInfoColumn, out lnInfoColumn);

            if (lnInfoColumn == 0 || lnInfoColumn >= 70)
                return;

            // 1. Eliminar el indice
            string lcSqlDecl = "USE [" + Params._ComunesPripal + "];" + Environment.NewLine;
            DB.SQLExec(lcSqlDecl +
                    "DROP INDEX [dbo].[notifica].[nombre];" + Environment.NewLine);

            // 1.1. Eliminar el constraint.
            DB.SQLExec(lcSqlDecl +
                    "ALTER TABLE [dbo].[notifica] DROP CONSTRAINT df__" + Params._ComunesPripal.ToLower() + "__notifica__nombre;" + Environment.NewLine);

            // 2. Cambiar columna
            DB.SQLExec(lcSqlDecl +
                    "ALTER TABLE [dbo].[notifica]  " +
                    "ALTER COLUMN [NOMBRE] [char](70) COLLATE Modern_Spanish_CS_AI  NOT NULL;" + Environment.NewLine);

            // 3. Crear indice
            DB.SQLExec(lcSqlDecl +
                    "CREATE NONCLUSTERED INDEX [nombre] ON [" + Params._ComunesPripal + "].[dbo].[notifica] " +
                    "([NOMBRE] ASC)WITH (STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [zallaviai];" + Environment.NewLine);

            // 3.1. Crear constraint.
            DB.SQLExec(lcSqlDecl +
                    "ALTER TABLE[dbo].[notifica] ADD CONSTRAINT[df__" + Params._ComunesPripal.ToUpper() + "__notifica__nombre]  DEFAULT(('')) FOR[NOMBRE];" + Environment.NewLine);
        }
    }
}
