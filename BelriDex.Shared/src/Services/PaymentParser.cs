/*
 * Extracts reference numbers from a bank payment file, one candidate per line, and picks the line
 * parser by file type. ParseStreamAsync rewinds the stream, so the stream must be seekable.
 * Disposing the StreamReader also closes the stream.
 */
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Services; 

public class PaymentParser
{
    private const char RP = '3'; // Receipt mask priport 1
    private const char DP = '5'; // Deposit mask priport 1
    
    private const int RSI = 43; // reference number start at 
    private const int RL = 20; // reference number length
    
    public static async Task<List<string>> ParseStreamAsync(PaymentFileTypes fileType, Stream stream)
    {
        stream.Position = 0;

        var result = new List<string>();

        using (var reader = new StreamReader(stream))
        {
            string? line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                string? value = null;
                switch (fileType)
                {
                    case PaymentFileTypes.Osuuspankki:
                        value = ParseOPLine(line);
                        break;
                    case PaymentFileTypes.Finanssiala:
                        value = ParseFINALine(line);
                        break;
                    default:
                        break;
                }
                // Lines a parser rejects add nothing, and neither do lines of a file type that has
                // no case.
                if (value != null)
                {
                    result.Add(value);
                }
            }
        }

        return result;
    }    

    private static string? ParseFINALine(string data)
    {
        if (string.IsNullOrEmpty(data)) return null;
        switch (data[0])
        {
            case RP:
            case DP:
                // Lines shorter than the 63 characters the reference needs are skipped.
                if (data.Length < RSI + RL) return null;
                // Takes the 20 characters from index 43 and drops leading zeros, e.g. a field of
                // thirteen zeros followed by 1000232 gives "1000232". An all-zero field gives an
                // empty string, which is still added.
                return data.Substring(RSI, RL).TrimStart('0');
        }
        return null;
    }

    private static string? ParseOPLine(string data)
    {
        return null;
    }

}
