// Stand-in for SecurityStuff of MLSSatelliteWVMRLibrary (the outside MLS library). The stored Earthdata password
// serves a NASA Earthdata sign-in, which this stand-in never makes (it reads local files), so nothing is decrypted:
// DecryptString only wraps the stored text, as it is, in a read-only SecureString so that the callers run.
using System.Security;

namespace MLSSatelliteWVMRLibrary
{
    public static class SecurityStuff
    {
        public static SecureString DecryptString(string encryptedData)
        {
            SecureString secureString = new SecureString();
            foreach (char c in encryptedData)
                secureString.AppendChar(c);
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
