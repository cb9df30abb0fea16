/*
 * Holds a countdown as an absolute end time, so the remaining seconds or days are worked out again
 * from the clock on each read.
 */
using System;

public class DataCDTime
{
	public DataCDTime()
	{
		this.sumTime = 100;
		this.EndTime = DateTime.Now;
	}

	public int RemainTimeDay
	{
		get
		{
			TimeSpan timeSpan = this.EndTime.Subtract(DateTime.Now);
			double num = timeSpan.TotalDays;
			// Rounds any partial day up: 2.3 days left gives 3 and exactly 2.0 gives 2, while an
			// end time already passed gives 0.
			if (num > (double)((int)timeSpan.TotalDays))
			{
				num += 1.0;
			}
			return Math.Max(0, (int)num);
		}
	}

	public int RemainTime
	{
		get
		{
			TimeSpan timeSpan = this.EndTime.Subtract(DateTime.Now);
			return Math.Max(0, (int)timeSpan.TotalSeconds);
		}
		set
		{
			this.remTime = value;
			this.EndTime = DateTime.Now.AddSeconds((double)this.remTime);
		}
	}

	public int uid;

	private int remTime;

	public int sumTime;

	public DateTime EndTime;
}
