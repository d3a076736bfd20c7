/*
 * Builds DateFrame values from yyyy/MM/dd start_date and end_date. A range that holds today is
 * active, one that ended is not, and one with no dates is active.
 */
using System;
using DLC;
using SimpleJSON;
using Xunit;

public class DateFrameTests
{
	[Fact]
	public void ContentDatesDecideWhetherAnOfferIsActive()
	{
		string today = DateTime.Now.ToString("yyyy/MM/dd");
		DateFrame running = new DateFrame(JSON.Parse("{\"start_date\":\"2020/01/01\",\"end_date\":\"2999/12/31\"}"));
		DateFrame over = new DateFrame(JSON.Parse("{\"start_date\":\"2020/01/01\",\"end_date\":\"2021/01/01\"}"));
		DateFrame open = new DateFrame(JSON.Parse("{}"));

		Assert.True(running.IsActive);
		Assert.False(over.IsActive);
		Assert.False(DateFrame.Expired.IsActive);
		Assert.True(open.IsActive);
		Assert.Equal("2021/01/01", over.EndDateString);
		Assert.Equal(string.Empty, open.StartDateString);
	}
}
