using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace LorraRo
{
    /// <summary>
    /// An static class containing extension methods to convert <see cref="SecureString"/> <see cref="string"/> and vice versa.
    /// </summary>
    static class SecureStringExtension
    {
        /// <summary>
        /// Converts the specified secure text secure string to a string.
        /// </summary>
        /// <param name="source">The secure text.</param>
        public static string GetString(this SecureString source)
        {
            // The secure string is copied out with this many chars, so the BSTR length prefix is
            // not read.
            int len = source.Length;
            string result = "";
            var charArray = new char[len];
            IntPtr valuePtr = IntPtr.Zero;

            try
            {
                // A failure here or in the copy returns an empty string rather than throwing.
                valuePtr = Marshal.SecureStringToBSTR(source);
                Marshal.Copy(valuePtr, charArray, 0, len);
                result = string.Join(string.Empty, charArray);
            }
            catch
            {
                return "";
            }
            finally
            {
                // The pointer stays zero if the BSTR was never allocated, so only a real buffer is
                // zeroed and freed.
                if (valuePtr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(valuePtr);
                }
            }

            return result;
        }

        /// <summary>
        /// Secureds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static SecureString Secure(this string value)
        {
            var result = new SecureString();
            // Null, empty or whitespace-only input gives null, not an empty secure string, so
            // callers must check for null.
            if(!string.IsNullOrWhiteSpace(value))
            {
                var chars = value.ToCharArray();
                for (int x = 0; x < chars.Length; x++)
                {
                    var chr = chars[x];
                    result.AppendChar(chr);
                }

                return result;
            }
            else return null;
        }

        /// <summary>
        /// Unsecures the specified value and returns the resulting string.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string Unsecure(this SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero; 

            try 
            { 

                // The unmanaged copy is zeroed and freed in the finally block even when reading it
                // throws.
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);

                return Marshal.PtrToStringUni(valuePtr); 

            } 
            finally 
            { 

                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr); 

            } 
        }
    }
}
