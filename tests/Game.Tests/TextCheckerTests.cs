using Xunit;

// TextChecker: a name's length and characters.
public class TextCheckerTests
{
	[Theory]
	[InlineData("ab中", 1, 4, true)]        // a full-width character counts twice: 4
	[InlineData("ab中", 1, 3, false)]
	[InlineData("", 1, 0, false)]           // a minimum of 1 requires content
	[InlineData("a b", 0, 0, false)]        // a space is never allowed
	[InlineData("a-b", 0, 0, false)]        // nor a character outside the pattern
	public void TextChecker_ChecksLengthInHalfWidthUnitsAndThePattern(string iInput, int iMin, int iMax, bool iOk)
	{
		Assert.Equal(iOk, TextChecker.Check(iInput, TextChecker.Name, iMin, iMax));
	}
}
