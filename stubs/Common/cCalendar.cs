// Stand-in for the work calendar Raltafen.Quarofen.Common.WorkDateTime, which can't be had.
// Working days are Monday to Friday; working hours are 09:00 to 17:00 of a working day. Day
// arithmetic counts working days and keeps the time of day; hour arithmetic counts working hours.
using System;

namespace Raltafen.Quarofen.Common.WorkDateTime
{
    public class cCalendar
    {
        private const int DayStart = 9;
        private const int DayEnd = 17;
        private readonly DateTime start;

        public cCalendar() : this(DateTime.Now) { }

        /// <summary>Later Add and Subtract calls count from start.</summary>
        public cCalendar(DateTime start) { this.start = start; }

        public static bool IsWorkDay(DateTime day)
        {
            return day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday;
        }

        public DateTime AddDays(int days)
        {
            DateTime dt = start;
            int step = days < 0 ? -1 : 1;
            for (int left = Math.Abs(days); left > 0;)
            {
                dt = dt.AddDays(step);
                if (IsWorkDay(dt))
                {
                    left--;
                }
            }
            return dt;
        }

        public DateTime AddDays(string days)
        {
            return AddDays(int.Parse(days));
        }

        public DateTime SubtractDays(int days)
        {
            return AddDays(-days);
        }

        /// <summary>The moment after the given working hours have passed, counted from start.</summary>
        public DateTime AddHours(double hours)
        {
            DateTime dt = start;
            TimeSpan left = TimeSpan.FromHours(hours);
            while (left > TimeSpan.Zero)
            {
                DateTime open = dt.Date.AddHours(DayStart), close = dt.Date.AddHours(DayEnd);
                if (!IsWorkDay(dt) || dt >= close)
                {
                    dt = dt.Date.AddDays(1).AddHours(DayStart);
                    continue;
                }
                if (dt < open)
                {
                    dt = open;
                }
                TimeSpan part = close - dt < left ? close - dt : left;
                dt += part;
                left -= part;
            }
            return dt;
        }

        /// <summary>The moment the given working hours before start.</summary>
        public DateTime SubtractHours(double hours)
        {
            DateTime dt = start;
            TimeSpan left = TimeSpan.FromHours(hours);
            while (left > TimeSpan.Zero)
            {
                DateTime open = dt.Date.AddHours(DayStart), close = dt.Date.AddHours(DayEnd);
                if (!IsWorkDay(dt) || dt <= open)
                {
                    dt = dt.Date.AddDays(-1).AddHours(DayEnd);
                    continue;
                }
                if (dt > close)
                {
                    dt = close;
                }
                TimeSpan part = dt - open < left ? dt - open : left;
                dt -= part;
                left -= part;
            }
            return dt;
        }

        /// <summary>How many working days lie between two moments (a pause's length in days).</summary>
        public int getTimeLag(DateTime from, DateTime to)
        {
            int days = 0;
            for (DateTime day = from.Date; day < to.Date; day = day.AddDays(1))
            {
                if (IsWorkDay(day))
                {
                    days++;
                }
            }
            return days;
        }

        /// <summary>How many whole working hours lie between two moments.</summary>
        public int getTimeLagHour(DateTime from, DateTime to)
        {
            double hours = 0;
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                if (IsWorkDay(day))
                {
                    DateTime open = Max(day.AddHours(DayStart), from), close = Min(day.AddHours(DayEnd), to);
                    if (close > open)
                    {
                        hours += (close - open).TotalHours;
                    }
                }
            }
            return (int)Math.Round(hours);
        }

        public DateTime getEndLimitDate(DateTime from, int days)
        {
            return new cCalendar(from).AddDays(days);
        }

        public DateTime getEndLimitTime(DateTime from, int hours)
        {
            return new cCalendar(from).AddHours(hours);
        }

        private static DateTime Max(DateTime a, DateTime b) { return a > b ? a : b; }

        private static DateTime Min(DateTime a, DateTime b) { return a < b ? a : b; }
    }
}
