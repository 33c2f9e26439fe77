/*
 * Checks PaymentParser.ParseStreamAsync on one ASCII fixed-width file: Finanssiala yields the
 * references of type 3 and 5 records in file order with leading zeros dropped, and Osuuspankki
 * yields nothing.
 */
using System.Text;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Services;
using Xunit;

namespace BelriDex.Tests.Shared;

public class PaymentParserTests
{
    /// <summary>A 90-character Finanssiala record with the 20-digit reference at columns 44-63.</summary>
    private static string Record(char type, string reference)
        => type + "12345678901234" + "240101" + "240101" + "1234567890123456"
           + reference.PadLeft(20, '0') + "MAKSAJA".PadRight(27);

    /// <summary>
    /// A fresh stream per call keeps the tests from sharing a read position, and the 50-character
    /// cut ends inside the reference field.
    /// </summary>
    private static MemoryStream File() => new(Encoding.ASCII.GetBytes(string.Join("\n",
        "0240101123456",                 // header: ignored
        Record('3', "1000232"),          // receipt
        Record('5', "2023006364"),       // deposit
        Record('3', "1000070")[..50],    // truncated record: skipped
        Record('4', "999"),              // other record type: ignored
        "9000002")));

    [Fact]
    public async Task Finanssiala_YieldsReferencesOfReceiptAndDepositRecords()
    {
        var stream = File();
        // From the end, a read without rewinding would find no records, so matching this list
        // proves the rewind.
        stream.Position = stream.Length;   // the parser rewinds
        Assert.Equal(new[] { "1000232", "2023006364" },
            await PaymentParser.ParseStreamAsync(PaymentFileTypes.Finanssiala, stream));
    }

    [Fact]
    public async Task Osuuspankki_YieldsNothing()
    {
        Assert.Empty(await PaymentParser.ParseStreamAsync(PaymentFileTypes.Osuuspankki, File()));
    }
}
