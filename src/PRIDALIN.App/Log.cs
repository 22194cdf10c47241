/*
 * Writes timestamped log lines to standard error, filtered per category. Each category has its own
 * destination mask, set through SetDestination, and every call also passes a mask. A line appears
 * only when both masks share the Textbox bit. The sender overloads put the sender's type name in
 * front of the text and then call the core Write.
 */
using System;

namespace PRIDALIN.App
{
    /// <summary>
    /// Protokol aplikace. Radek jde na textovy vystup programu (standard error),
    /// kde se cil kategorie a cil volani potkaji v Textbox.
    /// </summary>
    public class Log
    {
        public enum eCategory
        {
            Info,
            Warning,
            Error,
            Failure,
            Variable
        }

        [Flags]
        public enum eDestination
        {
            none = 0,
            Textbox = 1,
            all = 255
        }

        public string NameAplication = "";

        /// <summary>
        /// Indexed by (int)category, so eCategory values must stay 0..n-1; every entry starts as
        /// none, so nothing is written until SetDestination is called.
        /// </summary>
        private eDestination[] destinations = new eDestination[Enum.GetValues(typeof(eCategory)).Length];

        /// <summary>
        /// Nastaveni cile pro kategorii
        /// </summary>
        public void SetDestination(eCategory category, eDestination destination)
        {
            destinations[(int)category] = destination;
        }

        public void Write(object sender, string method, string text, eCategory category)
        {
            Write((sender == null ? "" : sender.GetType().Name) + "." + method + ": " + text, category, eDestination.all);
        }

        public void Write(object sender, string text, eCategory category, eDestination destination)
        {
            Write((sender == null ? "" : sender.GetType().Name) + ": " + text, category, destination);
        }

        public void Write(string text, eCategory category, eDestination destination)
        {
            // Example: Error set to all (255) and a call with Textbox (1) gives 255 & 1 & 1 = 1,
            // so the line is written; a category left at none gives 0 and the line is dropped.
            if ((destinations[(int)category] & destination & eDestination.Textbox) != 0)
                Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + NameAplication + " [" + category + "] " + text);
        }
    }
}
