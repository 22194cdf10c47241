// Nahrada (stand-in) knihovny Microsoft.VisualBasic: Debian Mono ji nema a NuGet zadnou
// pro Mono nenabizi. Obsahuje jen to, co volaji soubory GEN (Strings, Conversion, Constants).
using System;

namespace Microsoft.VisualBasic
{
    public enum CompareMethod
    {
        Binary = 0,
        Text = 1
    }

    public static class Constants
    {
        public const string vbCr = "\r";
        public const string vbCrLf = "\r\n";
    }

    public static class Conversion
    {
        public static string Hex(int Number) { return Number.ToString("X"); }
        public static string Hex(ushort Number) { return Number.ToString("X"); }
        public static string Hex(byte Number) { return Number.ToString("X"); }
    }

    public static class Strings
    {
        public static int Len(string Expression)
        {
            return Expression == null ? 0 : Expression.Length;
        }

        public static string Left(string str, int Length)
        {
            if (Length < 0) throw new ArgumentException("Length");
            if (str == null) return "";
            return Length >= str.Length ? str : str.Substring(0, Length);
        }

        public static string Right(string str, int Length)
        {
            if (Length < 0) throw new ArgumentException("Length");
            if (str == null) return "";
            return Length >= str.Length ? str : str.Substring(str.Length - Length);
        }

        public static string Mid(string str, int Start, int Length)
        {
            if (Start < 1 || Length < 0) throw new ArgumentException("Start");
            if (str == null || Start > str.Length) return "";
            return str.Substring(Start - 1, Math.Min(Length, str.Length - Start + 1));
        }

        // pozice od 1, 0 = nenalezeno
        public static int InStr(string String1, string String2, CompareMethod Compare = CompareMethod.Binary)
        {
            if (String1 == null || String1.Length == 0) return 0;
            if (String2 == null || String2.Length == 0) return 1;
            // For Text this stub compares with OrdinalIgnoreCase, while Microsoft.VisualBasic
            // compares culture-aware, ignoring case, kana type and width.
            return String1.IndexOf(String2, Compare == CompareMethod.Text ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) + 1;
        }

        public static int Asc(string String)
        {
            if (String == null || String.Length == 0) throw new ArgumentException("String");
            // This stub returns the UTF-16 code unit, while Microsoft.VisualBasic converts
            // characters above 127 through the current ANSI code page.
            return String[0];
        }
    }
}
