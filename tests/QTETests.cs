/*
 * Parses a QTE from a comma-separated string of X, Y, delay and duration.
 */
using Xunit;

public class QTETests
{
	[Fact]
	public void ReadsXYDelayDurationInOrderUntappedAndIgnoresExtraFields()
	{
		QTE q = new QTE("-2,3,1,4,9");

		Assert.Equal(new[] { -2f, 3f, 1f, 4f }, new[] { q._X, q._Y, q._DELAY, q._DURATION });
		Assert.False(q.tapped);
	}
}
