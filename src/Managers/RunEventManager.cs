/*
 * Lists run events for a RunEventRequest using the same filter, count, sort and page sequence as
 * the other managers, keyed on event time. The one-argument query wraps a new ProcessDB, and the
 * two-argument one builds the query against a supplied context and stores the unpaged total in
 * request.TotalNum.
 */
using Calnoren.DataBase.Model;
using Calnoren.Process.DataBase.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Model = Calnoren.Process.DataBase.Models;

namespace Calnoren.Process.DataBase.Managers
{
    public class RunEventManager : ModelManager<Model.RUNEVENT, ProcessDB>
    {
        public List<Model.RUNEVENT> QueryRunEvents(RunEventRequest request)
        {
            using (var context = new ProcessDB())
            {
                return this.QueryRunEvents(request, context);
            }
        }

        public List<Model.RUNEVENT> QueryRunEvents(RunEventRequest request, ProcessDB context)
        {
            var q = context.RUNEVENT.Where(u => true);
            if (request.StartTime is DateTime startTime)
            {
                q = q.Where(u => u.EVENT_TIME >= startTime);
            }
            if (request.EndTime is DateTime endTime)
            {
                q = q.Where(u => u.EVENT_TIME <= endTime);
            }
            // An empty EventTypeFilter keeps every event type.
            if (request.EventTypeFilter.Count > 0)
            {
                // The enum values are turned into plain ints in memory first, so the query
                // compares the integer EVENT_TYPE column against an int list. For example, two
                // selected types become an IN test over two integers.
                var typeInts = request.EventTypeFilter.Select(u => (int)u).ToList();
                q = q.Where(u => typeInts.Contains(u.EVENT_TYPE));
            }
            if (!string.IsNullOrWhiteSpace(request.StationCode))
            {
                q = q.Where(u => u.STATION_CODE == request.StationCode);
            }
            if (request.IsSynced.HasValue)
            {
                // A null IS_SYNCED passes when IsSynced is true and also when it is false.
                q = q.Where(u => u.IS_SYNCED == null || u.IS_SYNCED.Value == request.IsSynced.Value);
            }
            request.TotalNum = q.Count();
            if (request.IsOrderAsc)
                q = q.OrderBy(u => u.EVENT_TIME);
            else
                q = q.OrderByDescending(u => u.EVENT_TIME);
            if (request.PageNum > 0 && request.PageSize > 0)
            {
                // PageNum 1 with PageSize 50 skips 0 rows and takes 50.
                return q.Skip(request.PageSize * (request.PageNum - 1)).Take(request.PageSize).ToList();
            }
            return q.ToList();
        }
    }

    public class RunEventRequest : BaseRequest
    {
        public List<RunEvent_EventType> EventTypeFilter { get; set; } = new List<RunEvent_EventType>();
    }
}
