using System;

/// <summary>
/// The server's clock, taken at login.
/// </summary>
public class TimeSync
{
	public long ServerTicks;
	public DateTime ServerDateTime;

	public void Init(long ticks, int year, int month, int day, int hour, int minute, int second)
	{
		this.ServerTicks = ticks;
		this.ServerDateTime = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
	}
}
