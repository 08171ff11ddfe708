using System;
using System.Globalization;

namespace BELROVEL.Hardware.Tests
{
    // Makes a call as a server running under a culture with a comma decimal separator would, then puts the culture back.
    static class CommaCulture
    {
        /// <summary>
        /// The call must finish its work inside; a lazy sequence would be read after the culture is
        /// put back.
        /// </summary>
        public static T Run<T>(Func<T> call)
        {
            CultureInfo before = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                return call();
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }
    }
}
