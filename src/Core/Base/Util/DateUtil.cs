/*
 * Returns the current UTC time as Unix epoch seconds or milliseconds.
 */
namespace Ixdalor.Core.Base.Util
{
    public class DateUtil
    {
        public DateUtil()
        {

        }

        /// <summary>
        ///　Unixエポック秒を取得
        /// </summary>
        public static long GetUnixEpoc()
        {
            var timeSpan = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            long result = (long)timeSpan.TotalMilliseconds;
            // Integer division truncates, so 1500 ms past the epoch yields 1.
            return (result / 1000);
        }

        /// <summary>
        /// The same span without the division, truncated to whole milliseconds.
        /// </summary>
        public static long GetCurrentMilliseconds()
        {
            return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;
        }

    }
}
