using System;
using System.Globalization;

namespace Etabs.Sdk.Tests
{
    /// <summary>Runs a test body under another current culture, to show that text stays invariant.</summary>
    internal static class Culture
    {
        public static void Under(string name, Action body)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                body();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
