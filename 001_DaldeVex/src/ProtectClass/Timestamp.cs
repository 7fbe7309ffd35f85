/*
 * Converts between DateTime and a signed count of whole seconds since January 1 of a chosen base
 * year, with the base converted through the machine's current time zone. The int count covers
 * about 68 years either side of the base. Conversions that throw are traced and return 0, the
 * current time, or the current time as text.
 */
using System;

namespace DaldeVex.ProtectClass
{
    public class Timestamp
    {
        private DateTime dtBase;
        public Timestamp(int year)
        {
            try
            {
                dtBase = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(year, 1, 1));
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }

        public int toInt(DateTime dtTime)
        {
            try
            {
                // Fractions of a second are dropped, so a time 90.9 s after the base gives 90;
                // times before the base give negative counts.
                return (int)(dtTime - dtBase).TotalSeconds;
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return 0;
            }
        }

        public int toInt(string strTime)
        {
            try
            {
                // Parsing uses the current culture. An unparsable string becomes the current time,
                // so the result is the seconds up to now rather than 0.
                DateTime dtTime = toDateTime(strTime);
                return toInt(dtTime);
            }
            catch(Exception ex)
            {
                Often.trace(ex);
                return 0;
            }
        }

        public DateTime toDatetime(int time)
        {
            try
            {
                return dtBase.AddSeconds(time);
            }
            catch(Exception ex)
            {
                Often.trace(ex);
                return DateTime.Now;
            }
        }

        public DateTime toDateTime(string strTime)
        {
            try
            {
                return Convert.ToDateTime(strTime);
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return DateTime.Now;
            }
        }

        public DateTime toDatetime(int time,int milliseconds)
        {
            try
            {
                DateTime dtTime = toDatetime(time);
                DateTime result = dtTime.AddMilliseconds(milliseconds);
                return result;
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return DateTime.Now;
            }
        }

        public string toString(int time)
        {
            try
            {
                DateTime dtTime = toDatetime(time);
                // A count of 86400 gives the base plus one day, formatted as year-month-day and
                // 24-hour time.
                return dtTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return Often.getCurrentDatetime();
            }
        }
    }
}
