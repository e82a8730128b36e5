/*
 * Builds a lookup from ISO currency code to local currency symbol, once, in the static
 * constructor. It takes the region of every specific culture; GetSymbol then reads from that
 * table.
 */
using System.Collections.Generic;
using System.Globalization;

// ReSharper disable once CheckNamespace
public static class CurrencyCodeMapper
{
    private static readonly Dictionary<string, string> SymbolsByCode;

    static CurrencyCodeMapper()
    {
        SymbolsByCode = new Dictionary<string, string>();

        CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
        RegionInfo[] regioninfo = new RegionInfo[cultures.Length];

        for (int i = 0; i < regioninfo.Length; ++i)
            regioninfo[i] = new RegionInfo(cultures[i].Name);

        foreach (var region in regioninfo)
        {
            // When several regions share a currency code, the first region enumerated supplies the
            // symbol and later ones are ignored.
            if (!SymbolsByCode.ContainsKey(region.ISOCurrencySymbol))
                SymbolsByCode.Add(region.ISOCurrencySymbol, region.CurrencySymbol);
        }
    }

    public static string GetSymbol(string code)
    {
        // A code absent from the table makes the dictionary indexer throw KeyNotFoundException,
        // and a null code throws ArgumentNullException.
        return SymbolsByCode[code];
    }
}
