namespace Instalador.Clases
{
    /// <summary>
    /// Autoactualización del instalador: la carpeta de descarga sale de [ftpcarpeta] del install.ini.
    /// </summary>
    public class UpdateInstalador : Update
    {
        public override string _Descripcion { get => "Actualización del instalador"; set { } }
        public override string _EtiquetaConfig { get => "[ftpcarpeta]"; set { } }
        public override string _FolderLocal { get => "Instalador"; set { } }
        public override string _FolderProcesTemp { get => Params._NombreInstalarExe; set { } }
    }

    /// <summary>
    /// Autoactualización del actualizador (y de la migración): la carpeta de descarga sale de [FTP_LIBRERIAS] del config.ini del terminal.
    /// </summary>
    public class UpdateActualizador : Update
    {
        public override string _Descripcion { get => "Actualización del actualizador"; set { } }
        public override string _EtiquetaConfig { get => "[FTP_LIBRERIAS]"; set { } }
        public override string _FolderLocal { get => "Actualizador"; set { } }
        public override string _FolderProcesTemp { get => Params._NombreActualizaExe; set { } }
    }
}
