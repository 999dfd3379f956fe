/*
 * Each test seeds rows through a factory, wraps one manager's query in a local function that
 * projects each row to its hour, and runs the shared filter checks through it. Manager-specific
 * filters are then asserted the same way. The projection lets every expectation read as a list of
 * hours.
 */
using Calnoren.DataBase.Model;
using Calnoren.Process.DataBase.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Model = Calnoren.Process.DataBase.Models;

namespace Calnoren.Process.DataBase.Tests
{
    /// <summary>
    /// Each test seeds rows at hours 1, 2 and 3 (sync flag true, false, null) on a station of its
    /// own, and one row on another station; queries return the hours of the rows they match. On
    /// SQLite they go through the overload that opens its own context from config, on MariaDB
    /// through the one that takes the caller's context.
    /// </summary>
    public class ManagerTests
    {
        /// <summary>
        /// A fixed date means the hour alone tells seeded rows apart.
        /// </summary>
        static DateTime T(int hour) => new DateTime(2026, 1, 1, hour, 0, 0);

        /// <summary>
        /// The factory returns object so that AddRange can take rows of any of the three entity
        /// types.
        /// </summary>
        static string Seed(ProcessDB db, Func<string, int, bool?, object> row)
        {
            // A fresh GUID keeps this test's rows apart from rows that earlier tests or runs left
            // in the shared database.
            var station = Guid.NewGuid().ToString("N");
            // The foreign-station row sits at hour 2, so a missing station filter would show up as
            // an extra 2 in every result.
            db.AddRange(row(station, 1, true), row(station, 2, false), row(station, 3, null), row("other", 2, null));
            db.SaveChanges();
            return station;
        }

        /// <summary>
        /// Hours 1 and 3 come from Press and hour 2 from Oven, and only hours 2 and 3 carry "high".
        /// </summary>
        static object Alarm(string station, int hour, bool? synced) => new Model.ALARM
        {
            STATION_CODE = station, ALARM_RAISE_TIME = T(hour), IS_SYNCED = synced,
            ALARM_SOURCE = hour == 2 ? "Oven" : "Press", ALARM_DESCRIPTION = hour == 1 ? "Oil low" : "Heat high",
        };

        /// <summary>
        /// Only hour 2 is a Stop; hours 1 and 3 are Start.
        /// </summary>
        static object RunEvent(string station, int hour, bool? synced) => new Model.RUNEVENT
        {
            STATION_CODE = station, EVENT_TIME = T(hour), IS_SYNCED = synced,
            EVENT_TYPE = (int)(hour == 2 ? Model.RunEvent_EventType.Stop : Model.RunEvent_EventType.Start),
        };

        /// <summary>
        /// Hour 2's result "NG-2" lets a check below show that the result filter is not an exact
        /// match.
        /// </summary>
        static object Product(string station, int hour, bool? synced) => new Model.PRODUCT
        {
            STATION_CODE = station, PRODUCE_TIME = T(hour), IS_SYNCED = synced,
            RESULT = hour == 2 ? "NG-2" : "OK", DESC = hour == 1 ? "scratch on lid" : "clean",
        };

        /// <summary>The filters, order and paging that every request shares.</summary>
        static void CheckSharedRules<TRequest>(string station, Func<TRequest, IEnumerable<int>> query)
            where TRequest : BaseRequest, new()
        {
            // This builds a request scoped to the station, lets the caller set one filter, and
            // materialises the hours so Assert.Equal compares them as a sequence.
            int[] Hours(Action<TRequest> set)
            {
                var request = new TRequest { StationCode = station };
                set(request);
                return query(request).ToArray();
            }
            // The default order is descending by time.
            Assert.Equal(new[] { 3, 2, 1 }, Hours(r => { }));
            Assert.Equal(new[] { 1, 2, 3 }, Hours(r => r.IsOrderAsc = true));
            // StartTime is inclusive, so hour 2 stays in.
            Assert.Equal(new[] { 3, 2 }, Hours(r => r.StartTime = T(2)));
            // EndTime is inclusive as well.
            Assert.Equal(new[] { 2, 1 }, Hours(r => r.EndTime = T(2)));
            // The null row at hour 3 is expected under both true and false.
            Assert.Equal(new[] { 3, 1 }, Hours(r => r.IsSynced = true));
            Assert.Equal(new[] { 3, 2 }, Hours(r => r.IsSynced = false));
            // A page number of zero returns every match and ignores PageSize.
            Assert.Equal(new[] { 3, 2, 1 }, Hours(r => { r.PageNum = 0; r.PageSize = 2; }));
            // In ascending order, page 1 of size 2 holds hours 1 and 2, leaving only hour 3 on
            // page 2.
            var page = new TRequest { StationCode = station, IsOrderAsc = true, PageNum = 2, PageSize = 2 };
            Assert.Equal(new[] { 3 }, query(page));
            Assert.Equal(3, page.TotalNum); // counted before paging
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QueryAlarms(bool mySql)
        {
            using var db = ProcessDBTests.Open(mySql);
            var station = Seed(db, Alarm);
            var manager = new AlarmManager();
            // With mySql true the caller's context is passed in; with mySql false the manager
            // opens its own.
            IEnumerable<int> Query(AlarmRequest r) => (mySql ? manager.QueryAlarms(r, db) : manager.QueryAlarms(r)).Select(u => u.ALARM_RAISE_TIME.Hour);
            CheckSharedRules<AlarmRequest>(station, Query);
            Assert.Equal(new[] { 3, 1 }, Query(new AlarmRequest { StationCode = station, SourceName = { "Press" } }));
            Assert.Equal(new[] { 3, 2 }, Query(new AlarmRequest { StationCode = station, SearchTxt = "high" }));
            // A whitespace-only search returns every row rather than filtering.
            Assert.Equal(new[] { 3, 2, 1 }, Query(new AlarmRequest { StationCode = station, SearchTxt = " " }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QueryRunEvents(bool mySql)
        {
            using var db = ProcessDBTests.Open(mySql);
            var station = Seed(db, RunEvent);
            var manager = new RunEventManager();
            IEnumerable<int> Query(RunEventRequest r) => (mySql ? manager.QueryRunEvents(r, db) : manager.QueryRunEvents(r)).Select(u => u.EVENT_TIME.Hour);
            CheckSharedRules<RunEventRequest>(station, Query);
            var types = new List<Model.RunEvent_EventType> { Model.RunEvent_EventType.Stop, Model.RunEvent_EventType.Pause };
            // Pause has no rows, so matching only hour 2 shows that the list is read as any-of.
            Assert.Equal(new[] { 2 }, Query(new RunEventRequest { StationCode = station, EventTypeFilter = types }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QueryProducts(bool mySql)
        {
            using var db = ProcessDBTests.Open(mySql);
            var station = Seed(db, Product);
            var manager = new ProductManager();
            IEnumerable<int> Query(ProductRequest r) => (mySql ? manager.QueryProducts(r, db) : manager.QueryProducts(r)).Select(u => u.PRODUCE_TIME.Hour);
            CheckSharedRules<ProductRequest>(station, Query);
            // "NG" matches the stored "NG-2".
            Assert.Equal(new[] { 2 }, Query(new ProductRequest { StationCode = station, ResultFilter = "NG" }));
            Assert.Equal(new[] { 1 }, Query(new ProductRequest { StationCode = station, DescFilter = "scratch" }));
            // A whitespace-only description filter is ignored, just like the alarm search.
            Assert.Equal(new[] { 3, 2, 1 }, Query(new ProductRequest { StationCode = station, DescFilter = " " }));
        }
    }
}
