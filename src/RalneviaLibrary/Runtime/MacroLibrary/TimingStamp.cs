/*
 * Lets a DateTime plus a TimingStamp give the due moment as a raw tick count rather than as a
 * DateTime.
 */
using System;
namespace RalneviaLibrary.Runtime.MacroLibrary
{
    /// <summary>
    /// 时间间隔标记：时刻 + 间隔 = 到期时刻（Ticks）
    /// </summary>
    public class TimingStamp
    {
        public TimeSpan span;

        public TimingStamp(TimeSpan span)
        {
            this.span = span;
        }

        public static long operator +(DateTime time, TimingStamp stamp) => time.Ticks + stamp.span.Ticks;
    }
}
