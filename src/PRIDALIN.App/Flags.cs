/*
 * Holds up to 64 bit flags in a long, together with a second long that masks which bits are
 * enabled. Only Value and ToStringBin consult the mask. The set, clear and test methods all work
 * on the raw word. Bit numbers of 64 or more are skipped by setters and read as false by tests.
 * The default mask of -1 enables every bit.
 */
using System;

namespace PRIDALIN.App
{
    /// <summary>
    /// Class obsahuje metody pro prácí s flags
    /// </summary>
    /// <example>
    ///   Flags f;
    ///   f = new Flags(xxx);           // hodnota flag
    ///   f.SetEnabledFlags(7, 8, 15);  // nastavení dovolených bitů pro flags
    ///   f.SetFlag(10)                 // zapnutí bitu
    ///   f.ClearFlag(10)               // Vypnutí bitu
    ///   f.FlagOn(10)                  // čti zapnutí
    ///   f.FlagOff(10)                 // čti vypnutí
    ///   f.OneOfFlagsOn(1,2,4)         // jeden z bitů 1,2,4 je zapnutý
    ///   f.OneOfFlagsOff(1,2,4)        // jeden z bitů 1,2,4 je vypnutý
    ///   f.AllFlagsOn(1,2,4)           // všechny bity jsou zapnuté
    ///   f.AllFlagsOff(1,2,4)          // všechny bity jsou vypnuté
    /// </example>
    public class Flags
    {
        /// <summary>
        /// Raw flag word. It can hold bits outside ef when filled by the constructor, SetFlag or
        /// SetFlags, because none of these apply the mask.
        /// </summary>
        long cw = 0;
        /// <summary>
        /// Mask of enabled bits. It is -1, meaning all 64 bits, until SetEnabledFlags changes it.
        /// </summary>
        long ef = 0;

        public Flags()
        {
            ef = -1;
            cw = 0;
        }

        /// <summary>
        /// Konstruktor Flags
        /// </summary>
        /// <param name="value">Hodnota flags</param>
        public Flags(long value)
        {
            ef = -1;
            cw = value;
        }

        /// <summary>
        /// Nastavení hodnoty Flags. Podle nastavení SetEnabledFlags se ignorují zakazané bity
        /// </summary>
        public virtual long Value
        {
            get
            {
                // Example: cw 0b1011 with ef 0b0011 reads as 3. Bit 3 stays in cw but is hidden
                // here.
                return (cw & ef);
            }
            set
            {
                // The whole word is replaced, so disabled bits are cleared both from the new value
                // and from anything already in cw.
                cw = (value & ef);
            }
        }

        /// <summary>
        /// Nastavení povooelných byte u Flags
        /// </summary>
        /// <param name="Value">Povolené Flags</param>
        public virtual void SetEnabledFlags(long Value)
        {
            // Replaces the mask wholesale. Passing 0 hides every bit from Value.
            this.ef = Value;
        }

        /// <summary>
        /// Nastavení povooelných byte u Flags
        /// </summary>
        /// <param name="bit_numbers">Povolené byty. Od 0 do 63</param>
        public virtual void SetEnabledFlags(params byte[] bit_numbers)
        {
            // The mask is cleared first, so the list replaces earlier settings rather than adding
            // to them. An empty call leaves 0, which disables all bits.
            this.ef = 0;

            if (bit_numbers.Length == 0) return;

            for (int i = 0; i < bit_numbers.Length; i++)
            {
                // A byte is never negative, so only numbers 64 to 255 are filtered out. The 1L
                // literal keeps the shift 64-bit: with an int 1, the shift count is taken modulo
                // 32, so bit 40 would land on bit 8.
                if (bit_numbers[i] >= 0 && bit_numbers[i] < 64)
                    this.ef |= 1L << bit_numbers[i];
            }
        }

        /// <summary>
        /// Nastavení flags
        /// </summary>
        /// <param name="bit_number">Pozice bitu spravné povolenému nastavení</param>
        public virtual void SetFlag(byte bit_number)
        {
            // Sets the bit in cw without checking ef. If the bit is disabled, Value still hides
            // it.
            if (bit_number >= 0 && bit_number < 64)
                this.cw |= 1L << bit_number;
        }

        /// <summary>
        /// Smazání flags
        /// </summary>
        /// <param name="bit_number">Pozice bitu spravné povolenému nastavení</param>
        public virtual void ClearFlag(byte bit_number)
        {
            // ~(1L << n) has every bit set except n, so the AND clears bit n alone. For example, n
            // = 2 applied to 0b111 gives 0b011.
            if (bit_number >= 0 && bit_number < 64)
                this.cw &= ~(1L << bit_number);
        }

        /// <summary>
        /// Nastavení více flag
        /// </summary>
        /// <param name="bit_numbers">Pozice bitu spravné povolenému nastavení</param>
        public virtual void SetFlags(params byte[] bit_numbers)
        {
            // An empty list changes nothing, and invalid numbers in the list are skipped one by
            // one.
            if (bit_numbers.Length == 0) return;

            for (int i = 0; i < bit_numbers.Length; i++)
            {
                if (bit_numbers[i] >= 0 && bit_numbers[i] < 64)
                    this.cw |= 1L << bit_numbers[i];
            }
        }

        /// <summary>
        /// Smazání více flag
        /// </summary>
        /// <param name="bit_numbers">Pozice bitu spravné povolenému nastavení</param>
        public virtual void ClearFlags(params byte[] bit_numbers)
        {
            if (bit_numbers.Length == 0) return;

            for (int i = 0; i < bit_numbers.Length; i++)
            {
                if (bit_numbers[i] >= 0 && bit_numbers[i] < 64)
                    this.cw &= ~(1L << bit_numbers[i]);
            }
        }
        /// <summary>
        /// Test nastavení flag
        /// </summary>
        /// <param name="bit_number">Pozice bitu spravné povolenému nastavení</param>
        /// <returns>true - Flag je nastaven, false - Flag není nastaven</returns>
        public virtual bool FlagOn(byte bit_number)
        {
            // Reads cw directly, not Value, so a set bit that is disabled still reports true.
            return (bit_number >= 0 && bit_number < 64) ? ((cw >> bit_number) & 1) == 1 : false;
        }

        /// <summary>
        /// Test smazání flag
        /// </summary>
        /// <param name="bit_number">Pozice bitu spravné povolenému nastavení</param>
        /// <returns>true - Flag je smazaný, false - Flag není smazaný</returns>
        public virtual bool FlagOff(byte bit_number)
        {
            // Out-of-range numbers also return false here, so FlagOff(70) and FlagOn(70) are both
            // false.
            return (bit_number >= 0 && bit_number < 64) ? ((cw >> bit_number) & 1) == 0 : false;
        }

        /// <summary>
        /// Test na jeden z více flag
        /// </summary>
        /// <param name="bit_numbers">Pozice bitu spravné povolenému nastavení</param>
        /// <returns>true - Alespň jeden flag je nastaven, false - Žádný flag v seznamu není nastaven</returns>
        public virtual bool OneOfFlagsOn(params byte[] bit_numbers)
        {
            // Stops at the first set bit. Out-of-range numbers count as not set, and an empty list
            // returns false.
            bool result = false;
            int i = 0;
            if (bit_numbers.Length > 0)
                while (i < bit_numbers.Length)
                {
                    result = (bit_numbers[i] >= 0 && bit_numbers[i] < 64) ? ((cw >> bit_numbers[i]) & 1) == 1 : false;
                    if (result == true)
                        break;
                    i++;
                }
            return result;
        }

        /// <summary>
        /// Test na smazání jeden z více flag
        /// </summary>
        /// <param name="bit_numbers">Pozice bitu spravné povolenému nastavení</param>
        /// <returns>true - Alespň jeden flag je smazaný, false - Žádný flag v seznamu není smazaný</returns>
        public virtual bool OneOfFlagsOff(params byte[] bit_numbers)
        {
            bool result = false;
            int i = 0;
            if (bit_numbers.Length > 0)
                while (i < bit_numbers.Length)
                {
                    // Out-of-range numbers count as not cleared, so they never make this method
                    // return true.
                    result = (bit_numbers[i] >= 0 && bit_numbers[i] < 64) ? ((cw >> bit_numbers[i]) & 1) == 0 : false;
                    if (result == true)
                        break;
                    i++;
                }
            return result;
        }

        /// <summary>
        /// Test nastavení všech flag
        /// </summary>
        /// <param name="bit_numbers">Pozice bitu spravné povolenému nastavení</param>
        /// <returns>true - Všechny flags jsou nastaven, false - Alespň jeden flag v seznam není nastaven</returns>
        public virtual bool AllFlagsOn(params byte[] bit_numbers)
        {
            bool result = false;
            int i = 0;
            if (bit_numbers.Length > 0)
                while (i < bit_numbers.Length)
                {
                    result = (bit_numbers[i] >= 0 && bit_numbers[i] < 64) ? ((cw >> bit_numbers[i]) & 1) == 1 : false;
                    if (!result)
                        break;
                    i++;
                }
            // The result depends on whether the loop reached the end without breaking. An empty
            // list leaves i = 0 >= 0 and returns true, while any out-of-range number fails the
            // check.
            return i >= bit_numbers.Length;
        }

        /// <summary>
        /// Test smazání všech nastavených flag
        /// </summary>
        /// <param name="bit_numbers">Pozice bitu spravné povolenému nastavení</param>
        /// <returns>true - Všechny flags jsou smazaný, false - Alespň jeden flag v seznam není smazaný</returns>
        public virtual bool AllFlagsOff(params byte[] bit_numbers)
        {
            bool result = false;
            int i = 0;
            if (bit_numbers.Length > 0)
                while (i < bit_numbers.Length)
                {
                    result = (bit_numbers[i] >= 0 && bit_numbers[i] < 64) ? ((cw >> bit_numbers[i]) & 1) == 0 : false;
                    if (!result)
                        break;
                    i++;
                }
            // Same rule as AllFlagsOn: an empty list returns true, and one set or out-of-range bit
            // returns false.
            return i >= bit_numbers.Length;
        }

        /// <summary>
        /// Konverze flags na string
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Prints the raw cw, including disabled bits, which is the same output as ToStringDec.
            return this.cw.ToString();
        }

        /// <summary>
        /// Vrací hodnotu flags v desítkové soustavě
        /// </summary>
        /// <returns>String</returns>
        public string ToStringDec()
        {
            return this.cw.ToString();
        }

        /// <summary>
        /// Vrací hodnotu flags v hexa soustavě
        /// </summary>
        /// <returns>String</returns>
        public string ToStringHex()
        {
            // A negative word prints in two's complement, for example -1 gives FFFFFFFFFFFFFFFF.
            return this.cw.ToString("X");
        }

        /// <summary>
        /// Vrací hodnotu flags v binární soustavě
        /// </summary>
        /// <returns>String</returns>
        public string ToStringBin()
        {
            string s = "";
            // Each character is prepended, so bit 63 ends up first. Disabled positions show X.
            // Example: ef 0b0110 with cw 0b0100 ends in "X10X", preceded by 60 more X characters.
            for (int i = 0; i < 64; i++)
            {
                switch ((ef >> i) & 1)
                {
                    case 0: s = "X" + s;
                        break;
                    case 1: s = (((cw >> i) & 1) == 0) ? "0" + s : "1" + s;
                        break;
                    default:
                        s = "?" + s;
                        break;
                }
            }
            return s;
        }
    }
}
