using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Utility-Klasse für Passwort-Sicherheit
/// </summary>
public static class PasswordHelper
{
    private const int Iterationen = 600_000;

    /// <summary>
    /// Hasht ein Passwort mit PBKDF2 (SHA256) und einem zufälligen Salt je Passwort
    /// </summary>
    /// <param name="password">Passwort in Klartext</param>
    /// <returns>"Iterationen.Salt.Hash", Salt und Hash Base64-kodiert</returns>
    public static string HashPassword(string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var hashed = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterationen, HashAlgorithmName.SHA256, 32);
        return $"{Iterationen}.{Convert.ToBase64String(salt)}.{Convert.ToBase64String(hashed)}";
    }

    /// <summary>
    /// Prüft ein Passwort gegen einen gespeicherten Hash; ein alter ungesalzener SHA256-Hash (nur Base64) gilt weiter
    /// </summary>
    public static bool VerifyPassword(string password, string storedHash)
    {
        var teile = storedHash.Split('.');
        if (teile.Length != 3)
            return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password)))), Encoding.ASCII.GetBytes(storedHash));
        var hashed = Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(teile[1]), int.Parse(teile[0]), HashAlgorithmName.SHA256, 32);
        return CryptographicOperations.FixedTimeEquals(hashed, Convert.FromBase64String(teile[2]));
    }
}
