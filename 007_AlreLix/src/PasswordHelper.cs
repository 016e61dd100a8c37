using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Utility-Klasse für Passwort-Sicherheit
/// </summary>
public static class PasswordHelper
{
    /// <summary>
    /// Hasht ein Passwort mit SHA256
    /// </summary>
    /// <param name="password">Passwort in Klartext</param>
    /// <returns>Base64-kodierter Hash</returns>
    public static string HashPassword(string password)
    {
        // SHA-256 gives 32 bytes, so the result is always 44 Base64 characters. Equal passwords
        // give equal strings.
        using (var sha256 = SHA256.Create())
        {
            var hashed = sha256.ComputeHash(Encoding.UTF8.GetBytes(password));
            return Convert.ToBase64String(hashed);
        }
    }
}
