// STAND-IN for the maker's library Criptografia, which can't be had here.
// Symmetric AES through .NET's own System.Security.Cryptography, with only the members the project calls.
// _ObtenerLicencia, which decodes a licence in the real library, always refuses: it returns no licence.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Criptografia
{
    public class Criptografia
    {
        private readonly string _cClave;

        public Criptografia()
        {
            _cClave = _GenerateDefaultKey("", "Criptografia");
        }

        /// <summary>
        /// Clave derivada de la licencia y de una semilla (SHA-256 en hexadecimal).
        /// </summary>
        public static string _GenerateDefaultKey(string tcLicencia, string tcSemilla)
        {
            using (SHA256 loSha = SHA256.Create())
            {
                byte[] laHash = loSha.ComputeHash(Encoding.UTF8.GetBytes((tcLicencia ?? "") + "|" + (tcSemilla ?? "")));
                return BitConverter.ToString(laHash).Replace("-", "");
            }
        }

        /// <summary>
        /// Siempre rehúsa: este sustituto no descifra licencias.
        /// </summary>
        public static string _ObtenerLicencia(string tcLicencia, string tcClave, string tcClave2)
        {
            return "";
        }

        public string EncriptaSimetricaAES(string tcTexto)
        {
            return Cifrar(tcTexto ?? "", _cClave);
        }

        public string DesencriptaSimetricaAES(string tcTexto)
        {
            return DesencriptaSimetricaAES(tcTexto, _cClave);
        }

        /// <summary>
        /// "" cuando el texto no está cifrado con esa clave.
        /// </summary>
        public string DesencriptaSimetricaAES(string tcTexto, string tcClave)
        {
            try
            {
                byte[] laDatos = Convert.FromBase64String(tcTexto);
                using (Aes loAes = CrearAes(tcClave))
                {
                    byte[] laIv = new byte[16];
                    Array.Copy(laDatos, laIv, 16);
                    loAes.IV = laIv;
                    using (ICryptoTransform loDescifrador = loAes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(loDescifrador.TransformFinalBlock(laDatos, 16, laDatos.Length - 16));
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string Cifrar(string tcTexto, string tcClave)
        {
            using (Aes loAes = CrearAes(tcClave))
            {
                loAes.GenerateIV();
                using (ICryptoTransform loCifrador = loAes.CreateEncryptor())
                {
                    byte[] laTexto = Encoding.UTF8.GetBytes(tcTexto);
                    byte[] laCifrado = loCifrador.TransformFinalBlock(laTexto, 0, laTexto.Length);
                    byte[] laDatos = new byte[16 + laCifrado.Length];
                    Array.Copy(loAes.IV, laDatos, 16);
                    Array.Copy(laCifrado, 0, laDatos, 16, laCifrado.Length);
                    return Convert.ToBase64String(laDatos);
                }
            }
        }

        private static Aes CrearAes(string tcClave)
        {
            Aes loAes = Aes.Create();
            using (SHA256 loSha = SHA256.Create())
            {
                loAes.Key = loSha.ComputeHash(Encoding.UTF8.GetBytes(tcClave ?? ""));
            }
            return loAes;
        }
    }
}
