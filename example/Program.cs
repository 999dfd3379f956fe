/*
 * Seeds three rows per table for station ST01, stamped one millisecond apart from a shared start
 * time, then reads each table back through its manager. Each request sets StartTime to that start,
 * so rows left by earlier runs drop out. After each loop the same request object is read again for
 * TotalNum, which the query fills in.
 */
using Calnoren.Process.DataBase.Managers;
using Calnoren.Process.DataBase.Models;
using System;

namespace Calnoren.Process.DataBase.Example
{
    /// <summary>
    /// Writes three rows to each table of the "ProcessDB" database named in App.config, then runs
    /// one filtered, paged query through each manager.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var start = DateTime.Now;
            using (var db = new ProcessDB())
            {
                for (var i = 0; i < 3; i++)
                {
                    var time = start.AddMilliseconds(i);
                    // Sources run Press, Oven, Press for i = 0, 1, 2, so the Press filter below
                    // matches two rows.
                    db.ALARM.Add(new ALARM { ALARM_RAISE_TIME = time, STATION_CODE = "ST01", ALARM_SOURCE = i == 1 ? "Oven" : "Press", ALARM_DESCRIPTION = "Pressure high #" + i });
                    db.RUNEVENT.Add(new RUNEVENT { EVENT_TIME = time, STATION_CODE = "ST01", EVENT_TYPE = (int)(i == 1 ? RunEvent_EventType.Stop : RunEvent_EventType.Start) });
                    db.PRODUCT.Add(new PRODUCT { PRODUCE_TIME = time, STATION_CODE = "ST01", RESULT = i == 1 ? "NG" : "OK", DESC = "Part " + i });
                }
                db.SaveChanges();
            }

            // With no order flag the newest row comes first, so page 1 of size 1 holds the i = 2
            // Press alarm and TotalNum becomes 2.
            var alarms = new AlarmRequest { StartTime = start, StationCode = "ST01", SourceName = { "Press" }, PageNum = 1, PageSize = 1 };
            foreach (var row in new AlarmManager().QueryAlarms(alarms))
                Console.WriteLine($"ALARM    {row.ALARM_RAISE_TIME:HH:mm:ss.fff} {row.ALARM_SOURCE} {row.ALARM_DESCRIPTION}");
            Console.WriteLine($"ALARM    TotalNum {alarms.TotalNum}");

            // Start events are i = 0 and i = 2, and with the newest first, page 2 of size 1 holds
            // the i = 0 event.
            var events = new RunEventRequest { StartTime = start, StationCode = "ST01", EventTypeFilter = { RunEvent_EventType.Start }, PageNum = 2, PageSize = 1 };
            foreach (var row in new RunEventManager().QueryRunEvents(events))
                Console.WriteLine($"RUNEVENT {row.EVENT_TIME:HH:mm:ss.fff} {(RunEvent_EventType)row.EVENT_TYPE}");
            Console.WriteLine($"RUNEVENT TotalNum {events.TotalNum}");

            // Ascending order puts the i = 0 OK product alone on page 1, and TotalNum counts both
            // OK rows.
            var products = new ProductRequest { StartTime = start, StationCode = "ST01", ResultFilter = "OK", IsOrderAsc = true, PageNum = 1, PageSize = 1 };
            foreach (var row in new ProductManager().QueryProducts(products))
                Console.WriteLine($"PRODUCT  {row.PRODUCE_TIME:HH:mm:ss.fff} {row.RESULT} {row.DESC}");
            Console.WriteLine($"PRODUCT  TotalNum {products.TotalNum}");
        }
    }
}
