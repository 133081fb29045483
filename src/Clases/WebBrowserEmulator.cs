/*
 * Reads and writes this program's value under the current user's FEATURE_BROWSER_EMULATION
 * registry key. _IsBrowserEmulation checks whether that value equals _nIE11, and
 * _SetBrowserEmulationVersion writes it, storing any exception text in _Mensaje_Error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Instalador.Clases
{
    /// <summary>
    /// Hace que el control WebBrowser de este programa dibuje como Internet Explorer 11 (FEATURE_BROWSER_EMULATION del registro).
    /// </summary>
    public class WebBrowserEmulator : IDisposable
    {
        private const string _cClave = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
        private const int _nIE11 = 11001;
        /// <summary>
        /// The registry value name is the executable's file name alone, without its folder.
        /// </summary>
        private readonly string _cPrograma = Path.GetFileName(Application.ExecutablePath);

        public string _Mensaje_Error { get; set; } = "";

        public bool _IsBrowserEmulation()
        {
            using (RegistryKey loKey = Registry.CurrentUser.OpenSubKey(_cClave))
            {
                // A missing key and a missing value (which reads as 0) both give false, as does
                // any number other than _nIE11.
                return loKey != null && Convert.ToInt32(loKey.GetValue(_cPrograma, 0)) == _nIE11;
            }
        }

        public bool _SetBrowserEmulationVersion()
        {
            try
            {
                // CreateSubKey opens the key if it already exists, so an earlier value for this
                // program is overwritten.
                using (RegistryKey loKey = Registry.CurrentUser.CreateSubKey(_cClave))
                {
                    loKey.SetValue(_cPrograma, _nIE11, RegistryValueKind.DWord);
                }
                return true;
            }
            catch (Exception loEx)
            {
                _Mensaje_Error = loEx.Message;
                return false;
            }
        }

        public void Dispose()
        {
        }
    }
}
