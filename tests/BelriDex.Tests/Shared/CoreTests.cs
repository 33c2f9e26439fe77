/*
 * Checks shared helpers with fixed inputs: reference number check digits, case-sensitive tenant
 * names, month bounds, enum listing, and how ServiceResponse builds success and failure results
 * from values, codes and exceptions.
 */
using BelriDex.Shared;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using Xunit;

namespace BelriDex.Tests.Shared;

/// <summary>Reference numbers, tenant names, month bounds, enum listing and service results.</summary>
public class CoreTests
{
    /// <summary>
    /// For prefix 1 and number 23 the digits are 100023. Weighted 7, 3, 1 from the right that gives
    /// 3·7 + 2·3 + 1·1 = 28, so the check digit is 10 − 8 = 2. For number 7 the sum is 7·7 + 1 =
    /// 50, which gives 0.
    /// </summary>
    [Theory]
    [InlineData(1, 23, "1000232")]   // 7-3-1 weights from the right, check = 10 - sum mod 10
    [InlineData(1, 7, "1000070")]    // sum is a multiple of ten: check digit 0, not 10
    public void ReferenceNumber_AppendsFinnishCheckDigit(int prefix, int number, string expected)
        => Assert.Equal(expected, ReferenceNumberCalculator.CreateReferenceNumber(prefix, number));

    [Fact]
    public void ReferenceNumber_NegativeInputThrows()
    {
        // A negative number ends in a FormatException instead of a reference.
        Assert.Throws<FormatException>(() => ReferenceNumberCalculator.CreateReferenceNumber(1, -5));
    }

    [Fact]
    public void TenantValidator_AcceptsOnlyExactKnownNames()
    {
        // Matching is case-sensitive, and null is rejected rather than throwing.
        Assert.True(TenantValidator.IsValidTenant("ralmerix"));
        Assert.False(TenantValidator.IsValidTenant("Ralmerix"));
        Assert.False(TenantValidator.IsValidTenant(null));
    }

    [Fact]
    public void MonthBounds_AreFirstAndLastDayAtMidnight()
    {
        var d = new DateTime(2024, 2, 15, 13, 45, 0);
        // Both bounds drop the time of day, and the leap-year February ends on the 29th.
        Assert.Equal(new DateTime(2024, 2, 1), d.StartOfMonth());
        Assert.Equal(new DateTime(2024, 2, 29), d.EndOfMonth());
    }

    [Fact]
    public void EnumUtil_ListsTypedValues_AndRejectsNonEnums()
    {
        Assert.Equal(new[] { SkillLevelType.None, SkillLevelType.Beginner, SkillLevelType.Intermediate, SkillLevelType.Advanced, SkillLevelType.Expert },
            EnumUtil.GetValues<SkillLevelType>());
        // A type argument that is not an enum throws ArgumentException.
        Assert.Throws<ArgumentException>(() => EnumUtil.GetValues<int>());
    }

    [Fact]
    public void ServiceResponse_SuccessAndFailures()
    {
        // The implicit conversion from a plain value gives a success with status 200.
        ServiceResponse<string> ok = "x";
        Assert.True(ok.IsSuccess);
        Assert.Equal((200, "x"), (ok.PreferredStatusCode, ok.Payload));

        var fail = ServiceResponse.Fail<int>("bad", "E_X", 409);
        Assert.False(fail.IsSuccess);
        Assert.Equal((409, "bad", "E_X"), (fail.PreferredStatusCode, fail.ErrorMessage, fail.ErrorCode));

        var nf = ServiceResponse.NotFound<string, TagModel>(7);
        Assert.False(nf.IsSuccess);
        Assert.Equal((404, "Entity TagModel not found with id: 7", Constants.ErrorCodes.NotFound),
            (nf.PreferredStatusCode, nf.ErrorMessage, nf.ErrorCode));
        Assert.Equal("Entity TagModel not found with search: abc", ServiceResponse.NotFound<TagModel>("abc").ErrorMessage);
    }

    [Fact]
    public void ServiceResponse_FromException_JoinsMessageChain()
    {
        // Converting an exception gives status 500, with the inner exception's message appended
        // after " ---> ".
        ServiceResponse<int> r = new InvalidOperationException("outer", new Exception("inner"));
        Assert.False(r.IsSuccess);
        Assert.Equal((500, "outer ---> inner", Constants.ErrorCodes.Exception),
            (r.PreferredStatusCode, r.ErrorMessage, r.ErrorCode));
    }
}
