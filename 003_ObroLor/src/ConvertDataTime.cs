/*
 * Converts between a "yyyy/MM/dd H:mm:ss" string and milliseconds since 1970-01-01 UTC, printing
 * each result to the console. The string is read as local time, and milliseconds are turned back
 * into local time.
 */
using System;

namespace ObroLor
{
    class ConvertDataTime
    {
        //ミリ秒
        public Int64 ConvertDataTimeToMilliseconds(Object inputData)
        {

            string  sTmpTime;           //変換したい時刻。「年/月/日 時:分:秒」形式で指定する
            // Hour may have one or two digits, while the other fields need their full width. With
            // a null provider, the current culture supplies the date separator.
            String format = "yyyy/MM/dd H:mm:ss";     //変換したい時刻の形式(フォーマット)

            //
            // 指定した形式の文字列をDateTime型にパースする
            //

            try 
            {
                sTmpTime = Convert.ToString(inputData);
                DateTime dt = DateTime.ParseExact(sTmpTime, format, null);

                //
                // DateTime型からミリ秒に変換
                //

                //　世界標準時（UTC）に変換
                DateTime utcDT = dt.ToUniversalTime();

                // 1970/01/01(UTC)
                DateTime utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                //ミリ秒に変換
                Int64 msec = (utcDT.Ticks - utc.Ticks) / 10000; //Millisecond換算

                System.Console.WriteLine("DataTimeToMilliseconds: {0}", msec);
                return msec;
            }
            catch (Exception)
            {
                System.Console.WriteLine("ConvertMilliseconds - SyncView.cs");
                System.Console.WriteLine("DataTimeを変換できていません。");
                // -1 stands for any conversion or parsing failure.
                return -1;
            }
        }

        //ミリ秒—>日時
        public DateTime ConvertMillisecondsToDataTime(Int64 inputData)
        {
            //1970/01/01(GMT)
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            //ローカル時刻を求める
            DateTime jstDT = new DateTime(dt.Ticks + inputData * 10000, DateTimeKind.Utc);
            // inputData is taken as UTC milliseconds; multiplying by 10000 turns them into ticks,
            // matching the division used above.
            DateTime jst = jstDT.ToLocalTime();
            
            System.Console.WriteLine("MillisecondsToDataTime: {0}", jst);
            return jst;
        }
    }
}
